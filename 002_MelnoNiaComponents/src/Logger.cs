/*
 * A singleton that appends timestamped lines to one file per weekday in a Logs folder beside the
 * executing assembly. It deletes that weekday's file when the file is stale and remembers the last
 * message logged. Every failure is swallowed, so Log never throws to callers.
 */
using System;
using System.IO;
using System.Reflection;

namespace MelnoNia.Components
{
    public sealed class Logger
    {
        private static readonly Logger instance = new Logger();

        /// <summary>
        /// Static and updated before the file is opened, so it holds the message even if the write
        /// then fails.
        /// </summary>
        private static string lastmsg;

        static Logger()
        {
            lastmsg = "";
        }

        private Logger()
        {
        }

        public static Logger Instance
        {
            get
            {
                return instance;
            }
        }


        public String LastMessage
        {
            get { return lastmsg; }
        }

        public void Log(String msg)
        {
            try
            {
                String fileExePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
                if (!Directory.Exists(fileExePath + @"\Logs"))
                {
                    Directory.CreateDirectory(fileExePath + @"\Logs");
                }

                String logFile = fileExePath + @"\Logs\" + DateTime.Now.DayOfWeek.ToString() + @"_Log.txt";


                // A file last written more than two days ago comes from an earlier week and is
                // deleted. For example, Monday_Log.txt written on the previous Monday is deleted.
                // A write time more than a day in the future is also discarded.
                if (File.Exists(logFile))
                {
                    // Weekly Log
                    if (File.GetLastWriteTime(logFile) < DateTime.Now.AddDays(-2) || File.GetLastWriteTime(logFile) > DateTime.Now.AddDays(1))
                    {
                        File.Delete(logFile);
                    }
                }

                lastmsg = msg;

                // The writer is opened and closed on each call, so every line is flushed to the
                // file before Log returns.
                TextWriter tw = TextWriter.Synchronized(File.AppendText(logFile));

                tw.WriteLine(DateTime.Now.ToString() + ": " + msg);

                tw.Close();
            }
            catch
            {
            }
        }
    }
}
