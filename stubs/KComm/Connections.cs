// Stand-in for the maker's communication library (KComm), which can't be had: UDP connections with
// a receive thread, and the validator that polls a unit through its connection.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using KComm.Parameters;
using KComm.Protocols;

namespace KComm.Connections
{
    public abstract class Connection
    {
        public Protocol protocol;

        protected ConnectionParams connectionParams;
        private readonly ConnectionValidator connectionValidator;

        protected Connection()
        {
            connectionValidator = new ConnectionValidator(this);
        }

        public ConnectionValidator ConnectionValidator
        {
            get { return connectionValidator; }
        }

        public void addConnectionParams(ConnectionParams connParams)
        {
            connectionParams = connParams;
        }

        public ConnectionParams getConnectionParams()
        {
            return connectionParams;
        }

        public abstract bool isConnected();
        public abstract void Connect();
        public abstract void Disconnect();
        public abstract void Send(byte[] data);

        /// <summary>
        /// One byte per char, so "rda \0\0" goes out as six bytes.
        /// </summary>
        public void Send(string data)
        {
            byte[] bytes = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
                bytes[i] = (byte)data[i];
            Send(bytes);
        }
    }

    public class ConnectionUDP : Connection
    {
        public int LocalPort { get; set; }
        public bool AutoAssignLocalPort { get; set; }
        /// <summary>
        /// The local address to bind; null binds every address.
        /// </summary>
        public IPAddress LocalIPAddress { get; set; }

        private Socket socket;
        private Thread receiveThread;
        private int assignedLocalPort = -1;
        private volatile bool connected;

        public override bool isConnected()
        {
            return connected;
        }

        /// <summary>
        /// A socket that can't be bound leaves the connection unconnected, so sends report false.
        /// </summary>
        public override void Connect()
        {
            ConnectionParamsUDP udpParams = (ConnectionParamsUDP)connectionParams;
            Socket newSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            try
            {
                newSocket.EnableBroadcast = true;
                newSocket.Bind(new IPEndPoint(LocalIPAddress ?? IPAddress.Any, AutoAssignLocalPort ? 0 : LocalPort));
            }
            catch (SocketException ex)
            {
                Console.WriteLine("ConnectionUDP: can't bind for " + udpParams.ipAddress + ": " + ex.Message);
                newSocket.Close();
                return;
            }
            socket = newSocket;
            assignedLocalPort = ((IPEndPoint)socket.LocalEndPoint).Port;
            connected = true;
            if (udpParams.hasReceiveThread)
            {
                receiveThread = new Thread(receiveLoop);
                receiveThread.IsBackground = true;
                receiveThread.Start(socket);
            }
        }

        private void receiveLoop(object state)
        {
            Socket receiveSocket = (Socket)state;
            byte[] buffer = new byte[65536];
            while (connected && socket == receiveSocket)
            {
                int length;
                try
                {
                    EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    length = receiveSocket.ReceiveFrom(buffer, ref from);
                }
                catch (SocketException)
                {
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                byte[] data = new byte[length];
                Array.Copy(buffer, data, length);
                if (protocol != null && connected)
                    protocol.DataReceived(data);
            }
        }

        public override void Disconnect()
        {
            connected = false;
            ConnectionValidator.setEnable(false);
            if (socket != null)
                socket.Close();
        }

        public override void Send(byte[] data)
        {
            ConnectionParamsUDP udpParams = (ConnectionParamsUDP)connectionParams;
            if (connected)
                socket.SendTo(data, new IPEndPoint(udpParams.ipAddress, udpParams.port));
        }

        public int getAssignedLocalPort()
        {
            return assignedLocalPort;
        }
    }

    /// <summary>
    /// While enabled, sends the validation command through its connection every interval.
    /// </summary>
    public class ConnectionValidator
    {
        public bool SendAsString { get; set; }

        private readonly Connection connection;
        private readonly Timer timer;
        private int sendInterval = 1000;
        private string validationCommand = "";

        public ConnectionValidator(Connection connection)
        {
            this.connection = connection;
            timer = new Timer(sendValidationCommand);
        }

        public void setSendInterval(int interval_ms)
        {
            sendInterval = interval_ms;
        }

        public void setValidationCommand(string command)
        {
            validationCommand = command;
        }

        public void setEnable(bool enable)
        {
            if (enable)
                timer.Change(sendInterval, sendInterval);
            else
                timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// As a string the command goes out one byte per char; otherwise as its UTF-8 bytes.
        /// </summary>
        private void sendValidationCommand(object state)
        {
            if (!connection.isConnected())
                return;
            try
            {
                if (SendAsString)
                    connection.Send(validationCommand);
                else
                    connection.Send(System.Text.Encoding.UTF8.GetBytes(validationCommand));
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
