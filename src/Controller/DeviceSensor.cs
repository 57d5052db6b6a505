/*
 * Detects devices that stop answering. AddIP makes each connection's validator send a command
 * every requestInterval ms and subscribes to the protocol's received-data event; each reply stamps
 * the device's last-seen time. A timer firing every half interval compares each stamp with
 * maxSilent, marks late devices as bad and raises deviceNotResponding once. The next reply from a
 * bad device raises deviceRespondingAgain. The three dictionaries are read and changed only under
 * dictionayLock, because the System.Timers.Timer callback runs on a thread-pool thread.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using KComm.Connections;
using KComm.Protocols;

namespace LanConfiguratorControlApplication.Controller
{
    public class DeviceSensor
    {
        public delegate void deviceNotRespondingHandler(string ipAddr, Connection connection);
        public delegate void deviceRespondingAgainHandler(string ipAddr, Connection connection);

        public event deviceNotRespondingHandler deviceNotResponding;
        public event deviceRespondingAgainHandler deviceRespondingAgain;

        private Dictionary<string, Connection> dictIPtoConnection = new Dictionary<string, Connection>();
        /// <summary>
        /// Last time data arrived from each IP; an IP missing from this dictionary is no longer
        /// checked by the timer.
        /// </summary>
        private Dictionary<string, DateTime> dictIPtoDateTime = new Dictionary<string, DateTime>();
        /// <summary>
        /// True once the IP has been reported as not responding, so the report is raised only once
        /// per silence.
        /// </summary>
        private Dictionary<string, bool> dictIPtoFoundBad = new Dictionary<string, bool>();
        private readonly object dictionayLock = new object();

        private System.Timers.Timer timerResponseChecker;
        private int requestInterval;
        private int maxSilent;

        /// <summary>
        /// When set, a device found silent also has its validator disabled and drops out of the
        /// timer checks.
        /// </summary>
        private bool stopCheckIfNoResponse = false;
        public bool StopCheckIfNoResponse
        {
            get { return stopCheckIfNoResponse; }
            set { stopCheckIfNoResponse = value; }
        }
        public DeviceSensor(int requestInterval_ms, int maxSilent_ms)
        {
            requestInterval = requestInterval_ms;
            maxSilent = maxSilent_ms;

            timerResponseChecker = new System.Timers.Timer();
            timerResponseChecker.Elapsed += new System.Timers.ElapsedEventHandler(timerResponseChecker_Elapsed);
            // Integer division: 60000 ms gives a check every 30000 ms, so a device is seen as
            // silent at most half an interval after it passes maxSilent. requestInterval_ms must
            // be at least 2, because System.Timers.Timer rejects an interval of 0.
            timerResponseChecker.Interval = requestInterval / 2;
        }
        /// <summary>
        /// deviceNotResponding handlers are called here while the lock is held, so they must not
        /// wait on another thread that needs the same lock.
        /// </summary>
        private void timerResponseChecker_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {

            lock (dictionayLock)
            {
                List<string> removeIPList = new List<string>();
                foreach (KeyValuePair<string, DateTime> item in dictIPtoDateTime)
                {
                    if (dictIPtoFoundBad[item.Key])
                        continue;

                    // Example: with maxSilent 300000, a last reply 300001 ms ago marks the IP bad;
                    // exactly 300000 ms does not, because the test is strictly greater.
                    int diffSilent_ms = (int)(System.DateTime.Now - item.Value).TotalMilliseconds;

                    if (diffSilent_ms > maxSilent)
                    {
                        dictIPtoFoundBad[item.Key] = true;
                        Console.WriteLine("***** DeviceSensor : timerResponseChecker_Elapsed : IP: " + item.Key + " was timed out. *****");

                        // The IP stays in dictIPtoConnection with its handler attached. A later
                        // reply therefore restores its time entry, raises deviceRespondingAgain
                        // and brings it back under the timer checks, though its validator stays
                        // off.
                        if (stopCheckIfNoResponse)
                        {
                            dictIPtoConnection[item.Key].ConnectionValidator.setEnable(false);
                            removeIPList.Add(item.Key);
                        }

                        if (deviceNotResponding != null)
                            deviceNotResponding(item.Key, dictIPtoConnection[item.Key]);
                    }
                }
                // Removal waits until here because changing dictIPtoDateTime inside its own
                // foreach throws InvalidOperationException.
                foreach (string ipAddr in removeIPList)
                {
                    dictIPtoDateTime.Remove(ipAddr);
                }
            }
        }

        public void StartSensing(Dictionary<string, Connection> devicesDict, string commandToSend)
        {
            lock (dictionayLock)
            {
                // Devices sensed so far are removed one by one, so their handlers are unsubscribed
                // and their polling stops before the new set is added.
                foreach (string ipAddr in new List<string>(dictIPtoConnection.Keys))
                    RemoveIP(ipAddr);
                dictIPtoConnection.Clear();
                dictIPtoDateTime.Clear();
                dictIPtoFoundBad.Clear();

                Console.WriteLine("***** DeviceSensor : StartSensing : Begin sensing procedure. *****");
                foreach (KeyValuePair<string, Connection> item in devicesDict)
                    AddIP(item.Key, item.Value, commandToSend);
            }
            // The timer is started only after the lock is released.
            timerResponseChecker.Start();
        }
        /// <summary>
        /// Marks the sending device as alive. The event-args type is chosen by the sender's
        /// protocol class, and the id it carries is used as the IP key.
        /// </summary>
        private void DeviceSensor_dataReceivedWithID(object sender, EventArgs e)
        {
            string id = null;
            lock (dictionayLock)
            {
                if (sender is Protocol3000)
                    id = ((Protocol3000.DataRecievedWithIDEventArgs)e).id;
                else if (sender is ProtocolRawData)
                    id = ((ProtocolRawData.DataRecievedWithIDEventArgs)e).id;

                // Data for an ID that is no longer sensed, for example data that was already
                // arriving when RemoveIP ran, is ignored.
                if (!dictIPtoConnection.ContainsKey(id))
                    return;

                dictIPtoDateTime[id] = System.DateTime.Now;

                // deviceRespondingAgain is raised only on the change from bad to good, not for
                // every reply.
                if (dictIPtoFoundBad[id] && deviceRespondingAgain != null)
                    deviceRespondingAgain(id, dictIPtoConnection[id]);

                dictIPtoFoundBad[id] = false;
                Console.WriteLine("***** DeviceSensor : DeviceSensor_dataReceivedWithID : " + id + " *****");
            }
        }
        /// <summary>
        /// Stops the timer before taking the lock, so no further check runs against the emptied
        /// state, and does not restart it. The IPs are collected first because RemoveIP deletes
        /// from the dictionary being enumerated.
        /// </summary>
        public void StopSensing()
        {
            timerResponseChecker.Stop();
            lock (dictionayLock)
            {
                List<string> removeIPList = new List<string>();
                foreach (KeyValuePair<string, Connection> item in dictIPtoConnection)
                {
                    item.Value.ConnectionValidator.setEnable(false);
                    removeIPList.Add(item.Key);
                }
                foreach (string ipAddr in removeIPList)
                {
                    RemoveIP(ipAddr);
                }
            }
        }
        /// <summary>
        /// Pauses checks while one IP is removed, then starts the timer again whether or not it was
        /// running before.
        /// </summary>
        public void StopSensingIP(string ipAddr)
        {
            timerResponseChecker.Stop();
            lock (dictionayLock)
            {
                RemoveIP(ipAddr);
            }
            timerResponseChecker.Start();
        }
        /// <summary>
        /// Does nothing for an unknown IP. Taking the lock again is allowed because Monitor locks
        /// are reentrant, which lets StartSensing and StopSensing call this while they hold it.
        /// Disabling the validator and unsubscribing stop both the polling and the reply tracking
        /// for the IP.
        /// </summary>
        public void RemoveIP(string ipAddr)
        {
            lock (dictionayLock)
            {
                if (dictIPtoConnection.ContainsKey(ipAddr))
                {
                    dictIPtoConnection[ipAddr].ConnectionValidator.setEnable(false);
                    Protocol protocol = dictIPtoConnection[ipAddr].protocol;
                    if (protocol is Protocol3000)
                    {
                        ((Protocol3000)protocol).dataReceivedWithID -= DeviceSensor_dataReceivedWithID;
                        Console.WriteLine("DeviceSensor: StopSensing : ((Protocol3000)item.Value.protocol).dataReceivedWithID -= DeviceSensor_dataReceivedWithID;");
                    }
                    else if (protocol is ProtocolRawData)
                    {
                        ((ProtocolRawData)protocol).dataReceivedWithID -= DeviceSensor_dataReceivedWithID;
                        Console.WriteLine("DeviceSensor: StopSensing : ((ProtocolRawData)item.Value.protocol).dataReceivedWithID -= DeviceSensor_dataReceivedWithID;");
                    }
                    dictIPtoConnection.Remove(ipAddr);
                    dictIPtoDateTime.Remove(ipAddr);
                    dictIPtoFoundBad.Remove(ipAddr);
                }
            }
        }
        /// <summary>
        /// Starts sensing one device. Its time is set to now so it is not judged silent at once,
        /// and the validator is fully configured before it is enabled. The handler is chosen by
        /// protocol class; a protocol of any other class gets no handler, so its device can only
        /// time out.
        /// </summary>
        public void AddIP(string ipAddr, Connection conn, string commandToSend)
        {
            lock (dictionayLock)
            {
                dictIPtoConnection[ipAddr] = conn;
                dictIPtoDateTime[ipAddr] = System.DateTime.Now;
                dictIPtoFoundBad[ipAddr] = false;

                conn.ConnectionValidator.SendAsString = true;
                conn.ConnectionValidator.setSendInterval(requestInterval);
                conn.ConnectionValidator.setValidationCommand(commandToSend);
                conn.ConnectionValidator.setEnable(true);



                if (conn.protocol is Protocol3000)
                    ((Protocol3000)conn.protocol).dataReceivedWithID += new EventHandler<Protocol3000.DataRecievedWithIDEventArgs>(DeviceSensor_dataReceivedWithID);
                else if (conn.protocol is ProtocolRawData)
                    ((ProtocolRawData)conn.protocol).dataReceivedWithID += new EventHandler<ProtocolRawData.DataRecievedWithIDEventArgs>(DeviceSensor_dataReceivedWithID);
            }
        }
    } // end of class DeviceSensor
}
