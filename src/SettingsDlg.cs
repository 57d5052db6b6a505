/*
 * Fills the list with "Auto" followed by each IPv4 unicast address of each network interface on
 * this machine, then preselects the stored setting. OK writes the selected text to the
 * networkCardAddress setting and saves it; Cancel, wired as the form's CancelButton, closes
 * without touching the setting.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Forms;

namespace LanConfiguratorControlApplication
{
    /// <summary>
    /// Chooses the network interface the search binds its sockets to: "Auto" or one of this
    /// machine's IPv4 addresses, written as IPAddress.ToString() prints it.
    /// </summary>
    public partial class SettingsDlg : Form
    {
        private const string AUTO = "Auto";

        public SettingsDlg()
        {
            InitializeComponent();

            // "Auto" is added first so that index 0 is always the fallback selection.
            lstNetworkCards.Items.Add(AUTO);
            foreach (NetworkInterface netIf in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation uai in netIf.GetIPProperties().UnicastAddresses)
                {
                    if (uai.Address.AddressFamily == AddressFamily.InterNetwork)
                        lstNetworkCards.Items.Add(uai.Address.ToString());
                }
            }

            // IndexOf compares the stored string against the listed address strings, so an address
            // this machine no longer has gives -1 and Auto is selected.
            int stored = lstNetworkCards.Items.IndexOf(Properties.Settings.Default.networkCardAddress);
            lstNetworkCards.SelectedIndex = stored >= 0 ? stored : 0;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.networkCardAddress = (string)lstNetworkCards.SelectedItem;
            Properties.Settings.Default.Save();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
