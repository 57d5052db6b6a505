// Stand-in for the serial-to-Ethernet units, which aren't here: holds the units, listens for each
// on its own address and answers discovery on 127.0.0.1 for all of them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace DeviceStandIn
{
    public class UnitsHost : IDisposable
    {
        public static readonly IPAddress DISCOVERY_ADDRESS = IPAddress.Loopback;

        public readonly List<Unit> Units;

        private readonly Dictionary<Unit, Socket> unitSockets = new Dictionary<Unit, Socket>();
        private readonly List<Socket> discoverySockets = new List<Socket>();
        private readonly object socketsLock = new object();
        private volatile bool running;

        /// <summary>
        /// Two old-generation units at 127.0.0.2 and 127.0.0.4, two new-generation units at
        /// 127.0.0.3 and 127.0.0.5.
        /// </summary>
        public UnitsHost()
        {
            Units = new List<Unit>
            {
                new OldUnit("00:20:4A:00:00:02", "127.0.0.2", "255.255.255.0", "127.0.0.254", 5000, 1, 5),
                new NewUnit("Line A", "00-20-4A-00-00-03", "127.0.0.3", "255.255.255.0", "127.0.0.254", 5001, "1.12"),
                new OldUnit("00:20:4A:00:00:04", "127.0.0.4", "255.255.0.0", "127.0.0.1", 6000, 1, 7),
                new NewUnit("Line B", "00-20-4A-00-00-05", "127.0.0.5", "255.255.0.0", "127.0.0.1", 6001, "1.14")
            };
        }

        public Unit this[string ip]
        {
            get { return Units.First(unit => unit.IP.ToString() == ip); }
        }

        public void Start()
        {
            running = true;
            foreach (int port in Units.Select(unit => unit.Port).Distinct())
            {
                Socket socket = bind(DISCOVERY_ADDRESS, port);
                discoverySockets.Add(socket);
                startReceiving(socket, null, port);
            }
            foreach (Unit unit in Units)
                listen(unit);
        }

        public void Stop()
        {
            running = false;
            lock (socketsLock)
            {
                foreach (Socket socket in discoverySockets.Concat(unitSockets.Values))
                    socket.Close();
                discoverySockets.Clear();
                unitSockets.Clear();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private static Socket bind(IPAddress address, int port)
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.Bind(new IPEndPoint(address, port));
            return socket;
        }

        private void listen(Unit unit)
        {
            Socket socket;
            try
            {
                socket = bind(unit.IP, unit.Port);
            }
            catch (SocketException ex)
            {
                Console.WriteLine("DeviceStandIn: unit can't listen on " + unit.IP + ": " + ex.Message);
                return;
            }
            lock (socketsLock)
            {
                if (!running)
                {
                    socket.Close();
                    return;
                }
                unitSockets[unit] = socket;
            }
            startReceiving(socket, unit, unit.Port);
        }

        /// <summary>
        /// A unit's socket answers for that unit; a discovery socket (unit null) for every unit on
        /// its port. Replies go back to the sender.
        /// </summary>
        private void startReceiving(Socket socket, Unit owner, int port)
        {
            Thread thread = new Thread(() =>
            {
                byte[] buffer = new byte[2048];
                while (isOpen(socket))
                {
                    EndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                    int length;
                    try
                    {
                        length = socket.ReceiveFrom(buffer, ref sender);
                    }
                    catch (SocketException)
                    {
                        continue;
                    }
                    catch (ObjectDisposedException)
                    {
                        return;
                    }
                    byte[] request = buffer.Take(length).ToArray();
                    List<Unit> answering = owner != null ? new List<Unit> { owner } : Units.Where(unit => unit.Port == port).ToList();
                    foreach (Unit unit in answering)
                    {
                        IPAddress before = unit.IP;
                        byte[] reply;
                        lock (unit)
                            reply = unit.Answer(request);
                        if (reply != null)
                            socket.SendTo(reply, sender);
                        if (!unit.IP.Equals(before))
                            moveUnit(unit);
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private bool isOpen(Socket socket)
        {
            lock (socketsLock)
                return running && (discoverySockets.Contains(socket) || unitSockets.ContainsValue(socket));
        }

        /// <summary>
        /// A unit given a new IP has answered from its old address; now it listens on the new one.
        /// </summary>
        private void moveUnit(Unit unit)
        {
            Socket old;
            lock (socketsLock)
            {
                if (unitSockets.TryGetValue(unit, out old))
                    unitSockets.Remove(unit);
            }
            if (old != null)
                old.Close();
            Console.WriteLine("DeviceStandIn: unit moved to " + unit.IP);
            listen(unit);
        }
    }
}
