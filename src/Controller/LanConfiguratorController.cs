/*
 * Puts the handlers for the two device generations, LanConfiguratorCommOld and
 * LanConfiguratorCommNew, behind one object. Searches, address lookups, closing and
 * broadcast-address changes go to both, while a configuration update goes only to the handler
 * matching the record's DeviceType. Both handlers' events feed the same private methods, which
 * turn communication errors into Status values and, once both searches have ended, merge the two
 * device lists into one dictionary passed to devicesSearchEnded.
 */
using System.Collections.Generic;
using System.Linq;
using KComm.Connections;
using KComm;
using System.Windows.Forms;
using System.Timers;
using KComm.Protocols;
using System.Net.NetworkInformation;

namespace LanConfiguratorControlApplication.Controller
{
	public class LanConfiguratorController
	{
		public delegate void deviceStatusChangedHandler(string ipAddr, Status status);
		public delegate void deviceUpdateEndedHandler(DeviceInfo devInfoOld, DeviceInfo devInfoNew, LanConfiguratorCommBase.DEVICE_UPDATE_STATUS status);
		public delegate void devicesSearchEndedHandler(Dictionary<string, DeviceInfo> foundDevices);

		public event devicesSearchEndedHandler devicesSearchEnded;
		public event deviceUpdateEndedHandler deviceUpdateEnded;
		public event deviceStatusChangedHandler deviceStatusChanged;

		private LanConfiguratorComm oldDevicesController;
		private LanConfiguratorComm newDevicesController;

		/// <summary>
		/// Rebuilt on every completed search; the same dictionary instance is handed to
		/// devicesSearchEnded listeners.
		/// </summary>
		private Dictionary<string, DeviceInfo> devices = new Dictionary<string, DeviceInfo>();

		/// <summary>
		/// Reset by SearchDevice and set from each handler's end-of-search event; the merge runs
		/// only when both are true.
		/// </summary>
		private bool oldDevicesSearchEnded;
		private bool newDevicesSearchEnded;

		private string broadcastIP = "255.255.255.255";
		public string BroadcastIP
		{
			get { return broadcastIP; }
			// Pushes the address to both handlers; the constructor uses this setter, so it needs
			// both handlers created first.
			set 
			{
				broadcastIP = value;
				oldDevicesController.BroadcastIP = value;
				newDevicesController.BroadcastIP = value;
			}
		}

		public LanConfiguratorController(string broadcastIP)
		{
			oldDevicesController = new LanConfiguratorCommOld();
			oldDevicesController.endDeviceSearch += new LanConfiguratorCommBase.endDevicesSearchHandler(devicesController_endDeviceSearch);
			oldDevicesController.deviceUpdateEnded += new LanConfiguratorCommBase.deviceUpdateEndedHandler(devicesController_deviceUpdateEnded);
			oldDevicesController.deviceCommunicationError += new LanConfiguratorCommBase.deviceCommunicationErrorHandler(devicesController_deviceCommunicationError);
			oldDevicesController.deviceRespondingAgain += new LanConfiguratorCommBase.deviceRespondingAgainHandler(devicesController_deviceRespondingAgain);
			newDevicesController = new LanConfiguratorCommNew();
			newDevicesController.endDeviceSearch += new LanConfiguratorCommBase.endDevicesSearchHandler(devicesController_endDeviceSearch);
			newDevicesController.deviceUpdateEnded += new LanConfiguratorCommBase.deviceUpdateEndedHandler(devicesController_deviceUpdateEnded);
			newDevicesController.deviceCommunicationError += new LanConfiguratorCommBase.deviceCommunicationErrorHandler(devicesController_deviceCommunicationError);
			newDevicesController.deviceRespondingAgain += new LanConfiguratorCommBase.deviceRespondingAgainHandler(devicesController_deviceRespondingAgain);
			this.BroadcastIP = broadcastIP;
		}

		/// <summary>
		/// Compares the given text with the string form of every unicast address on every local
		/// interface.
		/// </summary>
		private bool checkIfNetworkInterfaceExist(string ipAddr)
		{
			NetworkInterface[] netInterfaces = NetworkInterface.GetAllNetworkInterfaces();
			foreach (NetworkInterface netIf in netInterfaces)
			{
				foreach (UnicastIPAddressInformation uai in netIf.GetIPProperties().UnicastAddresses)
				{
					if (uai.Address.ToString() == ipAddr)
					{
						return true;
					}
				}
			}
			return false;
		}

