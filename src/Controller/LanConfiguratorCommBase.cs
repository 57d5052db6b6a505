/*
 * Shared base for the device communication classes, holding their delegate signatures, status
 * enums and timing constants, with no state or methods of its own.
 */
using KComm.Protocols;
using KComm.Connections;
using LanConfiguratorControlApplication.Properties;

namespace LanConfiguratorControlApplication.Controller
{
    public class LanConfiguratorCommBase
    {

        public delegate void deviceCommunicationErrorHandler(string ipAddr, DEVICE_COMM_ERRORS err);
        public delegate void deviceInfoResponseHandler(string ipAddr, DeviceInfo devInfo, DEVICE_INFO_REQUEST_STATUS status);

        public delegate void deviceUpdateEndedHandler(DeviceInfo devInfoOld, DeviceInfo devInfoNew, DEVICE_UPDATE_STATUS status);
        public delegate void deviceRespondingAgainHandler(string ipAddr);
        public delegate void endDevicesSearchHandler(LanConfiguratorCommBase _FC10EthCommObject);

        public enum DEVICE_COMM_ERRORS { NOT_RESPONDING, NO_FREE_UDP_SOCK };
        public enum DEVICE_UPDATE_STATUS { OK, ERROR, OK_IP_CHANGED, NO_FREE_UDP_SOCKETS, OK_MAC_CHANGED, OK_MAC_AND_INFO_CHANGED, MAC_OK_INFO_ERROR, MAC_ERROR_INFO_OK, NONE };
        public enum DEVICE_INFO_REQUEST_STATUS { OK, TIME_OUT };

        /// <summary>
        /// All timing constants are in milliseconds.
        /// </summary>
        protected const int UPDATED_ALL_CONF_CHECK_PERIOD = 2000;
        protected const int UPDATED_ERROR = 4000;
        protected const int DEVICE_INFO_REQUEST_TIMEOUT = 6000;
        protected const int DEVICE_INFO_RESPONSES_CHECK_PERIOD = 200;

        /// <summary>
        /// These two match, in order and units, the requestInterval_ms and maxSilent_ms parameters
        /// of DeviceSensor's constructor: 60 s between sensing commands and 5 min of allowed
        /// silence.
        /// </summary>
        protected const int SENSE_REQUEST_INTERVAL = 60000;
        protected const int SENSE_MAX_SILENSE = 300000;
    }
}
