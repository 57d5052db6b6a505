// Stand-in for the serial-to-Ethernet units, which aren't here: each unit holds its settings and
// answers the program's messages from them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace DeviceStandIn
{
    public enum Condition { OK, SILENT, FULL };

    public abstract class Unit
    {
        public Condition Condition = Condition.OK;

        public abstract IPAddress IP { get; }
        public abstract int Port { get; }

        /// <summary>
        /// The reply datagram, or null for none. A setting changes the unit before it answers.
        /// </summary>
        public abstract byte[] Answer(byte[] request);

        protected static byte[] toBytes(string text)
        {
            return text.Select(c => (byte)c).ToArray();
        }

        protected static string toText(byte[] bytes, int start, int count)
        {
            return new string(bytes.Skip(start).Take(count).Select(b => (char)b).ToArray());
        }
    }

    /// <summary>
    /// An old-generation unit on UDP 1460. Its settings are the 53-byte block the program lays out
    /// as TypeBoardInfo: MAC at 0, DHCP at 6, IP at 7, subnet at 11, gateway at 15, port 1 at 19
    /// (big-endian), UART 1 codes at 27 to 32, port 2 from 35 and the firmware version at 51.
    /// </summary>
    public class OldUnit : Unit
    {
        public const int BLOCK_SIZE = 53;
        public byte[] Block = new byte[BLOCK_SIZE];

        public OldUnit(string mac, string ip, string subnet, string gateway, int port, byte major, byte minor)
        {
            mac.Split(':').Select(part => Convert.ToByte(part, 16)).ToArray().CopyTo(Block, 0);
            IPAddress.Parse(ip).GetAddressBytes().CopyTo(Block, 7);
            IPAddress.Parse(subnet).GetAddressBytes().CopyTo(Block, 11);
            IPAddress.Parse(gateway).GetAddressBytes().CopyTo(Block, 15);
            new byte[] { (byte)(port >> 8), (byte)port, 0, 0, 0, 0, 0, 0, 0xF4, 8, 0, 1, 0, 0 }.CopyTo(Block, 19);
            new byte[] { (byte)(port >> 8), (byte)(port + 1), 0, 0, 0, 0, 0, 0, 0xF4, 8, 0, 1, 0, 0 }.CopyTo(Block, 35);
            Block[51] = major;
            Block[52] = minor;
        }

        public override IPAddress IP { get { return new IPAddress(Block.Skip(7).Take(4).ToArray()); } }
        public override int Port { get { return 1460; } }
        public IPAddress Subnet { get { return new IPAddress(Block.Skip(11).Take(4).ToArray()); } }
        public int Port1 { get { return Block[19] * 256 + Block[20]; } }
        public string MAC { get { return string.Join(":", Block.Take(6).Select(b => b.ToString("X2"))); } }

        /// <summary>
        /// "rda " reads the block, "wda" + block writes it, "mac" + block + MAC + 0 sets the MAC.
        /// </summary>
        public override byte[] Answer(byte[] request)
        {
            if (Condition == Condition.SILENT || request.Length < 4)
                return null;
            string command = toText(request, 0, 3);
            string prefix;
            if (command == "rda")
                prefix = "IMIN";
            else if (command == "wda" && request.Length >= 3 + BLOCK_SIZE)
            {
                Array.Copy(request, 3, Block, 0, BLOCK_SIZE);
                prefix = "SETC";
            }
            else if (command == "mac" && request.Length >= 3 + BLOCK_SIZE + 6)
            {
                Array.Copy(request, 3 + BLOCK_SIZE, Block, 0, 6);
                prefix = "SETM";
            }
            else
                return null;
            return toBytes(prefix).Concat(Block).Concat(toBytes("\r\n")).ToArray();
        }
    }

    /// <summary>
    /// A new-generation unit on UDP 50000, speaking the command lines of the KComm stand-in's
    /// Protocol3000: "#NAME? p|NAME p\r" in, one "~01@NAME value\r\n" line a command out.
    /// </summary>
    public class NewUnit : Unit
    {
        public const string MODEL = "FC-10-ETH";

        public string Name;
        public string MAC;
        public IPAddress Address;
        public IPAddress Mask;
        public IPAddress Gateway;
        public bool DHCP;
        public string Version;
        public string[] Uart1 = { "1", "9600", "8", "N", "1" };
        public int TcpPort;

        public NewUnit(string name, string mac, string ip, string mask, string gateway, int tcpPort, string version)
        {
            Name = name;
            MAC = mac;
            Address = IPAddress.Parse(ip);
            Mask = IPAddress.Parse(mask);
            Gateway = IPAddress.Parse(gateway);
            TcpPort = tcpPort;
            Version = version;
        }

        public override IPAddress IP { get { return Address; } }
        public override int Port { get { return 50000; } }

        public override byte[] Answer(byte[] request)
        {
            if (Condition == Condition.SILENT)
                return null;
            if (Condition == Condition.FULL)
                return toBytes("~01@ERROR 017," + Address + "," + MODEL + "\r\n");
            string line = toText(request, 0, request.Length).Trim('\r', '\n', '\0', ' ');
            if (!line.StartsWith("#"))
                return null;
            StringBuilder reply = new StringBuilder();
            foreach (string command in line.Substring(1).Split('|'))
            {
                int space = command.IndexOf(' ');
                string name = space < 0 ? command : command.Substring(0, space);
                string[] parameters = space < 0 ? new string[0] : command.Substring(space + 1).Split(',');
                bool isQuery = name.EndsWith("?");
                name = name.TrimEnd('?');
                string value = answerCommand(name.Replace('-', '_'), isQuery, parameters);
                reply.Append("~01@" + name + " " + (value ?? "ERR 002") + "\r\n");
            }
            return toBytes(reply.ToString());
        }

        /// <summary>
        /// The unit's value after the command, or null for a command it does not know.
        /// </summary>
        private string answerCommand(string name, bool isQuery, string[] parameters)
        {
            bool isSet = !isQuery && parameters.Length > 0;
            switch (name)
            {
                case "NET_IP":
                    if (isSet) Address = IPAddress.Parse(parameters[0]);
                    return padded(Address);
                case "MODEL_NAME":
                    return MODEL;
                case "HANDSHAKE":
                    return "OK";
                case "UNIT_VERSION":
                    return Version;
                case "UNIT_NAME":
                    if (isSet) Name = parameters[0];
                    return Name;
                case "NET_MAC":
                    if (isSet) MAC = parameters[0];
                    return MAC;
                case "NET_GATEWAY":
                    if (isSet) Gateway = IPAddress.Parse(parameters[0]);
                    return padded(Gateway);
                case "NET_MASK":
                    if (isSet) Mask = IPAddress.Parse(parameters[0]);
                    return padded(Mask);
                case "NET_DHCP":
                    if (isSet) DHCP = parameters[0] == "1";
                    return DHCP ? "1" : "0";
                case "UART_INFO":
                    if (isSet && parameters.Length == 5) Uart1 = parameters;
                    return string.Join(",", Uart1);
                case "NET_PORT":
                    if (isSet && parameters.Length == 2)
                    {
                        TcpPort = int.Parse(parameters[1]);
                        return "TCP," + TcpPort;
                    }
                    return "TCP,1," + TcpPort;
                default:
                    return null;
            }
        }

        private static string padded(IPAddress address)
        {
            return string.Join(".", address.GetAddressBytes().Select(b => b.ToString("D3")));
        }
    }
}
