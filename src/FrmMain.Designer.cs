namespace LanConfiguratorControlApplication
{
    partial class FrmMain
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Free any used resources
        /// </summary>
        /// <param name="disposing">
        /// true if the managed resources should be disposed; otherwise, false
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.kMenuStrip1 = new KMain.KControls.KMenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemSearchDevices = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemUploadConfiguration = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.panelSearchDevices = new System.Windows.Forms.Panel();
            this.btnSearchForDevices = new KMain.KControls.KButton();
            this.panelNormalScreen = new System.Windows.Forms.Panel();
            this.panelMainScreen = new System.Windows.Forms.Panel();
            this.panelCommonSettings = new System.Windows.Forms.Panel();
            this.txtMacAdress = new KMain.KControls.KMacEdit();
            this.lblMACaddress = new KMain.KControls.KLabel();
            this.kLabel3 = new KMain.KControls.KLabel();
            this.kLabel4 = new KMain.KControls.KLabel();
            this.kLabel5 = new KMain.KControls.KLabel();
            this.txtGateway = new KMain.KControls.KEditIp();
            this.kLabel6 = new KMain.KControls.KLabel();
            this.txtSubnet = new KMain.KControls.KEditIp();
            this.kLabel7 = new KMain.KControls.KLabel();
            this.txtIP = new KMain.KControls.KEditIp();
            this.lblFirmwareVer = new KMain.KControls.KLabel();
            this.kLabel23 = new KMain.KControls.KLabel();
            this.kLabel13 = new KMain.KControls.KLabel();
            this.txtPeerPort1 = new KMain.KControls.KEdit();
            this.kLabel1 = new KMain.KControls.KLabel();
            this.panelDeviceName = new System.Windows.Forms.Panel();
            this.txtDeviceName = new KMain.KControls.KEdit();
            this.kLabel2 = new KMain.KControls.KLabel();
            this.panelMessage = new System.Windows.Forms.Panel();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.btnRemove = new KMain.KControls.KButton();
            this.btnSearchDevices = new KMain.KControls.KButton();
            this.btnUploadToDevice = new KMain.KControls.KButton();
            this.panelNothingFound = new System.Windows.Forms.Panel();
            this.lblSettingsLink = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.kPushLabelList1 = new KMain.KControls.KPushLabelList();
            this.panelDevicesList = new System.Windows.Forms.Panel();
            this.lstDevices = new KMain.KControls.KPushLabelList();
            this.kMenuStrip1.SuspendLayout();
            this.panelSearchDevices.SuspendLayout();
            this.panelNormalScreen.SuspendLayout();
            this.panelMainScreen.SuspendLayout();
            this.panelCommonSettings.SuspendLayout();
            this.panelDeviceName.SuspendLayout();
            this.panelMessage.SuspendLayout();
            this.panelNothingFound.SuspendLayout();
            this.panelDevicesList.SuspendLayout();
            this.SuspendLayout();
            // 
            // kMenuStrip1
            // 
            this.kMenuStrip1.AutoSize = false;
            this.kMenuStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.kMenuStrip1.ForeColor = System.Drawing.Color.White;
            this.kMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.settingsToolStripMenuItem,
            this.menuItemAbout});
            this.kMenuStrip1.Location = new System.Drawing.Point(2, 30);
            this.kMenuStrip1.Name = "kMenuStrip1";
            this.kMenuStrip1.Padding = new System.Windows.Forms.Padding(9, 3, 0, 3);
            this.kMenuStrip1.Size = new System.Drawing.Size(626, 25);
            this.kMenuStrip1.TabIndex = 23;
            this.kMenuStrip1.Text = "kMenuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemSearchDevices,
            this.menuItemUploadConfiguration});
            this.fileToolStripMenuItem.ForeColor = System.Drawing.Color.Gray;
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(54, 19);
            this.fileToolStripMenuItem.Text = "Device";
            // 
            // menuItemSearchDevices
            // 
            this.menuItemSearchDevices.Name = "menuItemSearchDevices";
            this.menuItemSearchDevices.Size = new System.Drawing.Size(238, 22);
            this.menuItemSearchDevices.Text = "Search for devices";
            this.menuItemSearchDevices.Click += new System.EventHandler(this.btnSearchForDevices_Click);
            // 
            // menuItemUploadConfiguration
            // 
            this.menuItemUploadConfiguration.Name = "menuItemUploadConfiguration";
            this.menuItemUploadConfiguration.Size = new System.Drawing.Size(238, 22);
            this.menuItemUploadConfiguration.Text = "Upload configuration to device";
            this.menuItemUploadConfiguration.Click += new System.EventHandler(this.uploadToDeviceMenuItem_Click);
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.BackColor = System.Drawing.SystemColors.Control;
            this.settingsToolStripMenuItem.ForeColor = System.Drawing.Color.Gray;
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size(61, 19);
            this.settingsToolStripMenuItem.Text = "Settings";
            this.settingsToolStripMenuItem.Click += new System.EventHandler(this.settingsToolStripMenuItem_Click);
            // 
            // menuItemAbout
            // 
            this.menuItemAbout.ForeColor = System.Drawing.Color.Gray;
            this.menuItemAbout.Name = "menuItemAbout";
            this.menuItemAbout.Size = new System.Drawing.Size(52, 19);
            this.menuItemAbout.Text = "About";
            this.menuItemAbout.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // panelSearchDevices
            // 
            this.panelSearchDevices.BackColor = System.Drawing.Color.Transparent;
            this.panelSearchDevices.Controls.Add(this.btnSearchForDevices);
            this.panelSearchDevices.Location = new System.Drawing.Point(5, 59);
            this.panelSearchDevices.Name = "panelSearchDevices";
            this.panelSearchDevices.Size = new System.Drawing.Size(605, 351);
            this.panelSearchDevices.TabIndex = 1;
            // 
            // btnSearchForDevices
            // 
            this.btnSearchForDevices.ActualColor = System.Drawing.Color.FromArgb(((int)(((byte)(148)))), ((int)(((byte)(149)))), ((int)(((byte)(153)))));
            this.btnSearchForDevices.BackColor = System.Drawing.Color.White;
            this.btnSearchForDevices.BorderRadius = 5;
            this.btnSearchForDevices.ButtonBorderColor = System.Drawing.Color.White;
            this.btnSearchForDevices.ButtonEnabled = true;
            this.btnSearchForDevices.ButtonText = "Search for devices to begin";
            this.btnSearchForDevices.DisabledImage = null;
            this.btnSearchForDevices.DrawImage = true;
            this.btnSearchForDevices.FontSize = 9;
            this.btnSearchForDevices.Image = global::LanConfiguratorControlApplication.Properties.Resources.searchIcon;
            this.btnSearchForDevices.ImagePosition = new System.Drawing.Point(35, 35);
            this.btnSearchForDevices.Location = new System.Drawing.Point(150, 110);
            this.btnSearchForDevices.Name = "btnSearchForDevices";
            this.btnSearchForDevices.OverImage = null;
            this.btnSearchForDevices.Seleceted = false;
            this.btnSearchForDevices.SelecetedImage = null;
            this.btnSearchForDevices.SelectOnClick = false;
            this.btnSearchForDevices.Size = new System.Drawing.Size(308, 122);
            this.btnSearchForDevices.TabIndex = 0;
            this.btnSearchForDevices.TextHorizontalAnlignment = System.Drawing.StringAlignment.Center;
            this.btnSearchForDevices.Click += new System.EventHandler(this.btnSearchForDevices_Click);
            // 
            // panelNormalScreen
            // 
            this.panelNormalScreen.AutoScroll = true;
            this.panelNormalScreen.BackColor = System.Drawing.Color.Transparent;
            this.panelNormalScreen.Controls.Add(this.panelMainScreen);
            this.panelNormalScreen.Controls.Add(this.panelMessage);
            this.panelNormalScreen.Controls.Add(this.btnSearchDevices);
            this.panelNormalScreen.Controls.Add(this.btnUploadToDevice);
            this.panelNormalScreen.Controls.Add(this.panelNothingFound);
            this.panelNormalScreen.Controls.Add(this.panelDevicesList);
            this.panelNormalScreen.Location = new System.Drawing.Point(4, 56);
            this.panelNormalScreen.Name = "panelNormalScreen";
            this.panelNormalScreen.Size = new System.Drawing.Size(624, 462);
            this.panelNormalScreen.TabIndex = 24;
            // 
            // panelMainScreen
            // 
            this.panelMainScreen.BackColor = System.Drawing.Color.Transparent;
            this.panelMainScreen.Controls.Add(this.panelCommonSettings);
            this.panelMainScreen.Controls.Add(this.kLabel1);
            this.panelMainScreen.Controls.Add(this.panelDeviceName);
            this.panelMainScreen.Location = new System.Drawing.Point(263, 35);
            this.panelMainScreen.Name = "panelMainScreen";
            this.panelMainScreen.Size = new System.Drawing.Size(344, 319);
            this.panelMainScreen.TabIndex = 18;
            // 
            // panelCommonSettings
            // 
            this.panelCommonSettings.Controls.Add(this.txtMacAdress);
            this.panelCommonSettings.Controls.Add(this.lblMACaddress);
            this.panelCommonSettings.Controls.Add(this.kLabel3);
            this.panelCommonSettings.Controls.Add(this.kLabel4);
            this.panelCommonSettings.Controls.Add(this.kLabel5);
            this.panelCommonSettings.Controls.Add(this.txtGateway);
            this.panelCommonSettings.Controls.Add(this.kLabel6);
            this.panelCommonSettings.Controls.Add(this.txtSubnet);
            this.panelCommonSettings.Controls.Add(this.kLabel7);
            this.panelCommonSettings.Controls.Add(this.txtIP);
            this.panelCommonSettings.Controls.Add(this.lblFirmwareVer);
            this.panelCommonSettings.Controls.Add(this.kLabel23);
            this.panelCommonSettings.Controls.Add(this.kLabel13);
            this.panelCommonSettings.Controls.Add(this.txtPeerPort1);
            this.panelCommonSettings.Location = new System.Drawing.Point(8, 61);
            this.panelCommonSettings.Name = "panelCommonSettings";
            this.panelCommonSettings.Size = new System.Drawing.Size(325, 248);
            this.panelCommonSettings.TabIndex = 89;
            // 
            // txtMacAdress
            // 
            this.txtMacAdress.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.txtMacAdress.EditText = "  -  -  -  -  -";
            this.txtMacAdress.Location = new System.Drawing.Point(200, 33);
            this.txtMacAdress.Name = "txtMacAdress";
            this.txtMacAdress.Size = new System.Drawing.Size(127, 25);
            this.txtMacAdress.TabIndex = 89;
            this.txtMacAdress.Visible = false;
            // 
            // lblMACaddress
            // 
            this.lblMACaddress.BackColor = System.Drawing.Color.White;
            this.lblMACaddress.ForeColor = System.Drawing.Color.Black;
            this.lblMACaddress.LabelText = "1.0.0.000";
            this.lblMACaddress.Location = new System.Drawing.Point(172, 40);
            this.lblMACaddress.Name = "lblMACaddress";
            this.lblMACaddress.Size = new System.Drawing.Size(144, 18);
            this.lblMACaddress.TabIndex = 87;
            this.lblMACaddress.Vertical = false;
            // 
            // kLabel3
            // 
            this.kLabel3.BackColor = System.Drawing.Color.White;
            this.kLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.kLabel3.ForeColor = System.Drawing.Color.Black;
            this.kLabel3.LabelText = "Firmware Version:";
            this.kLabel3.Location = new System.Drawing.Point(7, 9);
            this.kLabel3.Name = "kLabel3";
            this.kLabel3.Size = new System.Drawing.Size(141, 18);
            this.kLabel3.TabIndex = 46;
            this.kLabel3.Vertical = false;
            // 
            // kLabel4
            // 
            this.kLabel4.BackColor = System.Drawing.Color.White;
            this.kLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.kLabel4.ForeColor = System.Drawing.Color.Black;
            this.kLabel4.LabelText = "Network Settings:";
            this.kLabel4.Location = new System.Drawing.Point(7, 71);
            this.kLabel4.Name = "kLabel4";
            this.kLabel4.Size = new System.Drawing.Size(141, 18);
            this.kLabel4.TabIndex = 47;
            this.kLabel4.Vertical = false;
            // 
            // kLabel5
            // 
            this.kLabel5.BackColor = System.Drawing.Color.White;
            this.kLabel5.ForeColor = System.Drawing.Color.Black;
            this.kLabel5.LabelText = "IP Address:";
            this.kLabel5.Location = new System.Drawing.Point(7, 102);
            this.kLabel5.Name = "kLabel5";
            this.kLabel5.Size = new System.Drawing.Size(141, 18);
            this.kLabel5.TabIndex = 48;
            this.kLabel5.Vertical = false;
            // 
            // txtGateway
            // 
            this.txtGateway.ControlEnable = true;
            this.txtGateway.EditText = "000.000.000.000";
            this.txtGateway.Location = new System.Drawing.Point(172, 164);
            this.txtGateway.MarkOnEdit = false;
            this.txtGateway.Name = "txtGateway";
            this.txtGateway.OldString = "000.000.000.000";
            this.txtGateway.Size = new System.Drawing.Size(127, 25);
            this.txtGateway.TabIndex = 86;
            this.txtGateway.TextWasChanged = false;
            // 
            // kLabel6
            // 
            this.kLabel6.BackColor = System.Drawing.Color.White;
            this.kLabel6.ForeColor = System.Drawing.Color.Black;
            this.kLabel6.LabelText = "Subnet:";
            this.kLabel6.Location = new System.Drawing.Point(7, 133);
            this.kLabel6.Name = "kLabel6";
            this.kLabel6.Size = new System.Drawing.Size(141, 18);
            this.kLabel6.TabIndex = 49;
            this.kLabel6.Vertical = false;
            // 
            // txtSubnet
            // 
            this.txtSubnet.ControlEnable = true;
            this.txtSubnet.EditText = "000.000.000.000";
            this.txtSubnet.Location = new System.Drawing.Point(172, 133);
            this.txtSubnet.MarkOnEdit = false;
            this.txtSubnet.Name = "txtSubnet";
            this.txtSubnet.OldString = "000.000.000.000";
            this.txtSubnet.Size = new System.Drawing.Size(127, 25);
            this.txtSubnet.TabIndex = 85;
            this.txtSubnet.TextWasChanged = false;
            // 
            // kLabel7
            // 
            this.kLabel7.BackColor = System.Drawing.Color.White;
            this.kLabel7.ForeColor = System.Drawing.Color.Black;
            this.kLabel7.LabelText = "Gateway:";
            this.kLabel7.Location = new System.Drawing.Point(7, 164);
            this.kLabel7.Name = "kLabel7";
            this.kLabel7.Size = new System.Drawing.Size(141, 18);
            this.kLabel7.TabIndex = 50;
            this.kLabel7.Vertical = false;
            // 
            // txtIP
            // 
            this.txtIP.ControlEnable = true;
            this.txtIP.EditText = "000.000.000.000";
            this.txtIP.Location = new System.Drawing.Point(172, 102);
            this.txtIP.MarkOnEdit = false;
            this.txtIP.Name = "txtIP";
            this.txtIP.OldString = "000.000.000.000";
            this.txtIP.Size = new System.Drawing.Size(127, 25);
            this.txtIP.TabIndex = 84;
            this.txtIP.TextWasChanged = false;
            // 
            // lblFirmwareVer
            // 
            this.lblFirmwareVer.BackColor = System.Drawing.Color.White;
            this.lblFirmwareVer.ForeColor = System.Drawing.Color.Black;
            this.lblFirmwareVer.LabelText = "1.0.0.000";
            this.lblFirmwareVer.Location = new System.Drawing.Point(172, 9);
            this.lblFirmwareVer.Name = "lblFirmwareVer";
            this.lblFirmwareVer.Size = new System.Drawing.Size(144, 18);
            this.lblFirmwareVer.TabIndex = 52;
            this.lblFirmwareVer.Vertical = false;
            // 
            // kLabel23
            // 
            this.kLabel23.BackColor = System.Drawing.Color.White;
            this.kLabel23.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.kLabel23.ForeColor = System.Drawing.Color.Black;
            this.kLabel23.LabelText = "Mac Address:";
            this.kLabel23.Location = new System.Drawing.Point(7, 40);
            this.kLabel23.Name = "kLabel23";
            this.kLabel23.Size = new System.Drawing.Size(141, 18);
            this.kLabel23.TabIndex = 82;
            this.kLabel23.Vertical = false;
            // 
            // kLabel13
            // 
            this.kLabel13.BackColor = System.Drawing.Color.White;
            this.kLabel13.ForeColor = System.Drawing.Color.Black;
            this.kLabel13.LabelText = "Local IP port:";
            this.kLabel13.Location = new System.Drawing.Point(7, 194);
            this.kLabel13.Name = "kLabel13";
            this.kLabel13.Size = new System.Drawing.Size(91, 18);
            this.kLabel13.TabIndex = 60;
            this.kLabel13.Vertical = false;
            // 
            // txtPeerPort1
            // 
            this.txtPeerPort1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.txtPeerPort1.ControlEnable = true;
            this.txtPeerPort1.EditText = "";
            this.txtPeerPort1.EditTextLocation = new System.Drawing.Point(5, 7);
            this.txtPeerPort1.Location = new System.Drawing.Point(172, 194);
            this.txtPeerPort1.MarkOnEdit = false;
            this.txtPeerPort1.MaxLength = 32767;
            this.txtPeerPort1.MultiLine = false;
            this.txtPeerPort1.Name = "txtPeerPort1";
            this.txtPeerPort1.NumericOnly = false;
            this.txtPeerPort1.OldString = "";
            this.txtPeerPort1.SelectionStart = 0;
            this.txtPeerPort1.Size = new System.Drawing.Size(129, 23);
            this.txtPeerPort1.TabIndex = 66;
            this.txtPeerPort1.TextAligemet = System.Windows.Forms.HorizontalAlignment.Left;
            this.txtPeerPort1.TextWasChanged = false;
            this.txtPeerPort1.LeaveFocus += new KMain.KControls.KEdit.LeaveFocusHandler(this.txtsPortNumber_Leave);
            // 
            // kLabel1
            // 
            this.kLabel1.BackColor = System.Drawing.Color.White;
            this.kLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.kLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(108)))), ((int)(((byte)(162)))));
            this.kLabel1.LabelText = "Device setting:";
            this.kLabel1.Location = new System.Drawing.Point(8, 2);
            this.kLabel1.Name = "kLabel1";
            this.kLabel1.Size = new System.Drawing.Size(141, 18);
            this.kLabel1.TabIndex = 44;
            this.kLabel1.Vertical = false;
            // 
            // panelDeviceName
            // 
            this.panelDeviceName.Controls.Add(this.txtDeviceName);
            this.panelDeviceName.Controls.Add(this.kLabel2);
            this.panelDeviceName.Location = new System.Drawing.Point(8, 34);
            this.panelDeviceName.Name = "panelDeviceName";
            this.panelDeviceName.Size = new System.Drawing.Size(325, 28);
            this.panelDeviceName.TabIndex = 90;
            // 
            // txtDeviceName
            // 
            this.txtDeviceName.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.txtDeviceName.ControlEnable = true;
            this.txtDeviceName.EditText = "";
            this.txtDeviceName.EditTextLocation = new System.Drawing.Point(5, 7);
            this.txtDeviceName.Location = new System.Drawing.Point(172, 2);
            this.txtDeviceName.MarkOnEdit = false;
            this.txtDeviceName.MaxLength = 32767;
            this.txtDeviceName.MultiLine = false;
            this.txtDeviceName.Name = "txtDeviceName";
            this.txtDeviceName.NumericOnly = false;
            this.txtDeviceName.OldString = "";
            this.txtDeviceName.SelectionStart = 0;
            this.txtDeviceName.Size = new System.Drawing.Size(126, 23);
            this.txtDeviceName.TabIndex = 88;
            this.txtDeviceName.TextAligemet = System.Windows.Forms.HorizontalAlignment.Left;
            this.txtDeviceName.TextWasChanged = false;
            // 
            // kLabel2
            // 
            this.kLabel2.BackColor = System.Drawing.Color.White;
            this.kLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.kLabel2.ForeColor = System.Drawing.Color.Black;
            this.kLabel2.LabelText = "Name:";
            this.kLabel2.Location = new System.Drawing.Point(7, 6);
            this.kLabel2.Name = "kLabel2";
            this.kLabel2.Size = new System.Drawing.Size(141, 18);
            this.kLabel2.TabIndex = 52;
            this.kLabel2.Vertical = false;
            // 
            // panelMessage
            // 
            this.panelMessage.BackColor = System.Drawing.Color.Transparent;
            this.panelMessage.Controls.Add(this.richTextBox1);
            this.panelMessage.Controls.Add(this.btnRemove);
            this.panelMessage.Location = new System.Drawing.Point(264, 32);
            this.panelMessage.Name = "panelMessage";
            this.panelMessage.Size = new System.Drawing.Size(527, 500);
            this.panelMessage.TabIndex = 22;
            // 
            // richTextBox1
            // 
            this.richTextBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextBox1.BackColor = System.Drawing.Color.White;
            this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBox1.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.richTextBox1.Location = new System.Drawing.Point(220, 225);
            this.richTextBox1.Multiline = false;
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.Size = new System.Drawing.Size(112, 24);
            this.richTextBox1.TabIndex = 7;
            this.richTextBox1.Text = "Some message here...";
            this.richTextBox1.WordWrap = false;
            this.richTextBox1.ContentsResized += new System.Windows.Forms.ContentsResizedEventHandler(this.richTextBox1_ContentsResized);
            // 
            // btnRemove
            // 
            this.btnRemove.ActualColor = System.Drawing.Color.FromArgb(((int)(((byte)(148)))), ((int)(((byte)(149)))), ((int)(((byte)(153)))));
            this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemove.BackColor = System.Drawing.Color.White;
            this.btnRemove.BorderRadius = 5;
            this.btnRemove.ButtonBorderColor = System.Drawing.Color.White;
            this.btnRemove.ButtonEnabled = true;
            this.btnRemove.ButtonText = "Remove from list";
            this.btnRemove.DisabledImage = null;
            this.btnRemove.DrawImage = false;
            this.btnRemove.FontSize = 9;
            this.btnRemove.Image = null;
            this.btnRemove.ImagePosition = new System.Drawing.Point(0, 0);
            this.btnRemove.Location = new System.Drawing.Point(211, 255);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.OverImage = null;
            this.btnRemove.Seleceted = false;
            this.btnRemove.SelecetedImage = null;
            this.btnRemove.SelectOnClick = false;
            this.btnRemove.Size = new System.Drawing.Size(132, 24);
            this.btnRemove.TabIndex = 6;
            this.btnRemove.TextHorizontalAnlignment = System.Drawing.StringAlignment.Center;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnSearchDevices
            // 
            this.btnSearchDevices.ActualColor = System.Drawing.Color.FromArgb(((int)(((byte)(148)))), ((int)(((byte)(149)))), ((int)(((byte)(153)))));
            this.btnSearchDevices.BackColor = System.Drawing.Color.White;
            this.btnSearchDevices.BorderRadius = 5;
            this.btnSearchDevices.ButtonBorderColor = System.Drawing.Color.White;
            this.btnSearchDevices.ButtonEnabled = true;
            this.btnSearchDevices.ButtonText = "";
            this.btnSearchDevices.DisabledImage = null;
            this.btnSearchDevices.DrawImage = true;
            this.btnSearchDevices.FontSize = 9;
            this.btnSearchDevices.Image = global::LanConfiguratorControlApplication.Properties.Resources.searchIconSmall;
            this.btnSearchDevices.ImagePosition = new System.Drawing.Point(5, 5);
            this.btnSearchDevices.Location = new System.Drawing.Point(7, 8);
            this.btnSearchDevices.Name = "btnSearchDevices";
            this.btnSearchDevices.OverImage = null;
            this.btnSearchDevices.Seleceted = false;
            this.btnSearchDevices.SelecetedImage = null;
            this.btnSearchDevices.SelectOnClick = false;
            this.btnSearchDevices.Size = new System.Drawing.Size(24, 24);
            this.btnSearchDevices.TabIndex = 20;
            this.btnSearchDevices.TextHorizontalAnlignment = System.Drawing.StringAlignment.Far;
            this.btnSearchDevices.Click += new System.EventHandler(this.btnSearchForDevices_Click);
            // 
            // btnUploadToDevice
            // 
            this.btnUploadToDevice.ActualColor = System.Drawing.Color.FromArgb(((int)(((byte)(148)))), ((int)(((byte)(149)))), ((int)(((byte)(153)))));
            this.btnUploadToDevice.BackColor = System.Drawing.Color.White;
            this.btnUploadToDevice.BorderRadius = 5;
            this.btnUploadToDevice.ButtonBorderColor = System.Drawing.Color.White;
            this.btnUploadToDevice.ButtonEnabled = true;
            this.btnUploadToDevice.ButtonText = "   Upload To Device";
            this.btnUploadToDevice.DisabledImage = null;
            this.btnUploadToDevice.DrawImage = true;
            this.btnUploadToDevice.FontSize = 9;
            this.btnUploadToDevice.Image = global::LanConfiguratorControlApplication.Properties.Resources.updateIcon;
            this.btnUploadToDevice.ImagePosition = new System.Drawing.Point(5, 5);
            this.btnUploadToDevice.Location = new System.Drawing.Point(437, 8);
            this.btnUploadToDevice.Name = "btnUploadToDevice";
            this.btnUploadToDevice.OverImage = null;
            this.btnUploadToDevice.Seleceted = false;
            this.btnUploadToDevice.SelecetedImage = null;
            this.btnUploadToDevice.SelectOnClick = false;
            this.btnUploadToDevice.Size = new System.Drawing.Size(132, 24);
            this.btnUploadToDevice.TabIndex = 19;
            this.btnUploadToDevice.TextHorizontalAnlignment = System.Drawing.StringAlignment.Far;
            this.btnUploadToDevice.Click += new System.EventHandler(this.uploadToDeviceMenuItem_Click);
            // 
            // panelNothingFound
            // 
            this.panelNothingFound.Controls.Add(this.lblSettingsLink);
            this.panelNothingFound.Controls.Add(this.label1);
            this.panelNothingFound.Controls.Add(this.kPushLabelList1);
            this.panelNothingFound.Location = new System.Drawing.Point(3, 32);
            this.panelNothingFound.Name = "panelNothingFound";
            this.panelNothingFound.Size = new System.Drawing.Size(252, 322);
            this.panelNothingFound.TabIndex = 23;
            // 
            // lblSettingsLink
            // 
            this.lblSettingsLink.AutoSize = true;
            this.lblSettingsLink.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSettingsLink.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblSettingsLink.ForeColor = System.Drawing.Color.Blue;
            this.lblSettingsLink.Location = new System.Drawing.Point(124, 206);
            this.lblSettingsLink.Name = "lblSettingsLink";
            this.lblSettingsLink.Size = new System.Drawing.Size(32, 13);
            this.lblSettingsLink.TabIndex = 92;
            this.lblSettingsLink.Text = "here";
            this.lblSettingsLink.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblSettingsLink.Click += new System.EventHandler(this.settingsToolStripMenuItem_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label1.Location = new System.Drawing.Point(40, 128);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(174, 91);
            this.label1.TabIndex = 91;
            this.label1.Text = "No devices were found.\r\nA device may not be found if \r\nyou have more than\r\none network" +
    " interface.\r\n\r\nTo select a specific interface\r\nclick here:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // kPushLabelList1
            // 
            this.kPushLabelList1.BackColor = System.Drawing.Color.Transparent;
            this.kPushLabelList1.Location = new System.Drawing.Point(3, 2);
            this.kPushLabelList1.Name = "kPushLabelList1";
            this.kPushLabelList1.Size = new System.Drawing.Size(226, 29);
            this.kPushLabelList1.TabIndex = 2;
            // 
            // panelDevicesList
            // 
            this.panelDevicesList.Controls.Add(this.lstDevices);
            this.panelDevicesList.Location = new System.Drawing.Point(2, 32);
            this.panelDevicesList.Name = "panelDevicesList";
            this.panelDevicesList.Size = new System.Drawing.Size(252, 500);
            this.panelDevicesList.TabIndex = 17;
            // 
            // lstDevices
            // 
            this.lstDevices.BackColor = System.Drawing.Color.Transparent;
            this.lstDevices.Location = new System.Drawing.Point(3, 2);
            this.lstDevices.Name = "lstDevices";
            this.lstDevices.Size = new System.Drawing.Size(226, 29);
            this.lstDevices.TabIndex = 2;
            this.lstDevices.selectedClick += new KMain.KControls.KPushLabelList.selectedClickHandler(this.lblListDevices_selectedClick);
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(630, 519);
            this.Controls.Add(this.kMenuStrip1);
            this.Controls.Add(this.panelNormalScreen);
            this.Controls.Add(this.panelSearchDevices);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(1920, 1160);
            this.MinimumSize = new System.Drawing.Size(600, 400);
            this.Name = "FrmMain";
            this.Resizable = false;
            this.ShowMaximize = false;
            this.Text = "TELVILOR APP";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmMain_FormClosed);
            this.Load += new System.EventHandler(this.FrmMain_Load);
            this.Controls.SetChildIndex(this.panelSearchDevices, 0);
            this.Controls.SetChildIndex(this.panelNormalScreen, 0);
            this.Controls.SetChildIndex(this.kMenuStrip1, 0);
            this.kMenuStrip1.ResumeLayout(false);
            this.kMenuStrip1.PerformLayout();
            this.panelSearchDevices.ResumeLayout(false);
            this.panelNormalScreen.ResumeLayout(false);
            this.panelMainScreen.ResumeLayout(false);
            this.panelCommonSettings.ResumeLayout(false);
            this.panelDeviceName.ResumeLayout(false);
            this.panelMessage.ResumeLayout(false);
            this.panelNothingFound.ResumeLayout(false);
            this.panelNothingFound.PerformLayout();
            this.panelDevicesList.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private KMain.KControls.KMenuStrip kMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem menuItemSearchDevices;
        private System.Windows.Forms.ToolStripMenuItem menuItemUploadConfiguration;
        private System.Windows.Forms.ToolStripMenuItem menuItemAbout;
        private System.Windows.Forms.Panel panelSearchDevices;
        private KMain.KControls.KButton btnSearchForDevices;
        private System.Windows.Forms.Panel panelNormalScreen;
        private System.Windows.Forms.Panel panelDevicesList;
        private KMain.KControls.KPushLabelList lstDevices;
        private System.Windows.Forms.Panel panelMainScreen;
        private System.Windows.Forms.Panel panelCommonSettings;
        private KMain.KControls.KLabel lblMACaddress;
        private KMain.KControls.KLabel kLabel3;
        private KMain.KControls.KLabel kLabel4;
        private KMain.KControls.KLabel kLabel5;
        private KMain.KControls.KEditIp txtGateway;
        private KMain.KControls.KLabel kLabel6;
        private KMain.KControls.KEditIp txtSubnet;
        private KMain.KControls.KLabel kLabel7;
        private KMain.KControls.KEditIp txtIP;
        private KMain.KControls.KLabel lblFirmwareVer;
        private KMain.KControls.KLabel kLabel23;
        private KMain.KControls.KLabel kLabel13;
        private KMain.KControls.KEdit txtPeerPort1;
        private KMain.KControls.KLabel kLabel1;
        private System.Windows.Forms.Panel panelDeviceName;
        private KMain.KControls.KEdit txtDeviceName;
        private KMain.KControls.KLabel kLabel2;
        private KMain.KControls.KButton btnUploadToDevice;
        private KMain.KControls.KButton btnSearchDevices;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.Panel panelMessage;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private KMain.KControls.KButton btnRemove;
        private System.Windows.Forms.Panel panelNothingFound;
        private System.Windows.Forms.Label label1;
        private KMain.KControls.KPushLabelList kPushLabelList1;
        private System.Windows.Forms.Label lblSettingsLink;
        private KMain.KControls.KMacEdit txtMacAdress;
        
    }
}
