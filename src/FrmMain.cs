/*
 * Runs one window that searches the network for devices, lists them, shows the chosen device's
 * settings in editors and uploads the edited settings. A controller object does the network work,
 * and its three events arrive off the UI thread, so each handler passes the work to the UI thread
 * with BeginInvoke. Shared state is held in three dictionaries: the found devices keyed by IP
 * text, and two inverse maps between IP and list row, which fillListWithDevices rebuilds from the
 * dictionary's enumeration order. The selected row is kept in previuslySelectedItem, and
 * switchAppMode sets which panels show and whether search and upload can be started at each stage.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net;
using LanConfiguratorControlApplication.Controller;
using KMain;
using KMain.KControls;
using System.Threading.Tasks;
using KAppearance;
using System.Linq;
using System.Reflection;
using System.Drawing;


namespace LanConfiguratorControlApplication
{
    public partial class FrmMain : KMain.KForm
    {
        /// <summary>
        /// Built in the constructor from the saved broadcast address; it runs searches, uploads and
        /// connection closing, and raises the events handled below.
        /// </summary>
        LanConfiguratorController _LanConfiguratorController;

        // Do not change to readonly to enable GUI editing !!!
        private const bool GUI_EDITING = false;
        /// <summary>
        /// Number of spaces put between a device's IP and its version tag in a list row's info
        /// text.
        /// </summary>
        private const int VERSION_TEXT_SHIFT = 39;
        /// <summary>
        /// Left padding for each of the two lines of the search button's waiting text.
        /// </summary>
        private const int SEARCHING_TEXT_SHIFT = 27;
        /// <summary>
        /// Screen states passed to switchAppMode; each fixes which panels are visible and whether
        /// search and upload can be started.
        /// </summary>
        private enum APP_MODES
        {
            STARTUP,
            SEARCH_DEVICES,
            NORMAL,
            NORMAL_MESSAGE,
            NOTHING_FOUND
        }
       
        /// <summary>
        /// Every branch sets the same group of controls, so the result does not depend on the mode
        /// that came before. The search button and menu item are disabled only in SEARCH_DEVICES,
        /// and upload is enabled only in NORMAL and NORMAL_MESSAGE.
        /// </summary>
        private void switchAppMode(APP_MODES mode)
        {
            if (mode == APP_MODES.STARTUP)
            {
                // Leading spaces shift the button text to the right within the button.
                btnSearchForDevices.ButtonText = "".PadRight(25) + "Search for devices";

                panelSearchDevices.Visible = true;
                panelNothingFound.Visible = false;
                panelDevicesList.Visible = true;
                panelNormalScreen.Visible = false;
                panelMessage.Visible = false;
                panelMainScreen.Visible = false;

                btnSearchForDevices.ButtonEnabled = true;
                this.menuItemSearchDevices.Enabled = true;
                this.menuItemUploadConfiguration.Enabled = false;
                lstDevices.Visible = false;
            }
            else if (mode == APP_MODES.SEARCH_DEVICES)
            {
                btnSearchForDevices.ButtonText =
                    "".PadRight(SEARCHING_TEXT_SHIFT) + "Searching for devices." + "\n" +
                    "".PadRight(SEARCHING_TEXT_SHIFT) + "Please wait...";

                panelSearchDevices.Visible = true;
                panelNothingFound.Visible = false;
                panelDevicesList.Visible = true;
                panelNormalScreen.Visible = false;
                panelMessage.Visible = false;
                panelMainScreen.Visible = false;

                // Disabled while a search runs; the devicesSearchEnded handler switches to NORMAL,
                // which turns them back on.
                btnSearchForDevices.ButtonEnabled = false;
                this.menuItemSearchDevices.Enabled = false;
                this.menuItemUploadConfiguration.Enabled = false;
                lstDevices.Visible = false;
            }
            else if (mode == APP_MODES.NORMAL)
            {
                btnSearchForDevices.ButtonText = "".PadRight(25) + "Search for devices";


                panelSearchDevices.Visible = false;
                panelNothingFound.Visible = false;
                panelDevicesList.Visible = true;
                panelNormalScreen.Visible = true;
                panelMessage.Visible = false;
                panelMainScreen.Visible = true;

                btnSearchForDevices.ButtonEnabled = true;
                this.menuItemSearchDevices.Enabled = true;
                this.menuItemUploadConfiguration.Enabled = true;
                lstDevices.Visible = true;
            }
            else if (mode == APP_MODES.NOTHING_FOUND)
            {
                btnSearchForDevices.ButtonText = "".PadRight(25) + "Search for devices";

                panelSearchDevices.Visible = false;
                panelNothingFound.Visible = true;
                // The device list panel is swapped for the nothing-found panel, whose link label
                // opens the settings dialog.
                panelDevicesList.Visible = false;
                panelNormalScreen.Visible = true;
                panelMessage.Visible = false;
                panelMainScreen.Visible = true;

                btnSearchForDevices.ButtonEnabled = true;
                this.menuItemSearchDevices.Enabled = true;
                // Nothing was found, so there is nothing to upload.
                this.menuItemUploadConfiguration.Enabled = false;
                lstDevices.Visible = true;
            }
            else if (mode == APP_MODES.NORMAL_MESSAGE)
            {
                btnSearchForDevices.ButtonText = "".PadRight(25) + "Search for devices";

                panelSearchDevices.Visible = false;
                panelNothingFound.Visible = false;
                panelDevicesList.Visible = true;
                panelNormalScreen.Visible = true;
                // The status panel is shown in place of the settings editors; both sit at about
                // the same spot inside panelNormalScreen.
                panelMessage.Visible = true;
                panelMainScreen.Visible = false;

                btnSearchForDevices.ButtonEnabled = true;
                this.menuItemSearchDevices.Enabled = true;
                this.menuItemUploadConfiguration.Enabled = true;
                lstDevices.Visible = true;
            }

            // Repaints at once, so the new layout shows before the caller goes on to its next
            // step.
            this.Refresh();
        }
        
        /// <summary>
        /// Devices keyed by IP text; a finished search replaces this whole dictionary with the one
        /// the controller passes.
        /// </summary>
        private Dictionary<string, DeviceInfo> foundDevices = new Dictionary<string, DeviceInfo>();
        /// <summary>
        /// ipToListIndex and listIndexToIP are kept as inverses: row i maps to the i-th key of
        /// foundDevices as enumerated by fillListWithDevices.
        /// </summary>
        private Dictionary<string, int> ipToListIndex = new Dictionary<string, int>();
        private Dictionary<int, string> listIndexToIP = new Dictionary<int, string>();
        /// <summary>
        /// Row index of the selected device, read by upload, removal, the port check and status
        /// updates; each search resets it to 0.
        /// </summary>
        private int previuslySelectedItem = 0;

        /// <summary>
        /// Style and the program name, version and release date are set in KStyle before the
        /// controls are built, then the splash dialog is shown, and only after that the controller
        /// is created and its events wired.
        /// </summary>
        public FrmMain()
        {
            UpdateStyles();

            KMain.KStyle.SetStyle(KMain.KStyle.K_STYLES.STYLE3, KMain.KStyle.K_CATEGORY.UC);
            KStyle.K_PORGRAM_NAME = "TELVILOR LAN CONFIGURATOR";
            KStyle.K_PORGRAM_VERSION = Application.ProductVersion;

            Version applicationVersion = Assembly.GetExecutingAssembly().GetName().Version;
            DateTime buildDateTime = new System.DateTime(2000, 1, 1).AddDays(applicationVersion.Build).AddSeconds(applicationVersion.Revision * 2);
            KStyle.K_PORGRAM_RELEASE_DATE = buildDateTime.ToString("dd/MM/yyyy");

            InitializeComponent();

            SplashScreen s = new SplashScreen();
            s.CloseOnFinish = true;
            s.FadeOnOpen = true;
            s.ShowKDialog();


            // Read the application setting and initialize the "controller"
            string broadcastAddress = Properties.Settings.Default.broadcastAddress;
            _LanConfiguratorController = new LanConfiguratorController(broadcastAddress);
            // These handlers are called by the controller off the UI thread.
            _LanConfiguratorController.devicesSearchEnded += _FC10EthController_devicesSearchEnded;
            _LanConfiguratorController.deviceUpdateEnded += _FC10EthController_deviceUpdateEnded;
            _LanConfiguratorController.deviceStatusChanged += _FC10EthController_deviceStatusChanged;


            panelNothingFound.VerticalScroll.Visible = true;
            panelNothingFound.VerticalScroll.Enabled = false;
            // The check is skipped when focus went to the upload button, because the upload
            // handler runs the same check, so the error would otherwise show twice.
            txtMacAdress.Leave += (o, e) =>
                {
                    if (!this.btnUploadToDevice.Focused)
                    {
                        CheckMacValidity();
                    }

                };

            // Pressing Enter in the MAC editor runs the same check.
            txtMacAdress.KeyPress += (o, e) =>
                {
                    if (e.KeyChar == '\r')
                    {
                        CheckMacValidity();
                    }
                };


        }

        /// <summary>
        /// Only NO_FREE_UDP_SOCKETS, NOT_RESPONDING and OK are passed to the UI thread; any other
        /// status is ignored.
        /// </summary>
        private void _FC10EthController_deviceStatusChanged(string ipAddr, Status status)
        {
            if (status == Status.NO_FREE_UDP_SOCKETS)
                this.BeginInvoke(new Action(() => changeDeviceConnectionStatus(ipAddr, status)));
            else if (status == Status.NOT_RESPONDING)
                this.BeginInvoke(new Action(() => changeDeviceConnectionStatus(ipAddr, status)));
            else if (status == Status.OK)
                this.BeginInvoke(new Action(() => changeDeviceConnectionStatus(ipAddr, status)));
        }


        /// <summary>
        /// The status is set on a copy of the entry and written back through the indexer, which is
        /// what keeps the change if DeviceInfo is a value type. An IP that is not in the list is
        /// ignored. The row border turns red for any status but OK, and the status panel is redrawn
        /// only when the changed device is the selected row.
        /// </summary>
        private void changeDeviceConnectionStatus(string ipAddr, Status status)
        {
            Color? color = status == Status.OK ? null : (Color?)Color.Red;

            if (this.foundDevices != null)
            {
                DeviceInfo device;
                if (this.foundDevices.TryGetValue(ipAddr, out device))
                {
                    device.DeviceStatus = status;
                    foundDevices[ipAddr] = device;
                    int currentListItem;
                    if (this.ipToListIndex.TryGetValue(ipAddr, out currentListItem))
                    {
                        lstDevices.setInputBorderColor(currentListItem, color);
                        if (currentListItem == this.previuslySelectedItem)
                        {
                            this.displayStatusMessage(currentListItem);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Closes the connection of the selected row's device, drops it from all three maps and
        /// rebuilds the list, which renumbers the rows. Example: with rows 0, 1 and 2, removing row
        /// 1 makes the former row 2 the new row 1. The first row is then selected and shown.
        /// </summary>
        private void removeIPfromList()
        {
            if (this.foundDevices != null)
            {
                string ip;
                if (this.listIndexToIP.TryGetValue(this.previuslySelectedItem, out ip))
                {
                    this._LanConfiguratorController.CloseConnectionByIP(ip);

                    this.foundDevices.Remove(ip);
                    this.ipToListIndex.Remove(ip);
                    this.listIndexToIP.Remove(this.previuslySelectedItem);

                    fillListWithDevices();
                    if (this.foundDevices.Count > 0)
                    {
                        this.previuslySelectedItem = 0;
                        this.lstDevices.selectInput(this.previuslySelectedItem);
                        this.lstDevices.Refresh();
                        DeviceInfo device = this.foundDevices[this.listIndexToIP[this.previuslySelectedItem]];
                        fillDeviceInfo(device);
                        this.displayStatusMessage(device);
                    }
                    else
                    {
                        fillListWithDevices();
                        this.message(false, null, null);
                        // message turns the upload controls back on; with no device left they
                        // stay off.
                        this.setCriticalOperationEnabled(false);
                    }
                    
                }
            }
            // With no device left, the editors are reset to blank text and zero addresses.
            if (this.foundDevices.Count == 0)
            {
                this.clearFields();
            }

        }

        /// <summary>
        /// Rebuilds the rows like fillListWithDevices but leaves both index maps and the selection
        /// as they are; updateDeviceDetails patches the maps before calling it.
        /// </summary>
        private void redrawDevicesList()
        {
            lstDevices.Count = foundDevices.Count;
            lstDevices.HeightSpace = 5;
            lstDevices.ControlHeight = 45;
            lstDevices.createInputs();

            int i = 0;
            foreach (KeyValuePair<string, DeviceInfo> device in this.foundDevices)
            {
                lstDevices.setIndex(i, (i + 1).ToString());
                lstDevices.setIcon(i, null);
                lstDevices.setLabelBold(i, true);
                lstDevices.setLabel(i, device.Value.Name);
                lstDevices.setInfo(i, device.Key + "".PadRight(VERSION_TEXT_SHIFT) + (device.Value.DeviceType == DeviceType.FC10ETH_OLD ? "v1" : "v2"));

                // Red border for any status other than OK; null leaves the default border.
                Color? deviceStatusColor = device.Value.DeviceStatus == Status.OK ? null : (Color?)Color.Red;
                lstDevices.setInputBorderColor(i, deviceStatusColor);


                ++i;
            }


            if (this.foundDevices.Count > 0)
            {
                this.lstDevices.selectInput(this.previuslySelectedItem);
                this.lstDevices.Refresh();
                DeviceInfo device = this.foundDevices[this.listIndexToIP[this.previuslySelectedItem]];
                fillDeviceInfo(device);
                this.displayStatusMessage(device);
            }

        }
       
        /// <summary>
        /// Runs on a worker thread. Upload controls are re-enabled for every result. On ERROR the
        /// stored details are left as they were; when only the MAC or only the settings were
        /// uploaded, only that part is stored.
        /// </summary>
        private void _FC10EthController_deviceUpdateEnded(DeviceInfo devInfoOld, DeviceInfo devInfoNew, LanConfiguratorCommBase.DEVICE_UPDATE_STATUS status)
        {
            // Each BeginInvoke is queued on the UI thread in call order, so controls are
            // re-enabled first, then the message box, then the stored details update.
            this.BeginInvoke(new Action(() => setCriticalOperationEnabled(true)));
            if (status == LanConfiguratorCommBase.DEVICE_UPDATE_STATUS.OK)
            {
                this.BeginInvoke(new Action(() => Utils.ShowMessageBox(this, "Upload", "Setting were uploaded to the device.")));
                this.BeginInvoke(new Action(() => updateDeviceDetails(devInfoOld, devInfoNew)));
            }
            else if (status == LanConfiguratorCommBase.DEVICE_UPDATE_STATUS.OK_IP_CHANGED)
            {
                this.BeginInvoke(new Action(() => Utils.ShowMessageBox(this, "Upload", "Setting were uploaded to the device.")));
                this.BeginInvoke(new Action(() => updateDeviceDetails(devInfoOld, devInfoNew)));
            }
            else if (status == LanConfiguratorCommBase.DEVICE_UPDATE_STATUS.OK_MAC_CHANGED)
            {
                this.BeginInvoke(new Action(() => Utils.ShowMessageBox(this, "Upload", "New MAC was uploaded to the device.")));
                this.BeginInvoke(new Action(() => updateDeviceDetails(devInfoOld, devInfoNew)));
            }
            else if (status == LanConfiguratorCommBase.DEVICE_UPDATE_STATUS.OK_MAC_AND_INFO_CHANGED)
            {
                this.BeginInvoke(new Action(() => Utils.ShowMessageBox(this, "Upload", "New MAC and Setting were uploaded to the device.")));
                this.BeginInvoke(new Action(() => updateDeviceDetails(devInfoOld, devInfoNew)));
            }
            else if (status == LanConfiguratorCommBase.DEVICE_UPDATE_STATUS.MAC_OK_INFO_ERROR)
            {
                this.BeginInvoke(new Action(() => Utils.ShowMessageBox(this, "Upload", "New MAC was uploaded to the device." + Environment.NewLine + "Failed upload Setting")));
                DeviceInfo macUploaded = devInfoOld;
                macUploaded.MAC = devInfoNew.MAC;
                this.BeginInvoke(new Action(() => updateDeviceDetails(devInfoOld, macUploaded)));
            }
            else if (status == LanConfiguratorCommBase.DEVICE_UPDATE_STATUS.MAC_ERROR_INFO_OK)
            {
                this.BeginInvoke(new Action(() => Utils.ShowMessageBox(this, "Upload", "Setting were uploaded to the device." + Environment.NewLine + "Failed upload MAC")));
                DeviceInfo settingsUploaded = devInfoNew;
                settingsUploaded.MAC = devInfoOld.MAC;
                this.BeginInvoke(new Action(() => updateDeviceDetails(devInfoOld, settingsUploaded)));
            }
            else if (status == LanConfiguratorCommBase.DEVICE_UPDATE_STATUS.ERROR)
            {
                this.BeginInvoke(new Action(() => Utils.ShowMessageBox(this, "Upload", "Error uploading the configuration.", ConfirmDialog.DIALOG_ICON.ERROR)));
            }            
        }

        private void updateDeviceDetails(DeviceInfo devInfoOld, DeviceInfo devInfoNew)
        {
            String oldIp = devInfoOld.IP.ToString();
            String newIp = devInfoNew.IP.ToString();
            if (oldIp != null && oldIp != newIp)
            {
                int index;
                bool contains = this.ipToListIndex.TryGetValue(oldIp, out index);
                if (contains)
                {
                    this.foundDevices.Remove(oldIp);
                    this.foundDevices[newIp] = devInfoNew;
                    this.ipToListIndex.Remove(oldIp);
                    this.ipToListIndex[newIp] = index;
                    this.listIndexToIP[index] = newIp;

                    redrawDevicesList();
                }
                
            }
            else if (newIp != null)
            {
                this.foundDevices[newIp] = devInfoNew;
            }
        }
        
        
        /// <summary>
        /// Runs off the UI thread. The controller's dictionary replaces the stored one, then NORMAL
        /// mode is set and the list filled on the UI thread in that order; an empty result lets
        /// fillListWithDevices switch on to NOTHING_FOUND.
        /// </summary>
        private void _FC10EthController_devicesSearchEnded(Dictionary<string, DeviceInfo> foundDevices)
        {

            previuslySelectedItem = 0;
            this.foundDevices = foundDevices;

            this.BeginInvoke(new Action(() => switchAppMode(APP_MODES.NORMAL)));
            this.BeginInvoke(new Action(() => fillListWithDevices()));
        }

        /// <summary>
        /// Upload, editing and the list are enabled only when there is at least one device. One row
        /// is created per entry and both maps are rebuilt so that row i matches the i-th key; row
        /// labels start at 1, so row 0 shows "1".
        /// </summary>
        private void fillListWithDevices()
        {
            btnUploadToDevice.ButtonEnabled = foundDevices.Count > 0;
            panelMainScreen.Enabled = foundDevices.Count > 0;
            menuItemUploadConfiguration.Enabled = foundDevices.Count > 0;
            panelDevicesList.Enabled = foundDevices.Count > 0;

            lstDevices.Count = foundDevices.Count;
            lstDevices.HeightSpace = 5;
            lstDevices.ControlHeight = 45;
            lstDevices.createInputs();

            int i = 0;
            this.ipToListIndex.Clear();
            this.listIndexToIP.Clear();

            foreach (KeyValuePair<string, DeviceInfo> device in this.foundDevices)
            {
                lstDevices.setIndex(i, (i + 1).ToString());
                lstDevices.setIcon(i, null);
                lstDevices.setLabelBold(i, true);
                lstDevices.setLabel(i, device.Value.Name);
                lstDevices.setInfo(i, device.Key + "".PadRight(VERSION_TEXT_SHIFT) + (device.Value.DeviceType == DeviceType.FC10ETH_OLD ? "v1" : "v2"));

                Color? deviceStatusColor = device.Value.DeviceStatus == Status.OK ? null : (Color?)Color.Red;
                lstDevices.setInputBorderColor(i, deviceStatusColor);

                // Dictionary keys are unique and both maps were cleared above, so these Add calls
                // can't meet a duplicate.
                this.ipToListIndex.Add(device.Key, i);
                this.listIndexToIP.Add(i, device.Key);

                ++i;
            }
            if (this.foundDevices.Count > 0)
            {
                this.lstDevices.selectInput(0);
                // The editors are filled for every device, because selecting another row reads
                // them; fillDeviceInfo then shows the status panel instead for a device that is
                // not OK.
                fillDeviceInfo(this.foundDevices[this.listIndexToIP[0]]);
            }
            else
            {
                this.switchAppMode(APP_MODES.NOTHING_FOUND);
            }


            panelDevicesList.VerticalScroll.Visible = true;
        }


        /// <summary>
        /// Opens the About dialog modally.
        /// </summary>
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            About about_dlg = new About();
            about_dlg.ShowDialog();
        }
        
        /// <summary>
        /// The mode is switched first so search can't be started again, then the fields are
        /// cleared; the result comes back through devicesSearchEnded.
        /// </summary>
        private void btnSearchForDevices_Click(object sender, EventArgs e)
        {
            this.switchAppMode(APP_MODES.SEARCH_DEVICES);
            this.clearFields();
            this._LanConfiguratorController.SearchDevice();
        }

        /// <summary>
        /// With GUI_EDITING set, sample devices are listed and the normal layout is set by hand;
        /// otherwise the window opens in STARTUP mode.
        /// </summary>
        private void FrmMain_Load(object sender, EventArgs e)
        {
            if (FrmMain.GUI_EDITING == true)
            {
                fillGUIeditingMODE();
                btnSearchForDevices.ButtonText = "".PadRight(25) + "Search for devices";

                panelSearchDevices.Visible = false;
                panelNothingFound.Visible = false;
                panelDevicesList.Visible = true;
                panelNormalScreen.Visible = true;
                panelMessage.Visible = false;
                panelMainScreen.Visible = true;

                btnSearchForDevices.ButtonEnabled = true;                
                menuItemUploadConfiguration.Enabled = true;
            }
            else
            {
                switchAppMode(APP_MODES.STARTUP);
            }
        }


        /// <summary>
        /// Builds 15 sample devices with all-zero addresses, alternating types (even j gives
        /// FC10ETH_NEW, odd j gives FC10ETH_OLD), and fills the list with them.
        /// </summary>
        private void fillGUIeditingMODE()
        {
            switchAppMode(APP_MODES.NORMAL);
            this.foundDevices = new Dictionary<string, DeviceInfo>();

            int numOfDevices = 15;

            for (int j = 0; j < numOfDevices; ++j)
            {
                DeviceInfo device = new DeviceInfo();

                if (j%2 == 0)
                    device.DeviceType = DeviceType.FC10ETH_NEW;
                else
                    device.DeviceType = DeviceType.FC10ETH_OLD;
                device.DHCP = false;

                device.FirmwareVer = "1.0.1";
                device.Subnet = device.Gateway = device.IP = IPAddress.Parse("000.000.000.000");
                device.MAC = "FF:FF:FF:FF:FF:FF";
                device.Name = "DEVICE_" + j.ToString();
                PortInfo portInfo = new PortInfo { ActiveMode = false, Databits = 8, Flow = "None", Parity = "None", PeerIP = device.IP, PeerPort = 5000, PortNumber = 5000, Speed = 9600, Stopbit = 1 };
                device.Port2 = portInfo;
                device.Port1 = portInfo;
                device.DeviceStatus = Status.OK;

                foundDevices.Add("192.168.1.39", device);
            }

            fillListWithDevices();
        }
                
        /// <summary>
        /// The old row's editors are read before the selection moves, but what they hold is not
        /// stored, because DeviceInfo is a struct. An address or port that can't be read is
        /// reported, and the selection still moves.
        /// </summary>
        private void lblListDevices_selectedClick(object sender, int index)
        {
            // Clicking the row that is already selected skips the save and only refills the
            // editors.
            if (index != this.previuslySelectedItem)
            {
                try
                {
                    this.saveDeviceInfo(this.previuslySelectedItem);
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is ArgumentException)
                {
                    Utils.ShowMessageBox(this, "Invalid Value", "Invalid address or port number.\nAn address is four numbers between 0 and 255", ConfirmDialog.DIALOG_ICON.ERROR);
                }
                this.previuslySelectedItem = index;
            }

            lstDevices.selectInput(index);
            // The editors then show the stored values of the newly selected row.
            fillDeviceInfo(foundDevices[this.listIndexToIP[index]]);
    

        }

        /// <summary>
        /// Resets the editors to blank text and zero addresses and puts both settings panels back
        /// at their design positions.
        /// </summary>
        private void clearFields()
        {
            txtDeviceName.EditText = "";
            lblMACaddress.LabelText = "";
            this.txtIP.EditText = "000.000.000.000";
            txtSubnet.EditText = "000.000.000.000";
            txtGateway.EditText = "000.000.000.000";
            txtPeerPort1.EditText = "";
            lblFirmwareVer.LabelText = "";



            panelDeviceName.Location = new Point(8, 34);
            panelDeviceName.Visible = true;
            panelCommonSettings.Location = new Point(8, 61);
            panelCommonSettings.Visible = true;
        }

        /// <summary>
        /// A null subnet or gateway shows an empty editor. The MAC editor is hidden so the MAC
        /// label shows. displayStatusMessage at the end may swap the editors for the status panel.
        /// </summary>
        private void fillDeviceInfo(DeviceInfo device)
        {
            txtDeviceName.EditText = device.Name;
            lblMACaddress.LabelText = device.MAC;
            txtIP.EditText = device.IP.ToString();
            txtSubnet.EditText = device.Subnet != null ? device.Subnet.ToString() : "";
            txtGateway.EditText = device.Gateway != null ? device.Gateway.ToString() : "";
            txtPeerPort1.EditText = device.Port1.PortNumber.ToString();
            lblFirmwareVer.LabelText = device.FirmwareVer;

            panelDeviceName.Location = new Point(8, 34);
            panelDeviceName.Visible = true;
            panelCommonSettings.Location = new Point(8, 61);
            panelCommonSettings.Visible = true;

            this.txtMacAdress.Visible = false;


            this.displayStatusMessage(device);
        }

        /// <summary>
        /// Copies the editor contents onto the stored entry for the given row and returns it.
        /// fixIPformat and int.Parse throw FormatException, OverflowException or ArgumentException
        /// on bad input; both callers catch these. The MAC comes from the label unless the MAC
        /// editor is visible, in which case dashes become colons: "AA-BB-CC-DD-EE-FF" gives
        /// "AA:BB:CC:DD:EE:FF".
        /// </summary>
        private DeviceInfo saveDeviceInfo(int index)
        {
            DeviceInfo device = foundDevices[this.listIndexToIP[index]];
            device.Name = txtDeviceName.EditText;
            device.MAC = lblMACaddress.LabelText;
            device.IP = fixIPformat(txtIP.EditText);
            device.Subnet = fixIPformat(txtSubnet.EditText);
            device.Gateway = fixIPformat(txtGateway.EditText);
            device.Port1.PortNumber = int.Parse(txtPeerPort1.EditText);
            device.FirmwareVer = lblFirmwareVer.LabelText;

            if (this.txtMacAdress.Visible)
            {

                device.MAC = this.txtMacAdress.EditText.Replace('-', ':');
            }
            return device;
        }

        private IPAddress fixIPformat(string ipAddr)
        {
            string[] ip_words = ipAddr.Split('.');
            byte[] address_as_int = new byte[ip_words.Length];

            for (int i =0;i<ip_words.Length;i++)
            {
                address_as_int[i] = byte.Parse(ip_words[i]);
            }
            IPAddress ip = new IPAddress(address_as_int);


            return ip;
        }
        
        

        /// <summary>
        /// The MAC is checked only while its editor is visible. The edited and stored values are
        /// compared, addresses as text, and an upload starts only when something differs and the
        /// user confirms. Upload controls stay disabled until deviceUpdateEnded turns them back on.
        /// </summary>
        private void uploadToDeviceMenuItem_Click(object sender, EventArgs e)
        {
            if (!this.txtMacAdress.Visible || this.CheckMacValidity())
            {

                // saveDeviceInfo changes the stored entry in place, so devInfoOld is read after
                // it. Whether both hold the same data depends on DeviceInfo being a class or a
                // struct. An address or port that can't be read is reported, and nothing is
                // uploaded.
                DeviceInfo devInfoNew;
                try
                {
                    devInfoNew = saveDeviceInfo(this.previuslySelectedItem);
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is ArgumentException)
                {
                    Utils.ShowMessageBox(this, "Invalid Value", "Invalid address or port number.\nAn address is four numbers between 0 and 255", ConfirmDialog.DIALOG_ICON.ERROR);
                    return;
                }
                DeviceInfo devInfoOld = this.foundDevices[this.listIndexToIP[this.previuslySelectedItem]];

                bool isMacChanged = false;
                if (devInfoOld.MAC != devInfoNew.MAC)
                    isMacChanged = true;

                bool isIpAdrrChanged = false;
                if (devInfoOld.IP.ToString() != devInfoNew.IP.ToString())
                    isIpAdrrChanged = true;

                bool isOtherParamsChanged = false;
                // DHCP and Port2 have no editor on this form and saveDeviceInfo does not set them,
                // so they count only if the two entries already differ.
                if (devInfoOld.Name != devInfoNew.Name || devInfoOld.FirmwareVer != devInfoNew.FirmwareVer ||
                    devInfoOld.DHCP != devInfoNew.DHCP ||
                    devInfoOld.Subnet.ToString() != devInfoNew.Subnet.ToString() ||
                    devInfoOld.Gateway.ToString() != devInfoNew.Gateway.ToString() ||
                    devInfoOld.Port1.PeerPort != devInfoNew.Port1.PeerPort ||
                    devInfoOld.Port1.PortNumber != devInfoNew.Port1.PortNumber ||
                    devInfoOld.Port2.PeerPort != devInfoNew.Port2.PeerPort ||
                    devInfoOld.Port2.PortNumber != devInfoNew.Port2.PortNumber)
                    isOtherParamsChanged = true;

                if (isMacChanged || isIpAdrrChanged || isOtherParamsChanged)
                {
                    ConfirmDialog dialog = new ConfirmDialog();
                    dialog.showCancelButton(true);
                    dialog.Dialog_icon = ConfirmDialog.DIALOG_ICON.QUESTION;
                    dialog.setText("Question", "Are you sure that you want to upload\nsetting to device?");
                    DialogResult ret = dialog.ShowDialog(this);
                    if (ret == DialogResult.OK)
                    {
                        this.setCriticalOperationEnabled(false);
                        // Runs the upload on a thread-pool thread; its result comes back through
                        // deviceUpdateEnded.
                        Task.Factory.StartNew(() => _LanConfiguratorController.UpdateDeviceConfigurations(devInfoOld, devInfoNew));
                    }
                }
            }
        }

        /// <summary>
        /// Turns the upload menu item and button on or off together.
        /// </summary>
        private void setCriticalOperationEnabled(bool toEnable)
        {
            this.menuItemUploadConfiguration.Enabled = toEnable;
            this.btnUploadToDevice.ButtonEnabled = toEnable;
        }

        /// <summary>
        /// Closing the window closes every connection the controller holds.
        /// </summary>
        private void FrmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            this._LanConfiguratorController.CloseAllConnections();
        }

        /// <summary>
        /// Accepts whole numbers from 0 to 65535; "70000" or "abc" show an error. For txtPeerPort1
        /// the editor is then reset to the selected device's stored port. Senders that are not
        /// KEdit are ignored.
        /// </summary>
        private void txtsPortNumber_Leave(object sender, EventArgs e)
        {
                
            if (!(sender is KEdit))
                return;

            int num = -1;
            if (!int.TryParse(((KEdit)sender).EditText, out num) || num < 0 || num > 65535)
            {
                Utils.ShowMessageBox(this, "Invalid Value", "Invalid port number.\nChoose a number between 0 and 65,535", ConfirmDialog.DIALOG_ICON.ERROR);

                String ip = this.listIndexToIP[this.previuslySelectedItem];

                if (sender == txtPeerPort1)
                {
                    KEdit textBox = ((KEdit)sender);
                    DeviceInfo device = this.foundDevices[ip];
                    textBox.EditText = device.Port1.PortNumber.ToString();
                }
            
            }
        }

        /// <summary>
        /// Opens the settings dialog modally; it is reached from the menu and from the link on the
        /// nothing-found panel.
        /// </summary>
        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SettingsDlg settingsDlg = new SettingsDlg();
            settingsDlg.ShowDialog(this);
            return;
        }

        /// <summary>
        /// Looks up the device shown at the given row and shows its status.
        /// </summary>
        private void displayStatusMessage(int selectedIndex)
        {
            DeviceInfo devInfo = this.foundDevices[this.listIndexToIP[selectedIndex]];
            this.displayStatusMessage(devInfo);
        }

        /// <summary>
        /// OK hides the status panel; the two other known statuses show it with their text, and any
        /// other status leaves the screen as it is.
        /// </summary>
        private void displayStatusMessage(DeviceInfo devInfo)
        {
            if (devInfo.DeviceStatus == Status.OK)
            {
                message(false, null, null);
            }
            else if (devInfo.DeviceStatus == Status.NOT_RESPONDING)
            {
                message(true, "No respose from device", ", waiting...");
            }
            else if (devInfo.DeviceStatus == Status.NO_FREE_UDP_SOCKETS)
            {
                message(true, "Maximum number of connection excided", ", waiting for a free socket...");
            }
        }

        /// <summary>
        /// Showing a message disables upload and switches to NORMAL_MESSAGE; hiding it switches to
        /// NORMAL and turns upload back on. With show true, status and details must not be null,
        /// since their lengths are read. The text gets three styled parts: the 15-character "Device
        /// status: " in bold black, then the status in red starting at index 15, then the details
        /// in black.
        /// </summary>
        private void message(bool show, String status, String details)
        {
            this.btnUploadToDevice.ButtonEnabled = !show;
            this.setCriticalOperationEnabled(!show);
            if (show)
            {
                this.richTextBox1.Clear();
                switchAppMode(APP_MODES.NORMAL_MESSAGE);
                this.richTextBox1.Text = "Device status: " + status + details;
                richTextBox1.Select(0, ("Device status: ").Length);
                richTextBox1.SelectionFont = new Font("Arial", 8, FontStyle.Bold);
                richTextBox1.SelectionColor = Color.Black;

                richTextBox1.Select("Device status: ".Length, status.Length);
                richTextBox1.SelectionFont = new Font("Arial", 8, FontStyle.Regular);
                richTextBox1.SelectionColor = Color.FromArgb(255, 1, 1);
                
                richTextBox1.Select("Device status: ".Length + status.Length, details.Length);
                richTextBox1.SelectionFont = new Font("Arial", 8, FontStyle.Regular);
                richTextBox1.SelectionColor = Color.Black;
                richTextBox1.Refresh();

            }
            else
            {
                switchAppMode(APP_MODES.NORMAL);
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            removeIPfromList();
        }

        /// <summary>
        /// The box is sized to its text, then the box and the Remove button are centred across
        /// panelMessage. Example: panel width 527 and box width 200 give Left = 263 - 100 = 163.
        /// </summary>
        private void richTextBox1_ContentsResized(object sender, ContentsResizedEventArgs e)
        {
            RichTextBox rtb = (RichTextBox)sender;
            rtb.Width = e.NewRectangle.Width;
            rtb.Height = e.NewRectangle.Height;

            richTextBox1.Left = (panelMessage.Width / 2) - (richTextBox1.Width / 2);

            btnRemove.Left = (panelMessage.Width / 2) - (btnRemove.Width / 2);
        }

        /// <summary>
        /// Shows an error dialog and returns false when the MAC editor's text is not a valid MAC.
        /// </summary>
        private bool CheckMacValidity()
        {
            if (!this.IsValidMac())
            {
                KMain.ErrorDialog.ShowDialog(this, "MAC must contain 12 digits", true);
                return false;
            }
            else
                return true;
        }
        /// <summary>
        /// Once spaces and dashes are removed, exactly 12 hexadecimal digits must remain.
        /// </summary>
        private bool IsValidMac()
        {
            // Example: "AA-BB-CC-DD-EE-FF" becomes "AABBCCDDEEFF", which is 12 hex digits and
            // valid; the blank mask "  -  -  -  -  -" leaves nothing and fails.
            string mac = txtMacAdress.EditText.Replace(" ", string.Empty).Replace("-", string.Empty);
            return mac.Length == 12 && mac.All(Uri.IsHexDigit);
        }
    }

}
