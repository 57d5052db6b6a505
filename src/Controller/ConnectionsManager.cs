/*
 * Keeps the UDP connections used to talk to devices: one connection per device IP, and at most one
 * broadcast connection per protocol type. AddNewConnection picks the local port through
 * getLocalPort, builds the protocol object for the type, connects, and stores the connection. For
 * broadcast connections it also saves the assigned port to the application settings through
 * setBroadcastLocalPort, so later runs try that port first. The lookup, send and close methods all
 * work on the two dictionaries, and the send methods return false instead of throwing when there
 * is no connected entry. The dictionaries are plain collections with no locking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using KComm.Connections;
using KComm.Parameters;
using KComm.Protocols;

namespace LanConfiguratorControlApplication.Controller
{
    internal class ConnectionsManager
    {
        /// <summary>
        /// P3K connections carry Protocol3000 in hex mode to remote port 50000; RAW connections
        /// carry ProtocolRawData in text mode to remote port 1460, as set in AddNewConnection.
        /// </summary>
        public enum CONNECTION_TYPE { P3K, RAW};
        /// <summary>
        /// Per-device connections, keyed by the trimmed IP string passed to AddNewConnection.
        /// </summary>
        private Dictionary<string, Connection> connectionsDict = new Dictionary<string, Connection>();
        /// <summary>
        /// Broadcast connections, at most one per connection type; a second request for the same
        /// type is ignored.
        /// </summary>
        private Dictionary<CONNECTION_TYPE, Connection> broadcastConnectionsDict = new Dictionary<CONNECTION_TYPE, Connection>();
        private Dictionary<CONNECTION_TYPE, int> broadcastLocalPorts = new Dictionary<CONNECTION_TYPE, int>();

        /// <summary>
        /// Sets the local endpoint of a new connection before it connects. The saved port for the
        /// type is used only for a broadcast connection, and only when no active UDP listener on
        /// the machine already holds it; otherwise LocalPort is 0 and the library assigns a port.
        /// Example: a broadcast P3K connection with a free saved port 55000 gets LocalPort 55000
        /// and AutoAssignLocalPort false; if 55000 is in use, it falls back to auto-assign.
        /// </summary>
        private void getLocalPort(CONNECTION_TYPE connType, ref ConnectionUDP connection, bool isBroadcast)
        {
            int newLocalPort = -1;
            if (connType == CONNECTION_TYPE.P3K)
                newLocalPort = Properties.Settings.Default.broadcastLocalPortFC10ETHnew;
            else if (connType == CONNECTION_TYPE.RAW)
                newLocalPort = Properties.Settings.Default.broadcastLocalPortFC10ETHold;

            if (newLocalPort != -1 && checkIfLocalPortIsUsed(newLocalPort))
                newLocalPort = -1;

            if (!isBroadcast || (isBroadcast && newLocalPort == -1))
            {
                connection.LocalPort = 0;
                connection.AutoAssignLocalPort = true;
            }
            else if (isBroadcast && newLocalPort != -1)
            {
                connection.LocalPort = newLocalPort;
                connection.AutoAssignLocalPort = false;
            }

            // Any setting other than "Auto" must be a parseable IP address, otherwise
            // IPAddress.Parse throws FormatException and the connection is never created.
            if (Properties.Settings.Default.networkCardAddress != "Auto")
                connection.LocalIPAddress = IPAddress.Parse(Properties.Settings.Default.networkCardAddress);
        }
        /// <summary>
        /// Stores the port the connection reports as assigned, so the next getLocalPort call for
        /// this type tries to reuse it; Save writes the settings out at once.
        /// </summary>
        private void setBroadcastLocalPort(CONNECTION_TYPE connType, ConnectionUDP connection)
        {
            if (connType == CONNECTION_TYPE.P3K)
                Properties.Settings.Default.broadcastLocalPortFC10ETHnew = connection.getAssignedLocalPort();
            else if (connType == CONNECTION_TYPE.RAW)
                Properties.Settings.Default.broadcastLocalPortFC10ETHold = connection.getAssignedLocalPort();
            Properties.Settings.Default.Save();
        }
        /// <summary>
        /// Creates, connects and registers one connection. If an entry already exists for the IP,
        /// or for the type when broadcasting, it does nothing and raises no error. When a handler
        /// is given, it is attached to the protocol's dataReceivedWithID event before Connect is
        /// called.
        /// </summary>
        public void AddNewConnection(CONNECTION_TYPE connType, string ipAddr, EventHandler rcvDataHandler, bool isBroadcast)
        {
            ipAddr = ipAddr.Trim();

            Connection existingConnection;
            bool canCreateBroadcastConnection = (isBroadcast) && (!broadcastConnectionsDict.TryGetValue(connType, out existingConnection));
            bool canCreateConnectionByIp = (!isBroadcast) && (!connectionsDict.ContainsKey(ipAddr));

            if (canCreateConnectionByIp || canCreateBroadcastConnection)
            {
                ConnectionUDP connUDP = new ConnectionUDP();
                Protocol protocol = null;
                ConnectionParamsUDP connParamsUDP = new ConnectionParamsUDP();

                // Passing canCreateBroadcastConnection gives the same result as isBroadcast here,
                // because inside this branch it is true exactly when isBroadcast is.
                getLocalPort(connType, ref connUDP, canCreateBroadcastConnection);

                if (connType == CONNECTION_TYPE.RAW)
                {
                    protocol = new ProtocolRawData();
                    protocol.data_type = Protocol.DATA_TYPE.TEXT;
                    if (rcvDataHandler != null)
                        ((ProtocolRawData)protocol).dataReceivedWithID += new EventHandler<ProtocolRawData.DataRecievedWithIDEventArgs>(rcvDataHandler);
                    Console.WriteLine("AddNewConnection:  ((ProtocolRawData)protocol).dataReceivedWithID += new EventHandler<ProtocolRawData.DataRecievedWithIDEventArgs>(rcvDataHandler);");
                    connParamsUDP.port = 1460;
                    // The IP string becomes the protocol's ID for received-data handling;
                    // DeviceSensor looks up sensed devices by the id in those events, and its keys
                    // are IPs.
                    protocol.IDforRecieveDataHandler = ipAddr;

                }
                else if (connType == CONNECTION_TYPE.P3K)
                {
                    protocol = new Protocol3000(false);
                    protocol.data_type = Protocol.DATA_TYPE.HEX;
                    if (rcvDataHandler != null)
                        ((Protocol3000)protocol).dataReceivedWithID += new EventHandler<Protocol3000.DataRecievedWithIDEventArgs>(rcvDataHandler);
                    Console.WriteLine("AddNewConnection:   ((Protocol3000)protocol).dataReceivedWithID += new EventHandler<Protocol3000.DataRecievedWithIDEventArgs>(rcvDataHandler);");
                    connParamsUDP.port = 50000;
                    protocol.IDforRecieveDataHandler = ipAddr;

                }

                connParamsUDP.hasReceiveThread = true;
                connParamsUDP.connection_type = KComm.Parameters.CONNECTION_TYPE.UDP;
                // For a broadcast connection this is still the remote address sent to; an
                // unparseable string throws FormatException here, before anything is stored.
                connParamsUDP.ipAddress = IPAddress.Parse(ipAddr);

                connUDP.addConnectionParams(connParamsUDP);
                connUDP.protocol = protocol;
                connUDP.Connect();

                // setBroadcastLocalPort runs after Connect, so it saves the port the connection
                // reports once connected, which is the auto-assigned one when no saved port was
                // usable.
                if (canCreateBroadcastConnection)
                {
                    setBroadcastLocalPort(connType, connUDP);
                    broadcastConnectionsDict.Add(connType, connUDP);
                }
                else
                {
                    connectionsDict.Add(ipAddr, connUDP);
                }

                Console.WriteLine("AddNewConnection(...): connType=" + connType + " , ipAddr=" +
                    ipAddr + ", port=" + ((ConnectionParamsUDP)connUDP.getConnectionParams()).port + " , isBroadcast=" + isBroadcast);
            }
        }
        /// <summary>
        /// Removes the IP entry even when its connection is already disconnected. Returns true only
        /// when a connected connection was actually disconnected, so false covers both unknown IPs
        /// and idle entries.
        /// </summary>
        public bool CloseConnectionByIP(string ipAddr)
        {
            Console.WriteLine("#### ConnectionManager : CloseConnectionByIP : Closing IP : " + ipAddr + " ####");
            Connection connection = GetConnectionByIP(ipAddr);

            if (connectionsDict.ContainsKey(ipAddr))
                connectionsDict.Remove(ipAddr);

            if (connection != null && connection.isConnected())
            {
                connection.Disconnect();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Disconnects every per-device and broadcast connection and empties both dictionaries.
        /// Each dictionary is cleared after its loop, because removing entries during foreach would
        /// throw.
        /// </summary>
        public void CloseAllConnections()
        {
            foreach (KeyValuePair<string, Connection> item in connectionsDict)
                item.Value.Disconnect();

            connectionsDict.Clear();

            foreach (KeyValuePair<CONNECTION_TYPE, Connection> item in broadcastConnectionsDict)
                item.Value.Disconnect();

            broadcastConnectionsDict.Clear();
        }
        /// <summary>
        /// Any exception from the indexer, including KeyNotFoundException for an unknown IP, yields
        /// null, so callers test for null rather than catching.
        /// </summary>
        public Connection GetConnectionByIP(string ipAddr)
        {
            Connection connection = null;
            try
            {
                connection = connectionsDict[ipAddr];
            }
            catch (Exception)
            {
            }
            return connection;
        }
        /// <summary>
        /// Same null-on-missing lookup as GetConnectionByIP, for the broadcast connection of a
        /// type.
        /// </summary>
        public Connection GetBroadcastConnectionByType(CONNECTION_TYPE connType)
        {
            Connection connection = null;
            try
            {
                connection = broadcastConnectionsDict[connType];
            }
            catch (Exception)
            {
            }
            return connection;
        }
        /// <summary>
        /// Returns false without sending when the IP has no entry or its connection is not
        /// connected.
        /// </summary>
        public bool SendStringToConnectionByIP(string ipAddr, string str)
        {
            Connection connection = GetConnectionByIP(ipAddr);

            if (connection != null && connection.isConnected())
            {
                connection.Send(str);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Byte-array counterpart of SendStringToConnectionByIP, with the same false cases.
        /// </summary>
        public bool SendBytesToConnectionByIP(string ipAddr, byte[] bytes)
        {
            Connection connection = GetConnectionByIP(ipAddr);

            if (connection != null && connection.isConnected())
            {
                connection.Send(bytes);
                return true;
            }
            return false;
        }
        /// <summary>
        /// TryGetValue sets connection to null when the type has no broadcast entry, and the check
        /// below turns that into a false return.
        /// </summary>
        public bool BroadcastString(CONNECTION_TYPE connType, string str)
        {
            Connection connection;
            broadcastConnectionsDict.TryGetValue(connType, out connection);

            if (connection != null && connection.isConnected())
            {
                connection.Send(str);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Byte-array counterpart of BroadcastString.
        /// </summary>
        public bool BroadcastBytes(CONNECTION_TYPE connType, byte[] bytes)
        {
            Connection connection;
            broadcastConnectionsDict.TryGetValue(connType, out connection);

            if (connection != null && connection.isConnected())
            {
                connection.Send(bytes);
                return true;
            }
            return false;
        }
        /// <summary>
        /// False for unknown IPs as well as for disconnected ones.
        /// </summary>
        public bool CheckIfConnected(string ipAddr)
        {
            Connection connection = GetConnectionByIP(ipAddr);
            if (connection != null)
                return connection.isConnected();
            else
                return false;
        }
        /// <summary>
        /// Returns the live dictionary, not a copy, so changes made by the caller change this
        /// manager's set of connections.
        /// </summary>
        public Dictionary<string, Connection> GetAllConnections()
        {
            return connectionsDict;
        }
        /// <summary>
        /// Checks the machine-wide UDP listener table, so a port held by another process on any
        /// local address also counts as used.
        /// </summary>
        private bool checkIfLocalPortIsUsed(int portno)
        {
            // True when one or more active UDP listeners use the port, meaning the port is taken.
            return IPGlobalProperties.GetIPGlobalProperties().GetActiveUdpListeners().Where(p => p.Port == portno).Count() >= 1;
        }
        /// <summary>
        /// The casts hold because AddNewConnection stores only ConnectionUDP objects. For broadcast
        /// entries, the key printed after "IP address" is the connection type, not an address.
        /// </summary>
        public void PrintConnectionsInfo()
        {
            Console.WriteLine("***** Connections Information: *****");
            foreach (KeyValuePair<string, Connection> item in connectionsDict)
            {
                int local = ((ConnectionUDP)item.Value).getAssignedLocalPort();
                Console.WriteLine("IP address: " + item.Key + " , Local: " + local);
            }
            foreach (KeyValuePair<CONNECTION_TYPE, Connection> item in broadcastConnectionsDict)
            {
                int local = ((ConnectionUDP)item.Value).getAssignedLocalPort();
                Console.WriteLine("IP address: " + item.Key + " , Local: " + local);
            }
        }
    }
}
