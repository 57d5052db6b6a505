/*
 * Drives FrmMain by calling its private event handlers through reflection and reading its private
 * controls. withForm builds the form on its own thread. A 100 ms WinForms timer records the title
 * of every open ConfirmDialog and closes it, so no modal dialog blocks the test steps. call
 * invokes a handler and then pumps messages, so work the handler queued has run before the next
 * assert. found builds the IP-keyed dictionary that a search would report, and the tests feed it
 * to the search-ended handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using KMain;
using KMain.KControls;
using LanConfiguratorControlApplication.Controller;
using Xunit;

namespace LanConfiguratorControlApplication.Tests
{
    /// <summary>
    /// FrmMain on an STA thread of its own. Its handlers are called as its controls and the
    /// controller call them; the dialogs it opens are closed, and their titles kept.
    /// </summary>
    [Collection("stand-in")]
    public class FormTests
    {
        /// <summary>
        /// Runs steps on a new STA thread and waits for that thread to end. Anything thrown there
        /// is rethrown on the calling thread, so xUnit reports the original failure.
        /// </summary>
        private static void withForm(Action<FrmMain, List<string>> steps)
        {
            Exception failure = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    // Set through the indexer before FrmMain is constructed.
                    Properties.Settings.Default["broadcastAddress"] = "127.0.0.1";
                    using (FrmMain form = new FrmMain())
                    using (System.Windows.Forms.Timer dialogCloser = new System.Windows.Forms.Timer { Interval = 100 })
                    {
                        List<string> dialogs = new List<string>();
                        // Timer ticks arrive through the thread's message loop, including the loop
                        // a modal dialog runs, so a dialog opened inside a handler is still
                        // closed. ToList copies the open forms first, because Close changes
                        // Application.OpenForms during the loop.
                        dialogCloser.Tick += (sender, e) =>
                        {
                            foreach (ConfirmDialog dialog in Application.OpenForms.OfType<ConfirmDialog>().ToList())
                            {
                                dialogs.Add(dialog.Text);
                                dialog.Close();
                            }
                        };
                        dialogCloser.Start();
                        form.Show();
                        steps(form, dialogs);
                        form.Close();
                    }
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
            });
            // The apartment state has to be set before Start, or the call fails.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
        }

        private static void call(FrmMain form, string handler, params object[] args)
        {
            try
            {
                // Invoke wraps anything the handler throws in TargetInvocationException, so the
                // inner exception is unwrapped and rethrown as it is. A misspelled handler name
                // makes GetMethod return null, and the call then fails with
                // NullReferenceException.
                typeof(FrmMain).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
            // What the handler queued with BeginInvoke runs now.
            for (int i = 0; i < 10; i++)
            {
                // Ten rounds of DoEvents with 20 ms sleeps give about 200 ms for queued calls and
                // timer ticks to run.
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private static T control<T>(FrmMain form, string name)
        {
            // Reads a private field by name; T has to match the field's type, or the cast throws.
            return (T)typeof(FrmMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private static bool uploadEnabled(FrmMain form)
        {
            // Upload counts as enabled if either the button or the menu item is, so a False assert
            // needs both of them off.
            return control<KButton>(form, "btnUploadToDevice").ButtonEnabled || control<ToolStripMenuItem>(form, "menuItemUploadConfiguration").Enabled;
        }

        /// <summary>
        /// Called with no addresses it returns an empty dictionary, which stands for a search that
        /// found nothing.
        /// </summary>
        private static Dictionary<string, DeviceInfo> found(params string[] ipAddrs)
        {
            Dictionary<string, DeviceInfo> devices = new Dictionary<string, DeviceInfo>();
            foreach (string ipAddr in ipAddrs)
            {
                // Every entry has the same MAC; only the name and IP depend on the address. Port1
                // is set after the initializer.
                DeviceInfo device = new DeviceInfo { Name = "Line " + ipAddr, MAC = "00:20:4A:00:00:05", FirmwareVer = "1.14", IP = IPAddress.Parse(ipAddr),
                                                     Subnet = IPAddress.Parse("255.255.255.0"), Gateway = IPAddress.Parse("127.0.0.1"), DeviceType = DeviceType.FC10ETH_NEW, DeviceStatus = Status.OK };
                device.Port1.PortNumber = 5001;
                devices.Add(ipAddr, device);
            }
            return devices;
        }

        [Fact]
        public void RemovingTheLastDevice_OrFindingNone_LeavesUploadOff()
        {
            withForm((form, dialogs) =>
            {
                call(form, "_FC10EthController_devicesSearchEnded", found("127.0.0.5"));
                Assert.True(uploadEnabled(form));
                // The only device is marked NO_FREE_UDP_SOCKETS and then removed; upload must then
                // be off.
                call(form, "_FC10EthController_deviceStatusChanged", "127.0.0.5", Status.NO_FREE_UDP_SOCKETS);
                call(form, "btnRemove_Click", null, EventArgs.Empty);
                Assert.False(uploadEnabled(form));

                // A new search with no results must also leave upload off.
                call(form, "_FC10EthController_devicesSearchEnded", found());
                Assert.False(uploadEnabled(form));
            });
        }

        [Fact]
        public void AnUnreadableAddress_IsReported_WhenSelectingAnotherDeviceOrUploading()
        {
            withForm((form, dialogs) =>
            {
                call(form, "_FC10EthController_devicesSearchEnded", found("127.0.0.3", "127.0.0.5"));
                // 300 does not fit in an IPv4 octet, so the text cannot be read as an address.
                control<KEditIp>(form, "txtIP").EditText = "300.0.0.3";

                call(form, "lblListDevices_selectedClick", null, 1);

                Assert.Equal(new[] { "Invalid Value" }, dialogs);
                Assert.Equal("127.000.000.005", control<KEditIp>(form, "txtIP").EditText);

                // Nor is it uploaded: no question is asked.
                control<KEditIp>(form, "txtIP").EditText = "127.0.5";
                // A three-part address brings a second "Invalid Value" dialog and no other dialog,
                // so the list grows by exactly one title.
                call(form, "uploadToDeviceMenuItem_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "Invalid Value", "Invalid Value" }, dialogs);
            });
        }
    }
}
