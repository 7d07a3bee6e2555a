// Stand-in for the handheld's device SDK (Symbol.dll), written for this project: the device
// objects below talk to the handheld stand-in (stubs/MobileRFID) over one line connection each.
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace Symbol
{
    /// <summary>
    /// Outcome of a device operation.
    /// </summary>
    public enum Results
    {
        SUCCESS,
        CANCELED
    }

    /// <summary>
    /// A line connection to the handheld. Each line it sends is "VERB REST" and goes to the
    /// handler on a background thread; lost is called when the handheld goes away unasked.
    /// </summary>
    internal class Handheld
    {
        internal const string LocalHost = "127.0.0.1";
        internal const int LocalPort = 5084;

        private readonly TcpClient client;
        private readonly StreamWriter writer;
        private volatile bool closing;

        internal Handheld(string host, int port, Action<string, string> handler, Action lost)
        {
            client = new TcpClient(host, port);
            StreamReader reader = new StreamReader(client.GetStream());
            writer = new StreamWriter(client.GetStream());
            writer.AutoFlush = true;
            Thread thread = new Thread(delegate ()
            {
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        int space = line.IndexOf(' ');
                        handler(space < 0 ? line : line.Substring(0, space), space < 0 ? "" : line.Substring(space + 1));
                    }
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
                if (!closing && lost != null)
                    lost();
            });
            thread.IsBackground = true;
            thread.Start();
        }

        internal void Send(string line)
        {
            lock (writer)
                writer.WriteLine(line);
        }

        internal void Close()
        {
            closing = true;
            client.Close();
        }
    }
}
