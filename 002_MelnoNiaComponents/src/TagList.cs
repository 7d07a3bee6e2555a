/*
 * Collects distinct tag IDs as hex strings in arrival order and renders them as hex or as ASCII
 * text, with the delimiter after each entry. Tags returns the live list, so callers can change it
 * directly and bypass the duplicate check in AddTag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MelnoNia.Components
{
    public class TagList
    {
        private List<string> tags = new List<string>();//存放Tag

        public List<string> Tags
        {
            get { return tags; }
        }

        public void AddTag(string tagID)
        {
            // The comparison is case-sensitive, so "0A" and "0a" are kept as two tags.
            if (!tags.Contains(tagID))
                tags.Add(tagID);
        }

        public void ClearTags()
        {
            tags.Clear();
        }

        public string GetTagListHex(String delimiter)
        {
            StringBuilder text = new StringBuilder();

            foreach (string s in tags)
            {
                // The delimiter also follows the last entry: tags A and B with "," give "A,B,". An
                // empty list gives an empty string.
                text.Append(s).Append(delimiter);
            }
            return text.ToString();
        }

        public string GetTagListASCII(String delimiter)
        {
            StringBuilder text = new StringBuilder();

            foreach (string s in tags)
            {
                // NUL characters from padding bytes are removed before surrounding whitespace is
                // trimmed.
                text.Append(hexStringToASCII(s).Replace("\0", "").Trim());
                text.Append(delimiter);
            }
            return text.ToString();
        }

        /// <summary>
        /// Reads two hex digits per byte and ignores an odd trailing digit, so "41424" decodes the
        /// same as "4142". A non-hex digit makes byte.Parse throw.
        /// </summary>
        private string hexStringToASCII(string hexString)
        {
            int size = hexString.Length / 2;

            List<byte> byteArray = new List<byte>(size);

            for (int i = 0; i < size; i++)
            {
                string s = hexString[i * 2].ToString() + hexString[i * 2 + 1].ToString();
                byte b = byte.Parse(s, NumberStyles.AllowHexSpecifier);
                byteArray.Add(b);
            }

            System.Text.ASCIIEncoding encoder = new System.Text.ASCIIEncoding();

            return encoder.GetString(byteArray.ToArray(), 0, size);
        }
    }
}
