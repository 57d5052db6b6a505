// Stand-in for the maker's communication library (KComm), which can't be had: connection parameters.
using System.Net;

namespace KComm.Parameters
{
    public enum CONNECTION_TYPE { UDP };

    public class ConnectionParams
    {
        public CONNECTION_TYPE connection_type;
        public bool hasReceiveThread;
    }

    public class ConnectionParamsUDP : ConnectionParams
    {
        public int port;
        public IPAddress ipAddress;
    }
}
