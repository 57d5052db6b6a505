/*
 * Tracks which replies are still awaited from one device and raises allResponsesRecieved once,
 * when the last of them arrives. A caller sets the device and reason with StartWait, marks each
 * expected reply with SetResponseWait, and feeds incoming replies to SetResponseRecieved.
 * ClearAllWaited abandons a wait without raising the event. One lock guards the flags and the
 * target IP.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanConfiguratorControlApplication.Controller
{
    public class LanConfiguratorCommNewResponseValidator
    {
        public enum ReasonWait { DEVICE_CONF_UPDATE, REQUEST_DEVICE_INFO, UNDEFINED };
        public enum LanConfiguratorNewResponses
        {
            Name,
            Gateway,
            Subnet,
            DHCP,
            UART1,
            Port1,
            IP,
            Model,
            MAC,
            VERSION
        };
        public delegate void allResponsesRevievedHandler(string ipAddr, ReasonWait reasonWait);
        public event allResponsesRevievedHandler allResponsesRecieved;

        /// <summary>
        /// True means the reply is still awaited; the constructor gives every enum member an entry,
        /// so the indexer never misses.
        /// </summary>
        private Dictionary<LanConfiguratorNewResponses, bool> responses = new Dictionary<LanConfiguratorNewResponses, bool>();
        public string IP_Address { get; set; }

        private object lockObject = new object();
        private ReasonWait reasonWait = ReasonWait.UNDEFINED;

        public LanConfiguratorCommNewResponseValidator() {
            foreach (var item in Enum.GetValues(typeof(LanConfiguratorNewResponses)))
            {
                responses.Add((LanConfiguratorNewResponses) item, false);
            }
        }
        /// <summary>
        /// Only sets the target IP and reason; flags left from an earlier wait remain unless
        /// ClearAllWaited is called first.
        /// </summary>
        public void StartWait(string ipAddr, ReasonWait reasonWait)
        {
            lock (lockObject)
            {
                IP_Address = ipAddr;
                this.reasonWait = reasonWait;
            }
        }
        public void SetResponseWait(LanConfiguratorNewResponses response)
        {
            lock (lockObject)
            {
                responses[response] = true;
            }
        }
        /// <summary>
        /// Replies from any IP other than IP_Address are ignored. Example: with Name and IP
        /// awaited, a Name reply clears its flag but IP is still true, so nothing fires; the IP
        /// reply then clears the last flag and the event is raised with the stored reason.
        /// </summary>
        public void SetResponseRecieved(LanConfiguratorNewResponses response, string ipAddr)
        {
            lock (lockObject)
            {
                if (IP_Address == ipAddr)
                {
                    bool wasAwaited = responses[response];
                    responses[response] = false;

                    if (allResponsesRecieved != null)
                    {
                        // The event fires once, when the last awaited reply arrives; a reply that
                        // was not awaited raises nothing. It is raised while the lock is held.
                        if (wasAwaited && AreAllRecieved())
                            allResponsesRecieved(IP_Address, reasonWait);
                    }
                }
            }
        }
        /// <summary>
        /// True when no flag is set, including right after construction or ClearAllWaited. Calling
        /// it from SetResponseRecieved while the lock is held works because lock is reentrant.
        /// </summary>
        public bool AreAllRecieved()
        {
            lock (lockObject)
            {
                foreach (KeyValuePair<LanConfiguratorNewResponses, bool> item in responses)
                {
                    if (item.Value == true)
                        return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Resets every flag without raising allResponsesRecieved; ToList copies the keys so the
        /// dictionary can be written while looping.
        /// </summary>
        public void ClearAllWaited()
        {
            lock (lockObject)
            {
                foreach (var item in responses.Keys.ToList())
                {
                    responses[item] = false;
                }
            }
        }
    }
}
