using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelnoNia.Components;
using Xunit;

namespace Tests
{
    public class ComponentsTests
    {
        [Fact]
        public void BarcodeReadsALabelThroughTheHandheldAndRefusesASecondConnect()
        {
            using (Handheld handheld = new Handheld())
            {
                Barcode barcode = new Barcode(), other = new Barcode();
                List<string> reads = new List<string>(), otherReads = new List<string>();
                // Reads arrive on another thread, so each list is locked both when it is written
                // and when it is polled.
                barcode.BarcodeReadEvent += (sender, e) => { lock (reads) reads.Add(e.DCType + " " + e.Barcode); };
                other.BarcodeReadEvent += (sender, e) => { lock (otherReads) otherReads.Add(e.Barcode); };
                Assert.True(barcode.Connect());
                Handheld.Until(() => handheld.Output.Contains("Device client connected"));
                try
                {
                    // A second Barcode is refused while the first holds the reader: Connect
                    // returns false rather than throwing.
                    Assert.False(other.Connect());
                    barcode.Enable();
                    handheld.Type("scan I2OF5 0123456789");
                    handheld.Type("scan CODE128 ABC-42");
                    Handheld.Until(() => { lock (reads) return reads.Count == 2; });
                    Assert.Equal(new[] { "I2OF5 0123456789", "CODE128 ABC-42" }, reads);

                    // The shared reader's reads go to the instance that enabled it, and go on.
                    barcode.Disable();
                    other.Enable();
                    handheld.Type("scan CODE128 ONE");
                    handheld.Type("scan CODE128 TWO");
                    Handheld.Until(() => { lock (otherReads) return otherReads.Count == 2; });
                    // The count stays at 2 because after Disable the first instance gets neither
                    // new scan, even though it is still connected.
                    Assert.Equal(2, reads.Count);
                }
                finally
                {
                    // Both are disabled, but only the instance whose Connect succeeded is
                    // disconnected, and this happens even when an assertion fails.
                    other.Disable();
                    barcode.Disable();
                    barcode.Disconnect();
                }
            }
        }

        [Fact]
        public void TagListKeepsOneEntryPerTagAndEndsEachWithTheDelimiter()
        {
            TagList tagList = new TagList();
            // Adding 41424344 twice leaves one entry, kept at its first position, and every entry,
            // the last included, is followed by the delimiter.
            tagList.AddTag("41424344");
            tagList.AddTag("20454647000000");
            tagList.AddTag("41424344");
            tagList.AddTag("48494");

            Assert.Equal("41424344;20454647000000;48494;", tagList.GetTagListHex(";"));
            // The ASCII form keeps the same order and delimiter, one text per hex entry, including
            // the odd-length 48494.
            Assert.Equal("ABCD;EFG;HI;", tagList.GetTagListASCII(";"));

            tagList.ClearTags();
            // After ClearTags the list renders as an empty string, not as a lone delimiter.
            Assert.Equal("", tagList.GetTagListHex(";"));
        }

        [Fact]
        public void LoggerAppendsToTheWeekdayFileAndKeepsTheLastMessage()
        {
            // The path is rebuilt from the Logs folder next to the assembly and the current
            // weekday name, for example Monday_Log.txt.
            string file = Path.Combine(Path.GetDirectoryName(typeof(Logger).Assembly.Location), "Logs", DateTime.Now.DayOfWeek + "_Log.txt");
            // A fresh Guid makes the message unique, so a line from an earlier run on the same
            // weekday cannot satisfy the check.
            string message = "test message " + Guid.NewGuid();

            Logger.Instance.Log(message);

            Assert.Equal(message, Logger.Instance.LastMessage);
            // Only the ending is checked, so any prefix the logger writes before ": " and the
            // message is left free.
            Assert.EndsWith(": " + message, File.ReadAllLines(file).Last());
        }
    }
}
