using System;
using System.Globalization;
using System.Numerics;

namespace MelnoNia.Components
{
    /// <summary>
    /// Decodes EPC tag IDs into their pure-identity URIs.
    /// </summary>
    public static class EPC
    {
        /// <summary>
        /// Company prefix bits for each SGTIN-96 partition; the prefix has 12 - partition digits,
        /// and the item reference the rest of the 44 bits and of 13 digits.
        /// </summary>
        private static readonly int[] companyPrefixBits = { 40, 37, 34, 30, 27, 24, 20 };

        /// <summary>
        /// An SGTIN-96 EPC (header 0x30, filter, partition, company prefix and item reference in 44
        /// bits, serial in 38) as urn:epc:id:sgtin:CompanyPrefix.ItemReference.Serial; any other EPC
        /// throws.
        /// </summary>
        public static string decodeSGTIN(string hex)
        {
            BigInteger epc;
            if (hex.Length != 24 || !BigInteger.TryParse("0" + hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out epc) || Bits(epc, 0, 8) != 0x30)
                throw new FormatException("Not an SGTIN-96 EPC: " + hex);
            int partition = (int)Bits(epc, 11, 3);
            if (partition >= companyPrefixBits.Length)
                throw new FormatException("Invalid SGTIN-96 partition " + partition + ": " + hex);
            int companyBits = companyPrefixBits[partition];
            int companyDigits = 12 - partition;
            return "urn:epc:id:sgtin:" + Bits(epc, 14, companyBits).ToString().PadLeft(companyDigits, '0')
                + "." + Bits(epc, 14 + companyBits, 44 - companyBits).ToString().PadLeft(13 - companyDigits, '0')
                + "." + Bits(epc, 58, 38);
        }

        /// <summary>
        /// The field of that many bits starting at that bit, counted from the left of the 96.
        /// </summary>
        private static long Bits(BigInteger epc, int start, int count)
        {
            return (long)((epc >> (96 - start - count)) & ((BigInteger.One << count) - 1));
        }
    }
}
