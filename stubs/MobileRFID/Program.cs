// Stand-in for the handheld itself, written for this project: its RFID service "MobileRFID", and
// the scanner, radio and trigger that commands typed on this console play. Device clients
// (stubs/Symbol) connect on 127.0.0.1; the service's window is the named pipe that stubs/coredll
// finds, and its state goes to the registry keys that the settings screen reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;

namespace MobileRFID
{
    /// <summary>
    /// Plays the handheld for device clients on a loopback TCP port: labels and trigger lines go to
    /// every client, and five times a second the tags in the field go as one TAGS line to clients
    /// that sent START, unless the status is Stopped. Console commands set the field, send labels
    /// or trigger changes, or set the status, which is written to two registry keys. Its window is
    /// a named pipe read line by line as "MSG WPARAM LPARAM": WM_DESTROY ends the process, and
    /// WM_COMMAND with wParam 8 sets Running, 9 Stopped, 3 toggles them. The client list is locked,
    /// and the field is replaced whole, never changed in place.
    /// </summary>
    internal static class Program
    {
        private const int WM_DESTROY = 0x2;
        private const int WM_COMMAND = 0x111;

        private class Client
        {
            public StreamWriter Writer;
            public bool Inventory;
        }

        private static readonly List<Client> clients = new List<Client>();
        private static string[] field = new string[0];
        private static string status;

        [DllImport("libc", SetLastError = true)]
        private static extern int mkfifo(string path, uint mode);

        private static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5084;
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Symbol\RFID\LLRP"))
                key.SetValue("MobileRFIDVersion", "2.1.0");
            SetStatus("Running");
            OpenWindow();
            Start(delegate () { Accept(listener); });
            Start(Inventory);
            Console.WriteLine("MobileRFID listening on 127.0.0.1:" + port + ". Commands: scan TYPE DATA | tags [EPC ...] | pull | release | status TEXT");

            string line;
            while ((line = Console.ReadLine()) != null)
                Command(line.Trim());
            Thread.Sleep(Timeout.Infinite);
        }

        private static void Start(ThreadStart work)
        {
            Thread thread = new Thread(work);
            thread.IsBackground = true;
            thread.Start();
        }

        private static void Command(string line)
        {
            string[] words = line.Split(new char[] { ' ' }, 2);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "scan":
                    Send("LABEL " + rest, false);
                    break;
                case "tags":
                    field = rest.ToUpperInvariant().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    Console.WriteLine(field.Length + " tag reads a round in the field");
                    break;
                case "pull":
                    Send("TRIGGER PULL", false);
                    break;
                case "release":
                    Send("TRIGGER RELEASE", false);
                    break;
                case "status":
                    SetStatus(rest);
                    break;
                case "":
                    break;
                default:
                    Console.WriteLine("Unknown command: " + line);
                    break;
            }
        }

        /// <summary>
        /// The service's state as the settings screen reads it.
        /// </summary>
        private static void SetStatus(string text)
        {
            status = text;
            string icon = @"\Application\RFID\UI\90x90 rfid_" + (text == "Running" ? "running" : "stopped") + ".PNG";
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\CHome\RFID\PageStatus"))
            {
                key.SetValue("Status", text);
                key.SetValue("Icon", icon);
            }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\CHome\RFID\CondensedPage"))
            {
                key.SetValue("TitleAndStatus", text);
                key.SetValue("Icon", icon);
            }
            Console.WriteLine("Status: " + text);
        }

        /// <summary>
        /// The window MobileRFID/MobileRFID: a named pipe that this program holds open for reading,
        /// each line one message, "MSG WPARAM LPARAM".
        /// </summary>
        private static void OpenWindow()
        {
            string folder = Environment.GetEnvironmentVariable("COREDLL_WINDOWS") ?? "/tmp/coredll";
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "MobileRFID.MobileRFID");
            if (!File.Exists(path) && mkfifo(path, Convert.ToUInt32("666", 8)) != 0)
                throw new IOException("Could not create the window " + path + ": error " + Marshal.GetLastWin32Error());
            StreamReader window = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.ReadWrite));
            Start(delegate ()
            {
                string line;
                while ((line = window.ReadLine()) != null)
                {
                    string[] message = line.Split(' ');
                    if (message.Length == 3)
                        Message(int.Parse(message[0]), int.Parse(message[1]));
                }
            });
        }

        private static void Message(int msg, int wParam)
        {
            if (msg == WM_DESTROY)
            {
                Console.WriteLine("Window destroyed: MobileRFID ends");
                Environment.Exit(0);
            }
            if (msg != WM_COMMAND)
                return;
            switch (wParam)
            {
                case 0x8:
                    SetStatus("Running");
                    break;
                case 0x9:
                    SetStatus("Stopped");
                    break;
                case 0x3:
                    SetStatus(status == "Running" ? "Stopped" : "Running");
                    break;
                case 0x4:
                    Console.WriteLine("Opening the LLRP configuration screen");
                    break;
                case 0xA:
                    Console.WriteLine("Opening the region configuration screen");
                    break;
                case 0x5:
                    Console.WriteLine("Opening the version screen");
                    break;
            }
        }

        private static void Accept(TcpListener listener)
        {
            while (true)
            {
                TcpClient tcp = listener.AcceptTcpClient();
                Client client = new Client();
                client.Writer = new StreamWriter(tcp.GetStream());
                client.Writer.AutoFlush = true;
                lock (clients)
                    clients.Add(client);
                Console.WriteLine("Device client connected");
                Start(delegate () { Serve(tcp, client); });
            }
        }

        /// <summary>
        /// A client asks for an inventory with START and ends it with STOP.
        /// </summary>
        private static void Serve(TcpClient tcp, Client client)
        {
            try
            {
                StreamReader reader = new StreamReader(tcp.GetStream());
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line == "START" || line == "STOP")
                        client.Inventory = line == "START";
                }
            }
            catch (IOException)
            {
            }
            lock (clients)
                clients.Remove(client);
            tcp.Close();
        }

        private static void Send(string line, bool inventoryOnly)
        {
            lock (clients)
            {
                foreach (Client client in clients)
                {
                    if (inventoryOnly && !client.Inventory)
                        continue;
                    try
                    {
                        client.Writer.WriteLine(line);
                    }
                    catch (IOException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Five rounds a second, each reporting every tag read in the field, while the radio is on.
        /// </summary>
        private static void Inventory()
        {
            while (true)
            {
                Thread.Sleep(200);
                string[] tags = field;
                if (tags.Length > 0 && status != "Stopped")
                    Send("TAGS " + string.Join(" ", tags), true);
            }
        }
    }
}
