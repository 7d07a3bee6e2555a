using System;
using MelnoNia.Components;

namespace MelnoNia.Components.Example
{
    /// <summary>
    /// Prints the tag lists of the hex tag IDs given on the command line, then prints and logs each
    /// label that the scanner reads until Enter is pressed.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            TagList tagList = new TagList();
            foreach (string tagID in args)
                tagList.AddTag(tagID);
            Console.WriteLine("Hex:   " + tagList.GetTagListHex(";"));
            Console.WriteLine("ASCII: " + tagList.GetTagListASCII(";"));

            Barcode barcode = new Barcode();
            barcode.BarcodeReadEvent += delegate (object sender, BarcodeReadEventArgs e)
            {
                Console.WriteLine(e.DCType + " " + e.Barcode);
                Logger.Instance.Log("Scanned " + e.DCType + " " + e.Barcode);
            };
            barcode.Connect();
            barcode.Enable();
            Console.WriteLine("Scanning; press Enter to stop.");
            Console.ReadLine();
            barcode.Disable();
            barcode.Disconnect();
        }
    }
}