		private void devicesController_deviceRespondingAgain(string ipAddr)
		{
			if (deviceStatusChanged != null)
			{
				deviceStatusChanged(ipAddr, Status.OK);
			}
		}

		/// <summary>
		/// Error kinds other than the two below raise no status change.
		/// </summary>
		private void devicesController_deviceCommunicationError(string ipAddr, LanConfiguratorCommBase.DEVICE_COMM_ERRORS err)
		{
			if (deviceStatusChanged != null)
			{
				if (err == LanConfiguratorCommBase.DEVICE_COMM_ERRORS.NOT_RESPONDING)
				{
					deviceStatusChanged(ipAddr, Status.NOT_RESPONDING);
				}
				else if (err == LanConfiguratorCommBase.DEVICE_COMM_ERRORS.NO_FREE_UDP_SOCK)
				{
					deviceStatusChanged(ipAddr, Status.NO_FREE_UDP_SOCKETS);
				}
			}
		}

		private void devicesController_deviceUpdateEnded(DeviceInfo devInfoOld, DeviceInfo devInfoNew, LanConfiguratorCommBase.DEVICE_UPDATE_STATUS status)
		{
			if(deviceUpdateEnded!=null)
				deviceUpdateEnded(devInfoOld, devInfoNew, status);
		}

		private void devicesController_endDeviceSearch(LanConfiguratorCommBase _FC10EthCommObject)
		{
			// The sender is identified by its exact runtime type, so a subclass of either handler
			// would set neither flag.
			if (_FC10EthCommObject.GetType() == typeof(LanConfiguratorCommOld))
				oldDevicesSearchEnded = true;
			else if (_FC10EthCommObject.GetType() == typeof(LanConfiguratorCommNew))
				newDevicesSearchEnded = true;

			if (oldDevicesSearchEnded && newDevicesSearchEnded)
			{
				devices.Clear();
				foreach (KeyValuePair<string, DeviceInfo> devPair in oldDevicesController.DevicesList)
				{
					devices[devPair.Key] = devPair.Value;
				}
				// The newer generation is merged second, so its record wins when both report the
				// same address.
				foreach (KeyValuePair<string, DeviceInfo> devPair in newDevicesController.DevicesList)
				{
					devices[devPair.Key] = devPair.Value;
				}
				if (devicesSearchEnded != null)
					devicesSearchEnded(devices);
			}
		}

		public void SearchDevice()
		{
			// Closing first drops connections and probing left from any previous search.
			CloseAllConnections();
			oldDevicesSearchEnded = false;
			newDevicesSearchEnded = false;
			// if the interface does not exist any more, set the LanFLConfigurator to auto
			if (Properties.Settings.Default.networkCardAddress != "Auto")
			{
				if (!checkIfNetworkInterfaceExist(Properties.Settings.Default.networkCardAddress))
				{
					Properties.Settings.Default.networkCardAddress = "Auto";
					Properties.Settings.Default.Save();
				} 
			}
			oldDevicesController.SearchDevices();
			newDevicesController.SearchDevices();
		}

		public void UpdateDeviceConfigurations(DeviceInfo devInfoOld, DeviceInfo devInfoNew)
		{
			// Records of any other DeviceType are not sent to either handler.
			if (devInfoOld.DeviceType == DeviceType.FC10ETH_OLD)
			{
				oldDevicesController.UpdateDeviceConfigurations(devInfoOld, devInfoNew);
			}
			else if (devInfoOld.DeviceType == DeviceType.FC10ETH_NEW)
			{
				newDevicesController.UpdateDeviceConfigurations(devInfoOld, devInfoNew);
			}
		}
		public void CloseAllConnections()
		{
			oldDevicesController.CloseAllConnections();
			newDevicesController.CloseAllConnections();
		}

		public void GetDeviceInfoFromIP(string ipAddr)
		{
			// request the device info from all protocols
			oldDevicesController.RequestDeviceInfo(ipAddr);
			newDevicesController.RequestDeviceInfo(ipAddr);
		}

		public void CloseConnectionByIP(string ipAddr)
		{
			oldDevicesController.CloseConnectionByIP(ipAddr);
			newDevicesController.CloseConnectionByIP(ipAddr);
		}        
	}
}
