using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace MelnoNia.Components
{
    /// <summary>
    /// A tag as the forms list it: its ID, name, how often it was read and its state.
    /// </summary>
    public class Tags
    {
        public Tags(string tagID, string name, TagStatus status)
        {
            TagID = tagID;
            Name = name;
            Status = status;
        }

        public string TagID { get; private set; }
        public string Name { get; private set; }
        public int Count { get; set; }
        public TagStatus Status { get; set; }

        /// <summary>
        /// The expected tags, keyed by ID, from Tags.txt beside the program (one "TagID,Name" a
        /// line), each still to be read; with no file the list is empty.
        /// </summary>
        public static Dictionary<string, Tags> GetAllTags()
        {
            Dictionary<string, Tags> tags = new Dictionary<string, Tags>();
            String file = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName), "Tags.txt");
            if (!File.Exists(file))
                return tags;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] fields = line.Split(new char[] { ',' }, 2);
                string tagID = fields[0].Trim();
                if (fields.Length == 2)
                    tags[tagID] = new Tags(tagID, fields[1].Trim(), TagStatus.ScanAgain);
            }
            return tags;
        }
    }
}
