/*
 * Finds and configures newer-generation units over one command protocol. SearchDevices broadcasts
 * an IP query. Each distinct reply opens a connection to that address and asks for the model; a
 * model reply creates a DeviceInfo entry and triggers a chained query for version, name, network,
 * UART and port settings. Every reply enters dataReceivedWithDetailsHandler, which fills the
 * shared devices dictionary and marks the matching response in responseValidator. The update and
 * info-request methods reset responseValidator, mark the responses they expect, send a chain, then
 * poll until all arrive or a time limit passes, while devSensor's events are forwarded as this
 * class's error and recovery events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Net;
using KComm.Connections;
using System.Threading;
using KComm.Protocols;

namespace LanConfiguratorControlApplication.Controller
{
	public class LanConfiguratorCommNew : LanConfiguratorCommBase, LanConfiguratorComm
	{
		#region Members
		// Connection Manager for all communications
		private ConnectionsManager connManager = new ConnectionsManager();
		// dictionary contains the device info (ip = key)
		private Dictionary<string, DeviceInfo> devices = new Dictionary<string, DeviceInfo>();
		// contain ip address reachable during a discovery broadcast
		private List<string> discoverdIPaddresses = new List<string>();
		/// <summary>
		/// Addresses that answered MODEL_NAME; any discovered address missing here has its
		/// connection closed when the search window ends.
		/// </summary>
		private List<string> FC10EthIPaddresses = new List<string>();
		private List<string> NotRelevantIPaddresses = new List<string>();
		// commands for the KComm Protocol
		private Protocol3000 protocol = new Protocol3000(false);
		/// <summary>
		/// When true, the end of a search hands every open connection to devSensor for periodic
		/// HANDSHAKE probing.
		/// </summary>
		private bool checkDevicePresense = true;
		
		// param indexs
		private const int param_uart_num = 0;
		private const int param_baudrate = 1;
		private const int param_data_bits = 2;
		private const int param_parity = 3;
		private const int param_stop_bit = 4;

		// Validate the responses after changing
		private LanConfiguratorCommNewResponseValidator responseValidator;
		/// <summary>
		/// Probes connections and raises not-responding and responding-again events, which the two
		/// handlers below forward without the connection argument.
		/// </summary>
		private DeviceSensor devSensor;
		private bool ERROR_NO_FREE_UDP_SOCKETS = false;

		/// <summary>
		/// Raised once per successful broadcast, from the search timer's thread.
		/// </summary>
		public event endDevicesSearchHandler endDeviceSearch;
		// - deviceUpdateEnded is invoke when all the parameters has sent the device. 
		public event deviceUpdateEndedHandler deviceUpdateEnded;
		public event deviceCommunicationErrorHandler deviceCommunicationError;
		public event deviceRespondingAgainHandler deviceRespondingAgain;
		public event deviceInfoResponseHandler deviceInfoResponse;

		/// <summary>
		/// Defaults to the limited broadcast address and is used for the broadcast connection, so
		/// it must be set before SearchDevices to take effect.
		/// </summary>
		private string broadcastIP = "255.255.255.255";
		public string BroadcastIP
		{
			get { return broadcastIP; }
			set { broadcastIP = value; }
		}

		public bool CheckDevicePresense
		{
			get { return checkDevicePresense; }
			set { checkDevicePresense = value; }
		}
		#endregion

		#region Public
		/// <summary>Property - gets a list of founded devices</summary>
		public Dictionary<string, DeviceInfo> DevicesList
		{
			get { return devices; }
		}
		#endregion

		#region Constructor
		public LanConfiguratorCommNew()
		{
			responseValidator = new LanConfiguratorCommNewResponseValidator();
			// Built with the probe interval and silence limit inherited from
			// LanConfiguratorCommBase.
			devSensor = new DeviceSensor(SENSE_REQUEST_INTERVAL, SENSE_MAX_SILENSE);
			devSensor.deviceNotResponding += new DeviceSensor.deviceNotRespondingHandler(devSensor_deviceNotResponding);
			devSensor.deviceRespondingAgain += new DeviceSensor.deviceRespondingAgainHandler(devSensor_deviceRespondingAgain);
		}

		void devSensor_deviceRespondingAgain(string ipAddr, Connection connection)
		{
			if(deviceRespondingAgain != null)
				deviceRespondingAgain(ipAddr);
		}

		void devSensor_deviceNotResponding(string ipAddr, Connection connection)
		{
			if (deviceCommunicationError != null)
				deviceCommunicationError(ipAddr, DEVICE_COMM_ERRORS.NOT_RESPONDING);
		}
		#endregion

		#region Public funcs implementation

		/// <summary>Search the LAN for LAN-FC10-ETH devices</summary>		
		public void SearchDevices()
		{
			// Results of a previous search are dropped here, but its connections are not; the
			// controller closes them before calling this method.
			devices.Clear();
			discoverdIPaddresses.Clear();
			FC10EthIPaddresses.Clear();
			// Replies to the broadcast go through the same handler as replies on per-device
			// connections.
			connManager.AddNewConnection(ConnectionsManager.CONNECTION_TYPE.P3K,
										broadcastIP,
										new EventHandler(dataReceivedWithDetailsHandler),
										true);
			// If the broadcast cannot be sent no timer starts, so endDeviceSearch is not raised
			// for this search.
			if(connManager.BroadcastString(ConnectionsManager.CONNECTION_TYPE.P3K,
												protocol.GetCommand("NET_IP", true, true)))
			{
				// Replies are collected for 6000 ms; the handler stops the timer on its first
				// tick, so it runs only once.
				System.Timers.Timer tt = new System.Timers.Timer(6000);
				tt.Elapsed += new ElapsedEventHandler((sender1, e1) =>
				{
					((System.Timers.Timer)(sender1)).Stop();
					// Listeners are told before non-matching connections are closed; DevicesList
					// already holds only addresses whose MODEL_NAME reply created an entry.
					if (endDeviceSearch != null)
						endDeviceSearch(this);

					// Example: discovered {A, B} with a model reply only from A leaves {B}, so
					// only B's connection is closed.
					var onlyInList1 = discoverdIPaddresses.Except(FC10EthIPaddresses);
					foreach (var item in onlyInList1)
					{
						connManager.CloseConnectionByIP(item);
					}

					if (checkDevicePresense)
					{
						// Sense the devices of all open connections
						Dictionary<string, Connection> connections = connManager.GetAllConnections();
						devSensor.StartSensing(connections,protocol.GetCommand("HANDSHAKE", true, true));
					}
					connManager.PrintConnectionsInfo();
				});
				tt.Start();
			}
		}

		#region Received commands function
		/// <summary>
		/// Runs on the receiving connection's thread for every reply; id is the reply's source
		/// address, used both as the devices key and with IPAddress.Parse.
		/// </summary>
		private void dataReceivedWithDetailsHandler(object sender, EventArgs e)
		{
			DeviceInfo info;
			string[] data = ((Protocol3000.DataRecievedWithIDEventArgs)e).data;
			string type = ((Protocol3000.DataRecievedWithIDEventArgs)e).type;
			string id = ((Protocol3000.DataRecievedWithIDEventArgs)e).id;

			if (type != "ERROR")
			{
				if (type == "NET_IP")
				{
					Console.WriteLine("dataReceivedWithDetailsHandler: type = NET_IP, IP = " + id);
					responseValidator.SetResponseRecieved(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.IP, id);
					// The reply's address is normalised so the same unit always gives one key; a
					// unit answering the broadcast twice gets only one connection and one
					// MODEL_NAME query.
					string currentIP = convertToStandardIP(data[0]);
					if (!discoverdIPaddresses.Contains(currentIP))
					{
						discoverdIPaddresses.Add(currentIP);
						connManager.AddNewConnection(ConnectionsManager.CONNECTION_TYPE.P3K, currentIP, new EventHandler(dataReceivedWithDetailsHandler), false);
						connManager.SendStringToConnectionByIP(currentIP, protocol.GetCommand("MODEL_NAME",true,true));
						
					}
				}
				else if (type == "MODEL_NAME")
				{
					Console.WriteLine("dataReceivedWithDetailsHandler: type = MODEL_NAME, IP = " + id);
					responseValidator.SetResponseRecieved(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.Model, id);
					// A later MODEL_NAME reply from the same IP, as when a found unit is asked
					// again, replaces its entry.
					FC10EthIPaddresses.Add(id);
					// A new record is built, so fields filled by earlier replies from this address
					// are lost until the chained queries below answer again.
					info = new DeviceInfo();
					info.IP = IPAddress.Parse(id);
					info.Name = "Telvilor FC-10ETH";
					info.DeviceType = DeviceType.FC10ETH_NEW;
					info.DeviceStatus = Status.OK;

					PortInfo portInfo = new PortInfo()
					{
						ActiveMode = false,
						PeerIP = new IPAddress(new byte[4])
					};
					PortInfo port1 = portInfo;

					info.Port2 = portInfo;
					info.Port1 = port1;

					devices[id] = info;
					
					// Answers to this chain arrive back here and are handled in the branch below.
					requestFC10ETHInfo(id);
				}
				else
				{
					// Replies from an address that has no entry yet, that is, before its
					// MODEL_NAME reply, are ignored.
					if (devices.TryGetValue(id, out info))
					{					
						if (type == "NET_MAC")
						{
							responseValidator.SetResponseRecieved(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.MAC, id);
							// Example: "aa-bb-cc-dd-ee-ff" is stored as "AA:BB:CC:DD:EE:FF";
							// UpdateDeviceConfigurations converts back to the dash form.
							info.MAC = data[0].ToUpper().Replace('-', ':');
						}
						else if (type == "NET_GATEWAY")
						{
							responseValidator.SetResponseRecieved(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.Gateway, id);
							info.Gateway = IPAddress.Parse(convertToStandardIP(data[0]));
						}
						else if (type == "NET_MASK")
						{
							responseValidator.SetResponseRecieved(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.Subnet, id);
							info.Subnet = IPAddress.Parse(convertToStandardIP(data[0]));
						}
						else if (type == "NET_DHCP")
						{
							responseValidator.SetResponseRecieved(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.DHCP, id);
							// Any value other than "0" counts as DHCP enabled.
							info.DHCP = (data[0] == "0" ? false : true);
						}
						else if (type == "UNIT_VERSION")
						{
							responseValidator.SetResponseRecieved(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.VERSION, id);
							info.FirmwareVer = data[0];
						}
						else if (type == "UNIT_NAME")
						{
							responseValidator.SetResponseRecieved(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.Name, id);
							info.Name = data[0];
						}
						else if (type == "UART_INFO")
						{
							PortInfo portInfo = info.Port1;
							// data[0] picks the UART; a reply for "2" is parsed, but only UART "1"
							// is written back into info and marked as received.
							if (data[0] == "2")
								portInfo = info.Port2;
							portInfo.Speed = Int32.Parse(data[1]);
							portInfo.Stopbit = Int32.Parse(data[4]);
							portInfo.Databits = Int32.Parse(data[2]);
							portInfo.Parity = parityParameterToDeviceInfo(data[3]);
							portInfo.Stopbit = Int32.Parse(data[4]);
							if (data[0] == "1")
							{
								responseValidator.SetResponseRecieved(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.UART1, id);
								info.Port1 = portInfo;
							}
						}
						else if (type == "NET_PORT")
						{
							// Two reply shapes are accepted: "TCP",port with two fields, or
							// "TCP","1",port with three; anything else leaves the port unchanged
							// and unmarked.
							if (data[0].ToUpper() == "TCP")
							{
								if (data.Length == 2)
								{
									responseValidator.SetResponseRecieved(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.Port1, id);
									info.Port1.PortNumber = Int32.Parse(data[1]);
								}
								else if (data[1] == "1")
								{
									responseValidator.SetResponseRecieved(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.Port1, id);
									info.Port1.PortNumber = Int32.Parse(data[2]);
								}
							}
						}
						// DeviceInfo is a value type (it is used as DeviceInfo?), so info is a
						// copy and the edits only take effect once it is stored back.
						devices[id] = info;
					}
				}
			}
			else
			{
				// An error is reported only when data[0] contains "017", there is a subscriber,
				// the reply has more than two fields and the third is "FC-10-ETH"; data[1] is
				// passed on as the address.
				if (data[0].Contains("017"))
				{
					if (deviceCommunicationError != null)
					{
						if (data.Length > 2)
						{
							if (data[2] == "FC-10-ETH")
							{
								// invoke the callback with the Err Args - No free UDP socket error (new)
								deviceCommunicationError(data[1], DEVICE_COMM_ERRORS.NO_FREE_UDP_SOCK);
							}
						}
					}
				}
			}
		}
        #endregion

		#region Request from the new device function

		/// <summary>
		/// All eight queries go out in one chained message; entries left null in param carry no
		/// arguments.
		/// </summary>
		private void requestFC10ETHInfo(string ipAddr)
		{
			string[] cmds = new string[]
			{
				"UNIT_VERSION",
				"UNIT_NAME",
				"NET_MAC",
				"NET_GATEWAY",
				"NET_MASK",
				"NET_DHCP",
				"UART_INFO",
				"NET_PORT"
			};
			string[][] param = new string[cmds.Length][];
			// Indexes 6 and 7 must match the positions of UART_INFO and NET_PORT in cmds, so
			// reordering cmds means moving these too.
			param[6] = new string[] { "1" };
			param[7] = new string[] { "TCP", "1" };
			connManager.SendStringToConnectionByIP(ipAddr, protocol.GetChainCommand(cmds, param, true));
		}
		#endregion

		/// <summary>
		/// Maps a device parity letter, matched case-insensitively, to the name used in DeviceInfo,
		/// the reverse of commandUARTparameters; unknown letters give an empty string.
		/// </summary>
		private string parityParameterToDeviceInfo(string parameter)
		{
			parameter = parameter.ToUpper();
			if (parameter == "N")
				return "None";
			else if (parameter == "E")
				return "Even";
			else if (parameter == "O")
				return "Odd";
			else if (parameter == "M")
				return "Mark";
			else if (parameter == "S")
				return "Space";
			else
				return "";
		}

		#region Update device configuration function
		/// <summary>
		/// Builds a chain of set commands holding only the fields that differ between the two
		/// records, marks each as an expected response and sends it to the old address, then checks
		/// on a timer until all are acknowledged or UPDATED_ERROR runs out.
		/// </summary>
		public void UpdateDeviceConfigurations(DeviceInfo devInfoOld, DeviceInfo devInfoNew)
		{

			string oldDeviceIP = devInfoOld.IP.ToString();
			string newDeviceIP = devInfoNew.IP.ToString();
			// Clearing first keeps waits left from an earlier request from counting; since
			// GetDeviceInfo and RequestDeviceInfo also clear, only one wait can be tracked at a
			// time.
			responseValidator.ClearAllWaited();
			responseValidator.StartWait(devInfoOld.IP.ToString(), LanConfiguratorCommNewResponseValidator.ReasonWait.DEVICE_CONF_UPDATE);

			bool needChangeIP = oldDeviceIP != newDeviceIP;

			List<string> cmds = new List<string>();
			List<string[]> param = new List<string[]>();

			if (devInfoOld.Name != devInfoNew.Name)
			{
				responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.Name);
				cmds.Add("UNIT_NAME");
				param.Add(new string[] { devInfoNew.Name });
			}
			if (devInfoOld.Gateway.ToString() != devInfoNew.Gateway.ToString())
			{
				responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.Gateway);
				cmds.Add("NET_GATEWAY");
				param.Add(new string[] { devInfoNew.Gateway.ToString() });
			}
			if (devInfoOld.Subnet.ToString() != devInfoNew.Subnet.ToString())
			{
				responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.Subnet);
				cmds.Add("NET_MASK");
				param.Add(new string[] { devInfoNew.Subnet.ToString() });
			}
			if (devInfoOld.DHCP != devInfoNew.DHCP)
			{
				responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.DHCP);
				cmds.Add("NET_DHCP");
				param.Add(new string[] { (devInfoNew.DHCP == true ? "1" : "0") });
			}
			if ((devInfoOld.Port1.Databits != devInfoNew.Port1.Databits ||
				devInfoOld.Port1.Parity != devInfoNew.Port1.Parity ||
				devInfoOld.Port1.Speed != devInfoNew.Port1.Speed ||
				devInfoOld.Port1.Stopbit != devInfoNew.Port1.Stopbit))
			{
				responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.UART1);
				string[] port1Param = commandUARTparameters(1, devInfoNew.Port1.Speed, devInfoNew.Port1.Databits, devInfoNew.Port1.Parity, devInfoNew.Port1.Stopbit);
				cmds.Add("UART_INFO");
				param.Add(port1Param);
			}
			if (devInfoOld.Port1.PortNumber != devInfoNew.Port1.PortNumber)
			{
				responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.Port1);
				cmds.Add("NET_PORT");
				param.Add(new string[] { "TCP", devInfoNew.Port1.PortNumber.ToString() });
			}
			// NET_IP is added after the network, UART and port settings, so those commands come
			// before the address change in the chain.
			if (needChangeIP)
			{
				responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.IP);
				cmds.Add("NET_IP");
				param.Add(new string[] { devInfoNew.IP.ToString() });
			}
			if (devInfoOld.MAC != devInfoNew.MAC)
			{
				responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.MAC);
				cmds.Add("NET_MAC");
				// Converts the colon form kept in DeviceInfo back to the device's dash form.
				param.Add(new string[] { devInfoNew.MAC.ToUpper().Replace(':', '-') });
			}

			string[] chainCmds = cmds.ToArray();
			string[][] chainParam = param.ToArray();
			
			connManager.SendStringToConnectionByIP(oldDeviceIP, protocol.GetChainCommand(chainCmds, chainParam, false));
			// Captured by the timer lambda and grows by one check period on each tick that finds
			// responses still missing.
			int timePassed = 0;
			// Checked every UPDATED_ALL_CONF_CHECK_PERIOD ms. Failure is reported once
			// UPDATED_ERROR ms of these steps have passed.
			System.Timers.Timer t = new System.Timers.Timer(UPDATED_ALL_CONF_CHECK_PERIOD);
			t.Elapsed += new ElapsedEventHandler((sender, e) =>
			{
				if (deviceUpdateEnded != null)
				{
					if (responseValidator.AreAllRecieved())
					{
						((System.Timers.Timer)(sender)).Stop();
						// Once the address has changed, the old connection and its probing are
						// replaced by a new connection to the new address.
						if (needChangeIP)
						{
							devSensor.RemoveIP(oldDeviceIP);
							connManager.CloseConnectionByIP(oldDeviceIP);
							connManager.AddNewConnection(ConnectionsManager.CONNECTION_TYPE.P3K,
														newDeviceIP,
														new EventHandler(dataReceivedWithDetailsHandler),
														false);
							devSensor.AddIP(newDeviceIP, connManager.GetConnectionByIP(newDeviceIP), protocol.GetCommand("HANDSHAKE", true, true));

							// GetDeviceInfo then re-reads the unit from its new address and blocks
							// this timer thread for up to DEVICE_INFO_REQUEST_TIMEOUT; if no full
							// answer comes, ERROR is reported with the requested values.
							Thread.Sleep(UPDATED_ALL_CONF_CHECK_PERIOD);
							DeviceInfo? retVal = GetDeviceInfo(newDeviceIP);
							if (retVal != null)
								deviceUpdateEnded(devInfoOld, retVal.Value, DEVICE_UPDATE_STATUS.OK_IP_CHANGED);
							else
								deviceUpdateEnded(devInfoOld, devInfoNew, DEVICE_UPDATE_STATUS.ERROR);
						}
						else
							deviceUpdateEnded(devInfoOld, devInfoNew, DEVICE_UPDATE_STATUS.OK);
					}
					else
					{
						timePassed += UPDATED_ALL_CONF_CHECK_PERIOD;
						// Example: with a period of 500 and a limit of 2000, the fourth tick that
						// still lacks responses reports ERROR.
						if (timePassed >= UPDATED_ERROR)
						{
							((System.Timers.Timer)(sender)).Stop();
							deviceUpdateEnded(devInfoOld, devInfoNew, DEVICE_UPDATE_STATUS.ERROR);
						}
					}
				}
			});
			t.Start();
		}
		#endregion

		/// <summary>
		/// Example: (1, 9600, 8, "None", 1) gives {"1","9600","8","N","1"}; parity names outside
		/// the five known ones are sent unchanged.
		/// </summary>
		private string[] commandUARTparameters(int uartIndex, int baudRate, int databit, string parity, int stopbit)
		{
			string[] parameters = new string[5];

			//uartNumber
			parameters[param_uart_num] = uartIndex.ToString();
			//baudRate
			parameters[param_baudrate] = baudRate.ToString();
			//databits
			parameters[param_data_bits] = (databit).ToString();
			//parity
			if (parity == "None")
				parity = "N";
			else if (parity == "Odd")
				parity = "O";
			else if (parity == "Even")
				parity = "E";
			else if (parity == "Mark")
				parity = "M";
			else if (parity == "Space")
				parity = "S";
			parameters[param_parity] = parity;
			//stopbits
			parameters[param_stop_bit] = stopbit.ToString();
			return parameters;
		}

		public void CloseAllConnections()
		{
			// Probing is stopped before the connections it uses are closed.
			devSensor.StopSensing();
			connManager.CloseAllConnections();
		}
		#endregion

		#region Helping functions

		private string convertToStandardIP(string ip)
		{
			string[] hexIPparts = ip.Split(new char[] { '.' });
			string ipAddr = "";
			for (int i = 0; i < 4; i++)
			{
				ipAddr += Int32.Parse(hexIPparts[i]).ToString() + ".";
			}
			return ipAddr.Substring(0, ipAddr.Length - 1); 
		}

		/// <summary>
		/// Blocking form of RequestDeviceInfo: it waits for eight responses (not VERSION), checking
		/// every DEVICE_INFO_RESPONSES_CHECK_PERIOD ms, and returns null if the send fails or time
		/// runs out.
		/// </summary>
		public DeviceInfo? GetDeviceInfo(string ipAddr)
		{
			responseValidator.ClearAllWaited();
			responseValidator.StartWait(ipAddr, LanConfiguratorCommNewResponseValidator.ReasonWait.REQUEST_DEVICE_INFO);
			responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.DHCP);
			responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.Gateway);
			responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.Name);
			responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.Port1);
			responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.Subnet);
			responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.UART1);
			responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.MAC);
			responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.Model);

			if (connManager.SendStringToConnectionByIP(ipAddr, protocol.GetCommand("MODEL_NAME", true, true)))
			{
				requestFC10ETHInfo(ipAddr);
				DateTime tt = DateTime.Now.AddMilliseconds(DEVICE_INFO_REQUEST_TIMEOUT);
				while (tt > DateTime.Now)
				{
					if (responseValidator.AreAllRecieved())
						return devices[ipAddr];
					Thread.Sleep(DEVICE_INFO_RESPONSES_CHECK_PERIOD);
				}
			}
			return null;
		}

		/// <summary>
		/// Non-blocking form of GetDeviceInfo: it waits for the same responses, and the result, or
		/// a timeout with whatever was collected, is delivered through deviceInfoResponse from a
		/// timer thread.
		/// </summary>
		public void RequestDeviceInfo(string ipAddr)
		{
			responseValidator.ClearAllWaited();
			responseValidator.StartWait(ipAddr, LanConfiguratorCommNewResponseValidator.ReasonWait.REQUEST_DEVICE_INFO);
			responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.DHCP);
			responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.Gateway);
			responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.Name);
			responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.Port1);
			responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.Subnet);
			responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.UART1);
			responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.MAC);
			responseValidator.SetResponseWait(LanConfiguratorCommNewResponseValidator.LanConfiguratorNewResponses.Model);

			if (connManager.SendStringToConnectionByIP(ipAddr, protocol.GetCommand("MODEL_NAME", true, true)))
			{
				requestFC10ETHInfo(ipAddr);
				int timePassed = 0;
				// Polls every 200 ms and gives up after DEVICE_INFO_REQUEST_TIMEOUT ms. The timer
				// stops at once when deviceInfoResponse has no subscriber.
				System.Timers.Timer t = new System.Timers.Timer(DEVICE_INFO_RESPONSES_CHECK_PERIOD);
				t.Elapsed += new ElapsedEventHandler((sender, e) =>
				{
					if (deviceInfoResponse != null)
					{
						if (responseValidator.AreAllRecieved())
						{
							((System.Timers.Timer)(sender)).Stop();
							deviceInfoResponse(ipAddr, devices[ipAddr], DEVICE_INFO_REQUEST_STATUS.OK);
						}
						else
						{
							timePassed += DEVICE_INFO_RESPONSES_CHECK_PERIOD;
							if (timePassed >= DEVICE_INFO_REQUEST_TIMEOUT)
							{
								((System.Timers.Timer)(sender)).Stop();
								// A unit that never answered MODEL_NAME has no entry; an empty
								// record is reported for it.
								DeviceInfo info;
								devices.TryGetValue(ipAddr, out info);
								deviceInfoResponse(ipAddr, info, DEVICE_INFO_REQUEST_STATUS.TIME_OUT);
							}
						}
					}
					else
						((System.Timers.Timer)(sender)).Stop();
				});
				t.Start();
			}
		}

		public void CloseConnectionByIP(string ipAddr)
		{
			// Probing stops before the connection is closed, as in CloseAllConnections.
			devSensor.StopSensingIP(ipAddr);
			connManager.CloseConnectionByIP(ipAddr);
		}
		#endregion
	}
}
