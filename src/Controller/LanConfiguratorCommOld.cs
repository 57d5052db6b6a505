/*
 * Discovers and configures networked devices with two serial ports, speaking the older board
 * format over raw connections from ConnectionsManager. SearchDevices broadcasts a read request and
 * waits four seconds while dataReceivedWithDetailsHandler fills the device table from replies. It
 * then opens one connection per address found and hands them to a DeviceSensor, which probes each
 * device and reports when it goes silent or answers again. Replies are decoded by marshalling a
 * packed TypeBoardInfo record into a DeviceInfo, and settings are encoded the reverse way before
 * sending. The sending methods share state with the receive handler: flags it sets and a
 * ManualResetEvent it signals, which they clear before sending and then wait or poll on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Runtime.InteropServices;
using System.Net;
using KComm.Connections;
using KComm.Protocols;

namespace LanConfiguratorControlApplication.Controller
{
    /// <summary>
    /// Decoded view of one device's settings, stored in the device table under the text of IP.
    /// Name, DeviceType and DeviceStatus have no field in the board record, so the decoder fills
    /// them with fixed values.
    /// </summary>
    public struct DeviceInfo
    {
        public string           Name;
        public string           FirmwareVer;
        public string           MAC;
        public bool             DHCP;
        public IPAddress        IP;
        public IPAddress        Subnet;
        public IPAddress        Gateway;
        public PortInfo         Port1, Port2;
        public DeviceType       DeviceType;
        public Status           DeviceStatus;
    }

    /// <summary>
    /// Only FC10ETH_OLD is assigned in this class, and every decoded record gets it.
    /// </summary>
    public enum DeviceType                      //v2.0.4
    {
        FC10ETH_OLD,
        FC10ETH_NEW
    }

    /// <summary>
    /// Settings for one of the two serial ports. Struct Equals compares every field, and IPAddress
    /// compares by address value, so UpdateDeviceConfigurations detects any port change through it.
    /// </summary>
    public struct PortInfo
    {
        public int              PortNumber;
        public IPAddress        PeerIP;
        public int              PeerPort;
        public int              Speed;
        public int              Databits;
        public string           Parity;
        public int              Stopbit;
        public string           Flow;
        public bool             ActiveMode;
    }

    /// <summary>
    /// Decoded records are set to OK here; this class assigns no other value.
    /// </summary>
    public enum Status
    {
        NO_FREE_UDP_SOCKETS,
        NOT_RESPONDING,
        OK
    }

    /// <summary>
    /// Wire layout of the 53-byte settings record, in field order, with Pack = 1 so no padding is
    /// added. Count: MAC 6, DHCP 1, then IP, subnet and gateway at 4 each gives 19. Each port adds
    /// 2 + 4 + 2 for own port, peer IP and peer port, six single bytes and 2 reserved, which is 16
    /// per port and 51 in all. The 2 firmware bytes bring it to 53, matching data_size. Every array
    /// must hold exactly its SizeConst bytes when marshalled.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    struct TypeBoardInfo
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] MAC;
        public byte DHCP;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] IP;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Subnet;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Gateway;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] myport_1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] peerip_1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] peerport_1;
        public byte speed_1;
        public byte databit_1;
        public byte parity_1;
        public byte stopbit_1;
        public byte flow_1;
        public byte active_mode_1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] reserv_1;        
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] myport_2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] peerip_2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] peerport_2;
        public byte speed_2;
        public byte databit_2;
        public byte parity_2;
        public byte stopbit_2;
        public byte flow_2;
        public byte active_mode_2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] reserv_2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] firmware_ver;      
    };

    /// <summary>
    /// Contract for discovery, update and info requests. Results come back through the events, and
    /// DevicesList exposes the table of devices found.
    /// </summary>
    public interface LanConfiguratorComm
    {
        void SearchDevices();
        void UpdateDeviceConfigurations(DeviceInfo devInfoOld, DeviceInfo devInfoNew); 
        void RequestDeviceInfo(string ipAddr);
        void CloseAllConnections();
        void CloseConnectionByIP(string ipAddr);                                                 //v2.0.1 
        event LanConfiguratorCommBase.endDevicesSearchHandler endDeviceSearch;
        event LanConfiguratorCommBase.deviceUpdateEndedHandler deviceUpdateEnded;
        event LanConfiguratorCommBase.deviceCommunicationErrorHandler deviceCommunicationError;
        event LanConfiguratorCommBase.deviceRespondingAgainHandler deviceRespondingAgain;
        event LanConfiguratorCommBase.deviceInfoResponseHandler deviceInfoResponse;
        Dictionary<string,DeviceInfo> DevicesList { get; }
        string BroadcastIP { set; get; }                                                         //v2.0.1
    }
    
    /// <summary>
    /// The timing constants used unqualified here (SENSE_*, UPDATED_*, DEVICE_INFO_*) are inherited
    /// from LanConfiguratorCommBase.
    /// </summary>
    public class LanConfiguratorCommOld : LanConfiguratorCommBase, LanConfiguratorComm
    {
        /// <summary>
        /// A reply is accepted only if it is exactly 4 + 53 + 2 = 59 bytes: a four-character
        /// prefix, the packed TypeBoardInfo record, and two trailing bytes that are never read.
        /// </summary>
        private const int   prefix_size = 4;
        private const int   data_size = 53;
        private const int   crlf_size = 2;

        /// <summary>
        /// Probes known devices with the read request and raises not-responding or
        /// responding-again, which the two handlers below turn into this class's events.
        /// </summary>
        private DeviceSensor devSensor;
        ConnectionsManager connManager = new ConnectionsManager();
        
        /// <summary>
        /// Filled by the receive handler from IMIN replies and keyed by the decoded IP as text. A
        /// later reply for the same address overwrites the entry.
        /// </summary>
        private Dictionary<string, DeviceInfo> devices = new Dictionary<string, DeviceInfo>();

        //Events
        public event endDevicesSearchHandler endDeviceSearch;
        public event deviceUpdateEndedHandler deviceUpdateEnded;
        public event deviceCommunicationErrorHandler deviceCommunicationError;
        public event deviceRespondingAgainHandler deviceRespondingAgain;
        public event deviceInfoResponseHandler deviceInfoResponse;

        LanConfiguratorCommOldDataConverter LanConfCommOldDataConverter = new LanConfiguratorCommOldDataConverter();

        /// <summary>
        /// Manual-reset, so once set it stays signalled until DoUpdateDeviceConfigurationsOrMac
        /// resets it before its next send. The receive handler sets it on a confirmation, and an
        /// update waits on it with the UPDATED_ERROR timeout.
        /// </summary>
        System.Threading.ManualResetEvent _mrEvnt;

        private bool checkDevicePresense=true;
        /// <summary>
        /// Defaults to the IPv4 limited broadcast address. SearchDevices uses whatever value is set
        /// when it is called.
        /// </summary>
        private string broadcastIP="255.255.255.255";

        public Dictionary<string,DeviceInfo> DevicesList
        {
            get { return devices; }
        }

        public bool CheckDevicePresense
        {
            get { return checkDevicePresense; }
            set { checkDevicePresense = value; }
        }

        public string BroadcastIP
        {
            get { return broadcastIP; }
            set { broadcastIP = value; }
        }

        /// <summary>
        /// Set true by the receive handler and cleared by the sending methods before they wait.
        /// GetDeviceInfo and RequestDeviceInfo poll deviceInfoMessageRecieved.
        /// </summary>
        private bool  deviceUpdatedMessageRecieved = false;
        private bool  deviceInfoMessageRecieved = false;
        private bool _setNewMacMessageRecieved = false;

        public LanConfiguratorCommOld() 
        {
            // The sensor is wired here, but StartSensing is called only when a search finishes.
            // The event starts unsignalled, so a wait before any confirmation runs to its timeout.
            devSensor = new DeviceSensor(SENSE_REQUEST_INTERVAL, SENSE_MAX_SILENSE);
            devSensor.deviceNotResponding += new DeviceSensor.deviceNotRespondingHandler(devSensor_deviceNotResponding);
            devSensor.deviceRespondingAgain += new DeviceSensor.deviceRespondingAgainHandler(devSensor_deviceRespondingAgain);

            _mrEvnt = new ManualResetEvent(false);

        }

        void devSensor_deviceRespondingAgain(string ipAddr, Connection connection)
        {
            if (deviceRespondingAgain != null) deviceRespondingAgain(ipAddr);
        }

        /// <summary>
        /// Silence reported by the sensor becomes a NOT_RESPONDING communication error for that
        /// address. Both handlers drop the connection argument and pass on only the address.
        /// </summary>
        void devSensor_deviceNotResponding(string ipAddr, Connection connection)
        {
            if (deviceCommunicationError != null) deviceCommunicationError(ipAddr, DEVICE_COMM_ERRORS.NOT_RESPONDING);
        }

        public void SearchDevices() 
        {
            // The table is emptied first, so a device that does not answer this search is gone
            // from DevicesList afterwards.
            devices.Clear();

            //Create Listener
            connManager.AddNewConnection(ConnectionsManager.CONNECTION_TYPE.RAW, broadcastIP,
                new EventHandler(dataReceivedWithDetailsHandler), true);

            //Send Broadcast
            if (connManager.BroadcastString(ConnectionsManager.CONNECTION_TYPE.RAW, "rda \0\0"))
            {
                // The broadcast listener stays open while the timer runs, so replies arriving in
                // the next 4000 ms are collected by the receive handler. If the broadcast fails,
                // no timer starts and endDeviceSearch is never raised for this call.
                System.Timers.Timer DeviceSearchtmr = new System.Timers.Timer(4000);

                // Runs on a thread-pool thread. It stops the timer on its first tick, so it runs
                // only once.
                DeviceSearchtmr.Elapsed += (sendTimer, e) =>               //Search timeout = 4 sec
                {
                    (sendTimer as System.Timers.Timer).Stop();

                    // Listeners are told before the per-device connections open. DevicesList is
                    // complete at this point, but sensing has not started.
                    if (endDeviceSearch != null) endDeviceSearch(this);

                    // Each address found gets its own connection bound to the same receive
                    // handler, so later replies and confirmations from that device are parsed too.
                    foreach (var dev in devices)
                    {
                        connManager.AddNewConnection(ConnectionsManager.CONNECTION_TYPE.RAW, dev.Key,
                            new EventHandler(dataReceivedWithDetailsHandler), false);
                    }

                    var allConnections = connManager.GetAllConnections();

                    // Sensing uses the same read request as discovery, sent over every connection
                    // the manager holds.
                    devSensor.StartSensing(allConnections, "rda \0\0");

                    connManager.PrintConnectionsInfo();
                };

                DeviceSearchtmr.Start();

            }
        }

        private void dataReceivedWithDetailsHandler(object sender, EventArgs e)
        {
            byte[] input = (e as ProtocolRawData.DataRecievedWithIDEventArgs).data;

            // Messages of any other length are dropped without notice.
            if (input.Length == (prefix_size + data_size + crlf_size))
            {
                byte[] prefix = new byte[prefix_size];
                byte[] data = new byte[data_size];

                System.Buffer.BlockCopy(input, 0, prefix, 0, prefix_size);
                System.Buffer.BlockCopy(input, prefix_size, data, 0, data_size);

                string _prefix = Utils.ByteArrayToString(prefix);

                if (_prefix == "IMIN")
                {
                    // The entry is keyed by the IP the device reports inside the record, not by
                    // where the packet came from.
                    TypeBoardInfo devInfo = DeserializeMsg(data);
                    DeviceInfo devInfoFormated = convertToDeviceInfoFormat(devInfo);
                    devices[devInfoFormated.IP.ToString()] = devInfoFormated;

                    // Set after the entry is stored, so a poller that sees the flag can read the
                    // table at once.
                    deviceInfoMessageRecieved = true;
                }
                else if (_prefix == "SETC")
                {
                    // SETC and SETM are both treated as confirmation of an update; the handler
                    // does not tell them apart.
                    deviceUpdatedMessageRecieved = true;
                }
                else if (_prefix == "SETM")                                                             //v2.0.1
                {
                    deviceUpdatedMessageRecieved = true;                                                //v2.0.1
                }                                                                                       //v2.0.1
                // The event is signalled only for a confirmation, so another unit's settings reply
                // or a presence probe's reply does not end an update's wait.
                if (deviceUpdatedMessageRecieved)
                    _mrEvnt.Set();
            }
        }

        private DeviceInfo convertToDeviceInfoFormat(TypeBoardInfo device)
        {
            DeviceInfo devInfo = new DeviceInfo();

            devInfo.MAC = LanConfCommOldDataConverter.byteToMACAddrConverter(device.MAC);
            // Only the byte value 1 means enabled; any other value, not just 0, decodes as false.
            devInfo.DHCP = device.DHCP == 1 ? true : false;
            // Each four-byte array becomes an IPv4 address.
            devInfo.IP = new IPAddress(device.IP);
            devInfo.Subnet = new IPAddress(device.Subnet);
            devInfo.Gateway = new IPAddress(device.Gateway);

            devInfo.Port1.PortNumber = LanConfCommOldDataConverter.byteToPortNumberConverter(device.myport_1);
            devInfo.Port2.PortNumber = LanConfCommOldDataConverter.byteToPortNumberConverter(device.myport_2);

            devInfo.Port1.PeerIP = new IPAddress(device.peerip_1);
            devInfo.Port2.PeerIP = new IPAddress(device.peerip_2);

            devInfo.Port1.PeerPort = LanConfCommOldDataConverter.byteToPortNumberConverter(device.peerport_1);
            devInfo.Port2.PeerPort = LanConfCommOldDataConverter.byteToPortNumberConverter(device.peerport_2);

            devInfo.Port1.Speed = LanConfCommOldDataConverter.byteToPortSpeedConverter(device.speed_1);
            devInfo.Port2.Speed = LanConfCommOldDataConverter.byteToPortSpeedConverter(device.speed_2);

            devInfo.Port1.Databits = LanConfCommOldDataConverter.byteToDatabitsConverter(device.databit_1);
            devInfo.Port2.Databits = LanConfCommOldDataConverter.byteToDatabitsConverter(device.databit_2);

            devInfo.Port1.Parity = LanConfCommOldDataConverter.byteToParityConverter(device.parity_1);
            devInfo.Port2.Parity = LanConfCommOldDataConverter.byteToParityConverter(device.parity_2);

            devInfo.Port1.Stopbit = LanConfCommOldDataConverter.byteToStopbitConverter(device.stopbit_1);
            devInfo.Port2.Stopbit = LanConfCommOldDataConverter.byteToStopbitConverter(device.stopbit_2);

            devInfo.Port1.Flow = LanConfCommOldDataConverter.byteToFlowConverter(device.flow_1);
            devInfo.Port2.Flow = LanConfCommOldDataConverter.byteToFlowConverter(device.flow_2);

            devInfo.Port1.ActiveMode = device.active_mode_1 == 1 ? true : false;
            devInfo.Port2.ActiveMode = device.active_mode_2 == 1 ? true : false;

            devInfo.FirmwareVer = LanConfCommOldDataConverter.byteToFirmwareVersionConverter(device.firmware_ver);

            // These three have no field in the board record, so every decoded device gets the same
            // type, name and status.
            devInfo.DeviceType = DeviceType.FC10ETH_OLD;    //v2.0.4

            devInfo.Name = "FC-10ETH"; //v2.0.1
            devInfo.DeviceStatus = Status.OK;               //v2.0.2


            return devInfo;
        }

        private TypeBoardInfo convertToTypeBoardInfoFormat(DeviceInfo device)
        {
            // Reverses convertToDeviceInfoFormat for the fields the record holds; Name, DeviceType
            // and DeviceStatus are dropped. Every IPAddress, both peer IPs included, must be a
            // non-null IPv4 address so GetAddressBytes gives the four bytes the layout declares.
            // The reserved bytes are always sent as zero.
            TypeBoardInfo typeBoardInfo = new TypeBoardInfo 
            { 
                MAC = LanConfCommOldDataConverter.dataMACAddrToByteConverter(device.MAC),
                DHCP = (byte)(device.DHCP ? 1 : 0),
                IP = device.IP.GetAddressBytes(),
                Subnet = device.Subnet.GetAddressBytes(),
                Gateway = device.Gateway.GetAddressBytes(),

                myport_1 = LanConfCommOldDataConverter.dataPortNumberToByteConverter(device.Port1.PortNumber),
                myport_2 = LanConfCommOldDataConverter.dataPortNumberToByteConverter(device.Port2.PortNumber),

                peerip_1 = device.Port1.PeerIP.GetAddressBytes(),
                peerip_2 = device.Port2.PeerIP.GetAddressBytes(),

                peerport_1 = LanConfCommOldDataConverter.dataPortNumberToByteConverter(device.Port1.PeerPort),
                peerport_2 = LanConfCommOldDataConverter.dataPortNumberToByteConverter(device.Port2.PeerPort),

                speed_1 = LanConfCommOldDataConverter.dataPortSpeedToByteConverter(device.Port1.Speed),
                speed_2 = LanConfCommOldDataConverter.dataPortSpeedToByteConverter(device.Port2.Speed),

                databit_1 = LanConfCommOldDataConverter.dataDatabitsToByteConverter(device.Port1.Databits),
                databit_2 = LanConfCommOldDataConverter.dataDatabitsToByteConverter(device.Port2.Databits),

                parity_1 = LanConfCommOldDataConverter.dataParityToByteConverter(device.Port1.Parity),
                parity_2 = LanConfCommOldDataConverter.dataParityToByteConverter(device.Port2.Parity),

                stopbit_1 = LanConfCommOldDataConverter.dataStopbitToByteConverter(device.Port1.Stopbit),
                stopbit_2 = LanConfCommOldDataConverter.dataStopbitToByteConverter(device.Port2.Stopbit),

                flow_1 = LanConfCommOldDataConverter.dataFlowToByteConverter(device.Port1.Flow),
                flow_2 = LanConfCommOldDataConverter.dataFlowToByteConverter(device.Port2.Flow),

                active_mode_1 = (byte)(device.Port1.ActiveMode ? 1 : 0),
                active_mode_2 = (byte)(device.Port2.ActiveMode ? 1 : 0),

                firmware_ver = LanConfCommOldDataConverter.dataFirmwareVersionToByteConverter(device.FirmwareVer),

                reserv_1 = new byte[]{ 0, 0 },
                reserv_2 = new byte[]{ 0, 0 }
            };

            return typeBoardInfo;
        }

        /// <summary>
        /// The old and new records must both carry non-null addresses, subnet and gateway. A change
        /// to any setting of either port, serial ones included, counts as a settings change.
        /// </summary>
        public void UpdateDeviceConfigurations(DeviceInfo devInfoOld, DeviceInfo devInfoNew)
        {
            // The keys are taken before any send, so the old connection and sensor entry can still
            // be found after the device moves to its new address.
            string oldKey = devInfoOld.IP.ToString();
            string newKey = devInfoNew.IP.ToString();

            // MACs are compared as text, so two spellings of the same address count as a change.
            bool deviceMacNeedUpdate =   devInfoOld.MAC != devInfoNew.MAC;      //v2.0.1 
            bool deviceIPNeedUpdate = devInfoOld.IP.ToString() != devInfoNew.IP.ToString();

            // Name has no field in the board record, so a change to Name alone resends the other
            // settings unchanged.
            bool deviceInfoNeedUpdate =     (devInfoOld.Name != devInfoNew.Name) || 
                                            (devInfoOld.FirmwareVer != devInfoNew.FirmwareVer) || 
                                            devInfoOld.DHCP != devInfoNew.DHCP || 
                                            (devInfoOld.Subnet.ToString() != devInfoNew.Subnet.ToString()) || 
                                            (devInfoOld.Gateway.ToString() != devInfoNew.Gateway.ToString()) || 
                                            devInfoOld.Port1.PeerPort != devInfoNew.Port1.PeerPort || 
                                            devInfoOld.Port1.PortNumber != devInfoNew.Port1.PortNumber || 
                                            devInfoOld.Port2.PeerPort != devInfoNew.Port2.PeerPort ||
                                            devInfoOld.Port2.PortNumber != devInfoNew.Port2.PortNumber ||
                                            !devInfoOld.Port1.Equals(devInfoNew.Port1) ||
                                            !devInfoOld.Port2.Equals(devInfoNew.Port2);
            
            bool updateMacSucceded = false;
            bool updateInfoSucceded = false;

            // Intermediate state: the old settings under the new MAC. Step one goes from the old
            // record to this one and step two from this one to the new record, so each step
            // changes one thing. In step two the MACs are equal, so
            // DoUpdateDeviceConfigurationsOrMac sends settings rather than a MAC change.
            DeviceInfo tempDeviceInfo = new DeviceInfo { Name = devInfoOld.Name, FirmwareVer = devInfoOld.FirmwareVer, DHCP = devInfoOld.DHCP, IP = devInfoOld.IP,
                                                         Subnet = devInfoOld.Subnet, Gateway = devInfoOld.Gateway, Port1 = devInfoOld.Port1, Port2 = devInfoOld.Port2, 
                                                         DeviceType = devInfoOld.DeviceType, DeviceStatus = devInfoOld.DeviceStatus, MAC=devInfoNew.MAC };

            if (deviceMacNeedUpdate)
            {
                // The settings step below runs whether or not this step was confirmed.
                updateMacSucceded = DoUpdateDeviceConfigurationsOrMac(devInfoOld, tempDeviceInfo);
            }

            if (deviceInfoNeedUpdate || deviceIPNeedUpdate)
            {
                if (deviceMacNeedUpdate)
                {
                    // Waits one sensing interval after the MAC change before the settings message
                    // is sent.
                    Thread.Sleep(SENSE_REQUEST_INTERVAL);
                }
                // Sent to the old address, which tempDeviceInfo still holds.
                updateInfoSucceded = DoUpdateDeviceConfigurationsOrMac(tempDeviceInfo, devInfoNew);
            }

            // After a confirmed address change, the old connection and sensor entry are replaced
            // by ones for the new address, after a pause of UPDATED_ALL_CONF_CHECK_PERIOD.
            if (deviceIPNeedUpdate && updateInfoSucceded)
            {
                devSensor.RemoveIP(oldKey);
                connManager.CloseConnectionByIP(oldKey);
                Thread.Sleep(UPDATED_ALL_CONF_CHECK_PERIOD);
                connManager.AddNewConnection(ConnectionsManager.CONNECTION_TYPE.RAW, newKey,
                        new EventHandler(dataReceivedWithDetailsHandler), false);
                devSensor.AddIP(newKey, connManager.GetConnectionByIP(newKey), "rda \0\0");

                // The move counts only if the device answers a read request at its new address. If
                // it does not, ERROR is raised and the status logic below is skipped, even when
                // the MAC step succeeded.
                if (!GetDeviceInfo(newKey).HasValue)            //v2.0.1
                {
                    RaiseEventDeviceUpdateEnded(devInfoOld, devInfoNew, DEVICE_UPDATE_STATUS.ERROR);
                    return;
                }
            }

            // For example, if both a MAC change and a settings change were requested but only the
            // MAC step was confirmed, the result is MAC_OK_INFO_ERROR. A confirmed MAC-only change
            // gives OK_MAC_CHANGED. If nothing differs, the result is NONE and no message is sent.
            if (deviceMacNeedUpdate && (deviceInfoNeedUpdate || deviceIPNeedUpdate))
            {
                if (updateMacSucceded && updateInfoSucceded)
                {
                    RaiseEventDeviceUpdateEnded(devInfoOld, devInfoNew, DEVICE_UPDATE_STATUS.OK_MAC_AND_INFO_CHANGED); 
                }
                else if (updateMacSucceded)
                {
                    RaiseEventDeviceUpdateEnded(devInfoOld, devInfoNew, DEVICE_UPDATE_STATUS.MAC_OK_INFO_ERROR);
                }
                else if (updateInfoSucceded)
                {
                    RaiseEventDeviceUpdateEnded(devInfoOld, devInfoNew, DEVICE_UPDATE_STATUS.MAC_ERROR_INFO_OK);
                }
                else
                {
                    RaiseEventDeviceUpdateEnded(devInfoOld, devInfoNew, DEVICE_UPDATE_STATUS.ERROR);
                }
            }
            else if (deviceMacNeedUpdate)
            {
                if (updateMacSucceded)
                {
                    RaiseEventDeviceUpdateEnded(devInfoOld, devInfoNew, DEVICE_UPDATE_STATUS.OK_MAC_CHANGED); 
                }
                else
                {
                    RaiseEventDeviceUpdateEnded(devInfoOld, devInfoNew, DEVICE_UPDATE_STATUS.ERROR);
                }
            }
            else if (deviceInfoNeedUpdate || deviceIPNeedUpdate)
            {
                if (updateInfoSucceded)
                {
                    RaiseEventDeviceUpdateEnded(devInfoOld, devInfoNew, DEVICE_UPDATE_STATUS.OK);
                }
                else
                {
                    RaiseEventDeviceUpdateEnded(devInfoOld, devInfoNew, DEVICE_UPDATE_STATUS.ERROR);
                }
            }
            else      // Nothing to Update!  No error but just warn (:
            {
                RaiseEventDeviceUpdateEnded(devInfoOld, devInfoNew, DEVICE_UPDATE_STATUS.NONE);
            }

        }

        private bool DoUpdateDeviceConfigurationsOrMac(DeviceInfo devInfoOld, DeviceInfo devInfoNew)                       //v2.0.1  MAC
        {

            // When the MACs differ, the record carries the old settings, so a MAC change message
            // never changes other settings; otherwise it carries the new settings.
            TypeBoardInfo typeBoardInfo = (devInfoOld.MAC == devInfoNew.MAC ? convertToTypeBoardInfoFormat(devInfoNew) : convertToTypeBoardInfoFormat(devInfoOld));

            //Creating listner for messages from LAN Configurator
            connManager.AddNewConnection(ConnectionsManager.CONNECTION_TYPE.RAW, devInfoOld.IP.ToString(), 
                new EventHandler(dataReceivedWithDetailsHandler), false);

            //Creating the data transmit to LAN Configurator to change its configurations (wda <MSG>)
            byte[] data = new byte[57];

            byte[] prefix = Utils.StringToByteArray("wda ");

            byte[] typeBoardInfoSerialized = SerializeMessage(typeBoardInfo);

            System.Buffer.BlockCopy(prefix, 0, data, 0, prefix_size);
            System.Buffer.BlockCopy(typeBoardInfoSerialized, 0, data, 3, data_size);

            byte[] MsgToSend = data;

            // A MAC change replaces the wda message built above. It holds the "mac" prefix bytes,
            // the 53 record bytes with the current settings, the new MAC bytes and one trailing
            // zero byte.
            if (devInfoOld.MAC != devInfoNew.MAC)
            {

                MsgToSend = Utils.StringToByteArray("mac");
                MsgToSend = MsgToSend.Concat(typeBoardInfoSerialized).ToArray();

                byte[] userMacSerialized = LanConfCommOldDataConverter.dataMACAddrToByteConverter(devInfoNew.MAC);
                MsgToSend = MsgToSend.Concat(userMacSerialized).ToArray();
                MsgToSend = MsgToSend.Concat(new byte[] { 0 }).ToArray();
                _setNewMacMessageRecieved = false;
            }

            // The flag and event are cleared before sending, so a confirmation left over from an
            // earlier update cannot end this wait early.
            deviceUpdatedMessageRecieved = false;
            _mrEvnt.Reset();

            //Send the data update
            if (connManager.SendBytesToConnectionByIP(devInfoOld.IP.ToString(), MsgToSend))
            {
                // The send counts as successful if a confirmation ("SETC" or "SETM") sets the
                // event within the timeout. Which of the two arrived is not checked against the
                // request here.
                return _mrEvnt.WaitOne(UPDATED_ERROR);                       //v2.0.2
            }
            else
                return false;
        }

        /// <summary>
        /// Listeners run synchronously on the thread that called UpdateDeviceConfigurations.
        /// </summary>
        private void RaiseEventDeviceUpdateEnded(DeviceInfo devInfoOld, DeviceInfo devInfoNew , DEVICE_UPDATE_STATUS status)
        {
            if (deviceUpdateEnded !=null)
            {
                deviceUpdateEnded(devInfoOld, devInfoNew, status);
            }
        }

        private byte[] SerializeMessage(TypeBoardInfo msg)
        {
            // Marshal.SizeOf gives 53 because of Pack = 1. The record passes through a temporary
            // unmanaged buffer to reach its packed byte form.
            int size = Marshal.SizeOf(typeof(TypeBoardInfo));
            byte[] data = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);

            Marshal.StructureToPtr(msg, ptr, true);
            Marshal.Copy(ptr, data, 0, size);

            // Freed right after the copy; the array returned is managed memory.
            Marshal.FreeHGlobal(ptr);

            return data;

        }

        private TypeBoardInfo DeserializeMsg(byte[] data)
        {
            int size = Marshal.SizeOf(typeof(TypeBoardInfo));
            IntPtr ptr = Marshal.AllocHGlobal(size);

            // Reads exactly 53 bytes, so data must be at least that long; the receive handler
            // passes a 53-byte slice.
            Marshal.Copy(data, 0, ptr, size);

            TypeBoardInfo msg = (TypeBoardInfo)Marshal.PtrToStructure(ptr, typeof(TypeBoardInfo));

            Marshal.FreeHGlobal(ptr);

            return msg;

        }

        public void CloseAllConnections()
        {
            // Sensing stops first, so the sensor is not left probing connections that the manager
            // then closes.
            devSensor.StopSensing();
            connManager.CloseAllConnections();
        }

        public DeviceInfo? GetDeviceInfo(string ipAddr) //v2.0.1 - return DeviceInfo?
        {
            // Cleared before the request so that only a reply arriving after this point ends the
            // wait.
            deviceInfoMessageRecieved = false;

            // Blocks the caller for up to DEVICE_INFO_REQUEST_TIMEOUT, checking the flag every
            // DEVICE_INFO_RESPONSES_CHECK_PERIOD. Null means the send failed or no IMIN reply came
            // in time.
            if (connManager.SendStringToConnectionByIP(ipAddr, "rda \0\0"))
            {
                DateTime timeoutTime = DateTime.Now.AddMilliseconds(DEVICE_INFO_REQUEST_TIMEOUT);       //v2.0.3

                while(timeoutTime > DateTime.Now)                                                       //v2.0.3
                {
                    // The flag is set by any IMIN reply, and the entry returned is the one stored
                    // under ipAddr.
                    if (deviceInfoMessageRecieved)
                        return devices[ipAddr];

                    Thread.Sleep(DEVICE_INFO_RESPONSES_CHECK_PERIOD);                                   //v2.0.4
                }
            }

            return null;                                                                                //v2.0.1
        }

        /// <summary>
        /// This does not block. Listeners are notified from a timer thread every 200 ms. A timeout
        /// still reads the list entry for the address, if there is one. Nothing is raised when no
        /// listener is attached, and the timer then stops.
        /// </summary>
        public void RequestDeviceInfo(string ipAddr)
        {
            if (connManager.SendStringToConnectionByIP(ipAddr, "rda \0\0"))
            {
                // timePassed counts elapsed milliseconds tick by tick instead of reading the
                // clock. If the timeout equals n periods, the n-th tick without a reply reports
                // TIME_OUT; otherwise the first tick past the timeout does.
                int timePassed = 0;
                deviceInfoMessageRecieved = false;

                System.Timers.Timer tmr = new System.Timers.Timer(DEVICE_INFO_RESPONSES_CHECK_PERIOD);

                tmr.Elapsed += (sender, e) =>
                {
                    if (deviceInfoResponse != null)
                    {
                        if (deviceInfoMessageRecieved)
                        {
                            (sender as System.Timers.Timer).Stop();
                            // Reads the table directly, since the handler stores the entry before
                            // it sets the flag.
                            deviceInfoResponse(ipAddr, devices[ipAddr], DEVICE_INFO_REQUEST_STATUS.OK);
                        }
                        else
                        {
                            timePassed += DEVICE_INFO_RESPONSES_CHECK_PERIOD;

                            if (timePassed >= DEVICE_INFO_REQUEST_TIMEOUT)
                            {
                                (sender as System.Timers.Timer).Stop();
                                // On timeout the stored entry is the last one known for the
                                // address, not fresh data, or an empty record if there is none.
                                DeviceInfo info;
                                devices.TryGetValue(ipAddr, out info);
                                deviceInfoResponse(ipAddr, info, DEVICE_INFO_REQUEST_STATUS.TIME_OUT);
                            }
                        }
                    }
                    else
                        (sender as System.Timers.Timer).Stop();
                };
                tmr.Start();
            }
        }

        public void CloseConnectionByIP(string ipAddr)
        {
            // Sensing for the address stops before its connection closes, in the same order as
            // CloseAllConnections.
            devSensor.StopSensingIP(ipAddr);
            connManager.CloseConnectionByIP(ipAddr);
        }
    }
}
