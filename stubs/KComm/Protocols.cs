// Stand-in for the maker's communication library (KComm), which can't be had: the protocols that
// turn received datagrams into events and build Protocol 3000 command lines.
using System;
using System.Collections.Generic;
using System.Text;

namespace KComm.Protocols
{
    public abstract class Protocol
    {
        public enum DATA_TYPE { TEXT, HEX };

        public DATA_TYPE data_type;
        /// <summary>
        /// Handed back in every event, so one handler can serve several connections.
        /// </summary>
        public string IDforRecieveDataHandler;

        /// <summary>
        /// Called by the connection for every datagram it receives.
        /// </summary>
        public abstract void DataReceived(byte[] data);
    }

    public class ProtocolRawData : Protocol
    {
        public class DataRecievedWithIDEventArgs : EventArgs
        {
            public byte[] data;
            public string id;
        }

        public event EventHandler<DataRecievedWithIDEventArgs> dataReceivedWithID;

        public override void DataReceived(byte[] data)
        {
            EventHandler<DataRecievedWithIDEventArgs> handler = dataReceivedWithID;
            if (handler != null)
                handler(this, new DataRecievedWithIDEventArgs { data = data, id = IDforRecieveDataHandler });
        }
    }

    /// <summary>
    /// Commands read "#NAME? p1,p2|NAME2 p1\r" and replies "~KK@NAME p1,p2\r\n"; a '_' in a name
    /// is written as '-' on the wire.
    /// </summary>
    public class Protocol3000 : Protocol
    {
        public class DataRecievedWithIDEventArgs : EventArgs
        {
            public string type;
            public string[] data;
            public string id;
        }

        public event EventHandler<DataRecievedWithIDEventArgs> dataReceivedWithID;

        private readonly bool logReplies;
        private readonly StringBuilder pending = new StringBuilder();
        private readonly object pendingLock = new object();

        /// <param name="logReplies">Writes every reply line to the console.</param>
        public Protocol3000(bool logReplies)
        {
            this.logReplies = logReplies;
        }

        public string GetCommand(string name, bool isQuery, bool endLine)
        {
            return "#" + commandText(name, isQuery, null) + (endLine ? "\r" : "");
        }

        /// <summary>
        /// A null entry in parameters, or a missing one, means the command takes none.
        /// </summary>
        public string GetChainCommand(string[] names, string[][] parameters, bool isQuery)
        {
            List<string> commands = new List<string>();
            for (int i = 0; i < names.Length; i++)
                commands.Add(commandText(names[i], isQuery, parameters != null && i < parameters.Length ? parameters[i] : null));
            return "#" + string.Join("|", commands) + "\r";
        }

        private static string commandText(string name, bool isQuery, string[] parameters)
        {
            string text = name.Replace('_', '-') + (isQuery ? "?" : "");
            if (parameters != null && parameters.Length > 0)
                text += " " + string.Join(",", parameters);
            return text;
        }

        public override void DataReceived(byte[] data)
        {
            List<string> lines = new List<string>();
            lock (pendingLock)
            {
                foreach (byte b in data)
                    pending.Append((char)b);
                string text = pending.ToString();
                int end;
                while ((end = text.IndexOf('\n')) >= 0)
                {
                    lines.Add(text.Substring(0, end).Trim('\r', '\0', ' '));
                    text = text.Substring(end + 1);
                }
                pending.Clear().Append(text);
            }
            foreach (string line in lines)
            {
                DataRecievedWithIDEventArgs args = parseReply(line);
                if (args == null)
                    continue;
                if (logReplies)
                    Console.WriteLine("Protocol3000: " + IDforRecieveDataHandler + " <- " + line);
                EventHandler<DataRecievedWithIDEventArgs> handler = dataReceivedWithID;
                if (handler != null)
                    handler(this, args);
            }
        }

        /// <summary>
        /// Reads "~KK@NAME p1,p2"; a line in any other form gives null.
        /// </summary>
        private DataRecievedWithIDEventArgs parseReply(string line)
        {
            int at = line.IndexOf('@');
            if (!line.StartsWith("~") || at < 1 || !int.TryParse(line.Substring(1, at - 1), out _))
                return null;
            string body = line.Substring(at + 1);
            int space = body.IndexOf(' ');
            string name = space < 0 ? body : body.Substring(0, space);
            string parameters = space < 0 ? "" : body.Substring(space + 1).Trim();
            return new DataRecievedWithIDEventArgs
            {
                type = name.Replace('-', '_'),
                data = parameters.Length == 0 ? new string[0] : parameters.Split(','),
                id = IDforRecieveDataHandler
            };
        }
    }
}
