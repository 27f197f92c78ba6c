namespace DockFolders
{
    partial class Settings
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Settings));
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.btnOptions = new System.Windows.Forms.Button();
            this.btnDeleteFolder = new System.Windows.Forms.Button();
            this.btnAddFolder = new System.Windows.Forms.Button();
            this.listView1 = new System.Windows.Forms.ListView();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.chkHideInfoFiles = new System.Windows.Forms.CheckBox();
            this.chkHideSystem = new System.Windows.Forms.CheckBox();
            this.chkBeta = new System.Windows.Forms.CheckBox();
            this.chkDragDrop = new System.Windows.Forms.CheckBox();
            this.chkAutoNativate = new System.Windows.Forms.CheckBox();
            this.chkFavorites = new System.Windows.Forms.CheckBox();
            this.chkAutoUpdate = new System.Windows.Forms.CheckBox();
            this.chkHotKey = new System.Windows.Forms.CheckBox();
            this.chkCheckUpdates = new System.Windows.Forms.CheckBox();
            this.chkSound = new System.Windows.Forms.CheckBox();
            this.chkProperties = new System.Windows.Forms.CheckBox();
            this.chkStartup = new System.Windows.Forms.CheckBox();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnCool = new System.Windows.Forms.Button();
            this.btnFast = new System.Windows.Forms.Button();
            this.chkDynamicShadow = new System.Windows.Forms.CheckBox();
            this.trackSeparation = new System.Windows.Forms.TrackBar();
            this.label7 = new System.Windows.Forms.Label();
            this.trackFonSize = new System.Windows.Forms.TrackBar();
            this.label6 = new System.Windows.Forms.Label();
            this.comboFont = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.trackMagnify = new System.Windows.Forms.TrackBar();
            this.label4 = new System.Windows.Forms.Label();
            this.trackShadow = new System.Windows.Forms.TrackBar();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.trackAnimation = new System.Windows.Forms.TrackBar();
            this.label2 = new System.Windows.Forms.Label();
            this.trackCurve = new System.Windows.Forms.TrackBar();
            this.chkEnableTooltips = new System.Windows.Forms.CheckBox();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackSeparation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackFonSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackMagnify)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackShadow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackAnimation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackCurve)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSave.Location = new System.Drawing.Point(244, 235);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(99, 37);
            this.btnSave.TabIndex = 3;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(139, 236);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(99, 36);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Location = new System.Drawing.Point(1, 4);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(479, 227);
            this.tabControl1.TabIndex = 15;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.Color.Transparent;
            this.tabPage1.Controls.Add(this.btnOptions);
            this.tabPage1.Controls.Add(this.btnDeleteFolder);
            this.tabPage1.Controls.Add(this.btnAddFolder);
            this.tabPage1.Controls.Add(this.listView1);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(471, 201);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Folders";
            // 
            // btnOptions
            // 
            this.btnOptions.BackColor = System.Drawing.Color.Transparent;
            this.btnOptions.Enabled = false;
            this.btnOptions.FlatAppearance.BorderSize = 2;
            this.btnOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnOptions.Image")));
            this.btnOptions.Location = new System.Drawing.Point(411, 151);
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Size = new System.Drawing.Size(54, 44);
            this.btnOptions.TabIndex = 5;
            this.btnOptions.UseVisualStyleBackColor = false;
            this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
            // 
            // btnDeleteFolder
            // 
            this.btnDeleteFolder.Enabled = false;
            this.btnDeleteFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDeleteFolder.Location = new System.Drawing.Point(411, 56);
            this.btnDeleteFolder.Name = "btnDeleteFolder";
            this.btnDeleteFolder.Size = new System.Drawing.Size(54, 44);
            this.btnDeleteFolder.TabIndex = 3;
            this.btnDeleteFolder.Text = "-";
            this.btnDeleteFolder.UseVisualStyleBackColor = true;
            this.btnDeleteFolder.Click += new System.EventHandler(this.btnDeleteFolder_Click);
            // 
            // btnAddFolder
            // 
            this.btnAddFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddFolder.Location = new System.Drawing.Point(411, 6);
            this.btnAddFolder.Name = "btnAddFolder";
            this.btnAddFolder.Size = new System.Drawing.Size(54, 44);
            this.btnAddFolder.TabIndex = 4;
            this.btnAddFolder.Text = "+";
            this.btnAddFolder.UseVisualStyleBackColor = true;
            this.btnAddFolder.Click += new System.EventHandler(this.btnAddFolder_Click);
            // 
            // listView1
            // 
            this.listView1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listView1.HideSelection = false;
            this.listView1.LabelEdit = true;
            this.listView1.Location = new System.Drawing.Point(6, 6);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.ShowGroups = false;
            this.listView1.Size = new System.Drawing.Size(399, 189);
            this.listView1.TabIndex = 2;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.List;
            this.listView1.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listView1_AfterLabelEdit);
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.Color.Transparent;
            this.tabPage2.Controls.Add(this.chkEnableTooltips);
            this.tabPage2.Controls.Add(this.chkHideInfoFiles);
            this.tabPage2.Controls.Add(this.chkHideSystem);
            this.tabPage2.Controls.Add(this.chkBeta);
            this.tabPage2.Controls.Add(this.chkDragDrop);
            this.tabPage2.Controls.Add(this.chkAutoNativate);
            this.tabPage2.Controls.Add(this.chkFavorites);
            this.tabPage2.Controls.Add(this.chkAutoUpdate);
            this.tabPage2.Controls.Add(this.chkHotKey);
            this.tabPage2.Controls.Add(this.chkCheckUpdates);
            this.tabPage2.Controls.Add(this.chkSound);
            this.tabPage2.Controls.Add(this.chkProperties);
            this.tabPage2.Controls.Add(this.chkStartup);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(471, 201);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Options";
            // 
            // chkHideInfoFiles
            // 
            this.chkHideInfoFiles.AutoSize = true;
            this.chkHideInfoFiles.Location = new System.Drawing.Point(259, 121);
            this.chkHideInfoFiles.Name = "chkHideInfoFiles";
            this.chkHideInfoFiles.Size = new System.Drawing.Size(101, 17);
            this.chkHideInfoFiles.TabIndex = 26;
            this.chkHideInfoFiles.Text = "Hide config files";
            this.chkHideInfoFiles.UseVisualStyleBackColor = true;
            // 
            // chkHideSystem
            // 
            this.chkHideSystem.AutoSize = true;
            this.chkHideSystem.Location = new System.Drawing.Point(259, 143);
            this.chkHideSystem.Name = "chkHideSystem";
            this.chkHideSystem.Size = new System.Drawing.Size(117, 17);
            this.chkHideSystem.TabIndex = 25;
            this.chkHideSystem.Text = "Hide system folders";
            this.chkHideSystem.UseVisualStyleBackColor = true;
            // 
            // chkBeta
            // 
            this.chkBeta.AutoSize = true;
            this.chkBeta.Location = new System.Drawing.Point(24, 143);
            this.chkBeta.Name = "chkBeta";
            this.chkBeta.Size = new System.Drawing.Size(109, 17);
            this.chkBeta.TabIndex = 24;
            this.chkBeta.Text = "Get beta versions";
            this.chkBeta.UseVisualStyleBackColor = true;
            this.chkBeta.CheckedChanged += new System.EventHandler(this.chkBeta_CheckedChanged);
            // 
            // chkDragDrop
            // 
            this.chkDragDrop.AutoSize = true;
            this.chkDragDrop.Location = new System.Drawing.Point(259, 100);
            this.chkDragDrop.Name = "chkDragDrop";
            this.chkDragDrop.Size = new System.Drawing.Size(118, 17);
            this.chkDragDrop.TabIndex = 23;
            this.chkDragDrop.Text = "Enable drag && Drop";
            this.chkDragDrop.UseVisualStyleBackColor = true;
            // 
            // chkAutoNativate
            // 
            this.chkAutoNativate.AutoSize = true;
            this.chkAutoNativate.Location = new System.Drawing.Point(259, 54);
            this.chkAutoNativate.Name = "chkAutoNativate";
            this.chkAutoNativate.Size = new System.Drawing.Size(102, 17);
            this.chkAutoNativate.TabIndex = 22;
            this.chkAutoNativate.Text = "Auto Navigation";
            this.chkAutoNativate.UseVisualStyleBackColor = true;
            this.chkAutoNativate.CheckedChanged += new System.EventHandler(this.chkAutoNativate_CheckedChanged_1);
            this.chkAutoNativate.CheckedChanged += new System.EventHandler(this.chkAutoNativate_CheckedChanged);
            // 
            // chkFavorites
            // 
            this.chkFavorites.AutoSize = true;
            this.chkFavorites.Location = new System.Drawing.Point(259, 77);
            this.chkFavorites.Name = "chkFavorites";
            this.chkFavorites.Size = new System.Drawing.Size(99, 17);
            this.chkFavorites.TabIndex = 21;
            this.chkFavorites.Text = "Show Favorites";
            this.chkFavorites.UseVisualStyleBackColor = true;
            // 
            // chkAutoUpdate
            // 
            this.chkAutoUpdate.AutoSize = true;
            this.chkAutoUpdate.Location = new System.Drawing.Point(24, 121);
            this.chkAutoUpdate.Name = "chkAutoUpdate";
            this.chkAutoUpdate.Size = new System.Drawing.Size(161, 17);
            this.chkAutoUpdate.TabIndex = 20;
            this.chkAutoUpdate.Text = "Auto update to new versions";
            this.chkAutoUpdate.UseVisualStyleBackColor = true;
            this.chkAutoUpdate.CheckedChanged += new System.EventHandler(this.chkAutoUpdate_CheckedChanged);
            // 
            // chkHotKey
            // 
            this.chkHotKey.AutoSize = true;
            this.chkHotKey.Location = new System.Drawing.Point(24, 55);
            this.chkHotKey.Name = "chkHotKey";
            this.chkHotKey.Size = new System.Drawing.Size(160, 17);
            this.chkHotKey.TabIndex = 19;
            this.chkHotKey.Text = "Enable hotkey (shift+ctrl+F1)";
            this.chkHotKey.UseVisualStyleBackColor = true;
            // 
            // chkCheckUpdates
            // 
            this.chkCheckUpdates.AutoSize = true;
            this.chkCheckUpdates.Location = new System.Drawing.Point(24, 99);
            this.chkCheckUpdates.Name = "chkCheckUpdates";
            this.chkCheckUpdates.Size = new System.Drawing.Size(135, 17);
            this.chkCheckUpdates.TabIndex = 18;
            this.chkCheckUpdates.Text = "Check version updates";
            this.chkCheckUpdates.UseVisualStyleBackColor = true;
            this.chkCheckUpdates.CheckedChanged += new System.EventHandler(this.chkCheckUpdates_CheckedChanged);
            // 
            // chkSound
            // 
            this.chkSound.AutoSize = true;
            this.chkSound.Location = new System.Drawing.Point(259, 33);
            this.chkSound.Name = "chkSound";
            this.chkSound.Size = new System.Drawing.Size(93, 17);
            this.chkSound.TabIndex = 17;
            this.chkSound.Text = "Enable Sound";
            this.chkSound.UseVisualStyleBackColor = true;
            // 
            // chkProperties
            // 
            this.chkProperties.AutoSize = true;
            this.chkProperties.Location = new System.Drawing.Point(24, 78);
            this.chkProperties.Name = "chkProperties";
            this.chkProperties.Size = new System.Drawing.Size(154, 17);
            this.chkProperties.TabIndex = 16;
            this.chkProperties.Text = "Right click properties menu";
            this.chkProperties.UseVisualStyleBackColor = true;
            // 
            // chkStartup
            // 
            this.chkStartup.AutoSize = true;
            this.chkStartup.Location = new System.Drawing.Point(24, 33);
            this.chkStartup.Name = "chkStartup";
            this.chkStartup.Size = new System.Drawing.Size(100, 17);
            this.chkStartup.TabIndex = 15;
            this.chkStartup.Text = "Load on startup";
            this.chkStartup.UseVisualStyleBackColor = true;
            // 
            // tabPage3
            // 
            this.tabPage3.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabPage3.Controls.Add(this.groupBox1);
            this.tabPage3.Controls.Add(this.chkDynamicShadow);
            this.tabPage3.Controls.Add(this.trackSeparation);
            this.tabPage3.Controls.Add(this.label7);
            this.tabPage3.Controls.Add(this.trackFonSize);
            this.tabPage3.Controls.Add(this.label6);
            this.tabPage3.Controls.Add(this.comboFont);
            this.tabPage3.Controls.Add(this.label5);
            this.tabPage3.Controls.Add(this.trackMagnify);
            this.tabPage3.Controls.Add(this.label4);
            this.tabPage3.Controls.Add(this.trackShadow);
            this.tabPage3.Controls.Add(this.label3);
            this.tabPage3.Controls.Add(this.label1);
            this.tabPage3.Controls.Add(this.trackAnimation);
            this.tabPage3.Controls.Add(this.label2);
            this.tabPage3.Controls.Add(this.trackCurve);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(471, 201);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Style";
            this.tabPage3.Click += new System.EventHandler(this.tabPage3_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnCool);
            this.groupBox1.Controls.Add(this.btnFast);
            this.groupBox1.Location = new System.Drawing.Point(23, 138);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(195, 58);
            this.groupBox1.TabIndex = 28;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Presets";
            // 
            // btnCool
            // 
            this.btnCool.Location = new System.Drawing.Point(97, 19);
            this.btnCool.Name = "btnCool";
            this.btnCool.Size = new System.Drawing.Size(74, 32);
            this.btnCool.TabIndex = 27;
            this.btnCool.Text = "cool";
            this.btnCool.UseVisualStyleBackColor = true;
            this.btnCool.Click += new System.EventHandler(this.btnCool_Click);
            // 
            // btnFast
            // 
            this.btnFast.Location = new System.Drawing.Point(17, 19);
            this.btnFast.Name = "btnFast";
            this.btnFast.Size = new System.Drawing.Size(74, 32);
            this.btnFast.TabIndex = 25;
            this.btnFast.Text = "fast";
            this.btnFast.UseVisualStyleBackColor = true;
            this.btnFast.Click += new System.EventHandler(this.btnFast_Click);
            // 
            // chkDynamicShadow
            // 
            this.chkDynamicShadow.AutoSize = true;
            this.chkDynamicShadow.Location = new System.Drawing.Point(332, 165);
            this.chkDynamicShadow.Name = "chkDynamicShadow";
            this.chkDynamicShadow.Size = new System.Drawing.Size(109, 17);
            this.chkDynamicShadow.TabIndex = 24;
            this.chkDynamicShadow.Text = "Dynamic Shadow";
            this.chkDynamicShadow.UseVisualStyleBackColor = true;
            this.chkDynamicShadow.CheckedChanged += new System.EventHandler(this.chkDynamicShadow_CheckedChanged);
            // 
            // trackSeparation
            // 
            this.trackSeparation.BackColor = System.Drawing.Color.WhiteSmoke;
            this.trackSeparation.LargeChange = 2;
            this.trackSeparation.Location = new System.Drawing.Point(77, 95);
            this.trackSeparation.Maximum = 65;
            this.trackSeparation.Minimum = 5;
            this.trackSeparation.Name = "trackSeparation";
            this.trackSeparation.Size = new System.Drawing.Size(136, 45);
            this.trackSeparation.TabIndex = 14;
            this.trackSeparation.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackSeparation.Value = 10;
            this.trackSeparation.Scroll += new System.EventHandler(this.trackBar2_Scroll);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(22, 57);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(52, 13);
            this.label7.TabIndex = 23;
            this.label7.Text = "Font size:";
            // 
            // trackFonSize
            // 
            this.trackFonSize.BackColor = System.Drawing.Color.WhiteSmoke;
            this.trackFonSize.LargeChange = 2;
            this.trackFonSize.Location = new System.Drawing.Point(77, 57);
            this.trackFonSize.Maximum = 22;
            this.trackFonSize.Minimum = 8;
            this.trackFonSize.Name = "trackFonSize";
            this.trackFonSize.Size = new System.Drawing.Size(136, 45);
            this.trackFonSize.TabIndex = 22;
            this.trackFonSize.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackFonSize.Value = 22;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(19, 24);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(55, 13);
            this.label6.TabIndex = 21;
            this.label6.Text = "Font face:";
            // 
            // comboFont
            // 
            this.comboFont.FormattingEnabled = true;
            this.comboFont.Location = new System.Drawing.Point(77, 21);
            this.comboFont.Name = "comboFont";
            this.comboFont.Size = new System.Drawing.Size(133, 21);
            this.comboFont.TabIndex = 20;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(279, 97);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(47, 13);
            this.label5.TabIndex = 19;
            this.label5.Text = "Magnify:";
            // 
            // trackMagnify
            // 
            this.trackMagnify.BackColor = System.Drawing.Color.WhiteSmoke;
            this.trackMagnify.LargeChange = 2;
            this.trackMagnify.Location = new System.Drawing.Point(332, 97);
            this.trackMagnify.Maximum = 14;
            this.trackMagnify.Name = "trackMagnify";
            this.trackMagnify.Size = new System.Drawing.Size(128, 45);
            this.trackMagnify.TabIndex = 18;
            this.trackMagnify.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackMagnify.Value = 10;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(277, 138);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(49, 13);
            this.label4.TabIndex = 17;
            this.label4.Text = "Shadow:";
            this.label4.Click += new System.EventHandler(this.label4_Click);
            // 
            // trackShadow
            // 
            this.trackShadow.BackColor = System.Drawing.Color.WhiteSmoke;
            this.trackShadow.LargeChange = 2;
            this.trackShadow.Location = new System.Drawing.Point(332, 136);
            this.trackShadow.Maximum = 20;
            this.trackShadow.Name = "trackShadow";
            this.trackShadow.Size = new System.Drawing.Size(128, 45);
            this.trackShadow.TabIndex = 16;
            this.trackShadow.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackShadow.Value = 10;
            this.trackShadow.Scroll += new System.EventHandler(this.trackBar3_Scroll);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(13, 95);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(61, 13);
            this.label3.TabIndex = 15;
            this.label3.Text = "Separation:";
            this.label3.Click += new System.EventHandler(this.label3_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(270, 60);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 13);
            this.label1.TabIndex = 13;
            this.label1.Text = "Animation:";
            this.label1.Click += new System.EventHandler(this.label1_Click_2);
            // 
            // trackAnimation
            // 
            this.trackAnimation.BackColor = System.Drawing.Color.WhiteSmoke;
            this.trackAnimation.LargeChange = 2;
            this.trackAnimation.Location = new System.Drawing.Point(332, 59);
            this.trackAnimation.Maximum = 20;
            this.trackAnimation.Minimum = 1;
            this.trackAnimation.Name = "trackAnimation";
            this.trackAnimation.Size = new System.Drawing.Size(128, 45);
            this.trackAnimation.TabIndex = 12;
            this.trackAnimation.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackAnimation.Value = 10;
            this.trackAnimation.Scroll += new System.EventHandler(this.trackBar1_Scroll_1);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(286, 21);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(38, 13);
            this.label2.TabIndex = 11;
            this.label2.Text = "Curve:";
            // 
            // trackCurve
            // 
            this.trackCurve.BackColor = System.Drawing.Color.WhiteSmoke;
            this.trackCurve.Location = new System.Drawing.Point(332, 21);
            this.trackCurve.Maximum = 90;
            this.trackCurve.Name = "trackCurve";
            this.trackCurve.Size = new System.Drawing.Size(128, 45);
            this.trackCurve.TabIndex = 10;
            this.trackCurve.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackCurve.Value = 70;
            this.trackCurve.Scroll += new System.EventHandler(this.trackCurve_Scroll);
            // 
            // chkEnableTooltips
            // 
            this.chkEnableTooltips.AutoSize = true;
            this.chkEnableTooltips.Location = new System.Drawing.Point(259, 166);
            this.chkEnableTooltips.Name = "chkEnableTooltips";
            this.chkEnableTooltips.Size = new System.Drawing.Size(95, 17);
            this.chkEnableTooltips.TabIndex = 27;
            this.chkEnableTooltips.Text = "Enable tooltips";
            this.chkEnableTooltips.UseVisualStyleBackColor = true;
            // 
            // Settings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(482, 281);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Settings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DockFolders preferences...";
            this.Load += new System.EventHandler(this.Settings_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackSeparation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackFonSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackMagnify)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackShadow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackAnimation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackCurve)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.Button btnDeleteFolder;
        private System.Windows.Forms.Button btnAddFolder;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.CheckBox chkAutoNativate;
        private System.Windows.Forms.CheckBox chkFavorites;
        private System.Windows.Forms.CheckBox chkAutoUpdate;
        private System.Windows.Forms.CheckBox chkHotKey;
        private System.Windows.Forms.CheckBox chkCheckUpdates;
        private System.Windows.Forms.CheckBox chkSound;
        private System.Windows.Forms.CheckBox chkProperties;
        private System.Windows.Forms.CheckBox chkStartup;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TrackBar trackCurve;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TrackBar trackAnimation;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TrackBar trackSeparation;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TrackBar trackShadow;
        private System.Windows.Forms.CheckBox chkBeta;
        private System.Windows.Forms.CheckBox chkDragDrop;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TrackBar trackMagnify;
        private System.Windows.Forms.CheckBox chkHideSystem;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TrackBar trackFonSize;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox comboFont;
        private System.Windows.Forms.Button btnOptions;
        private System.Windows.Forms.CheckBox chkDynamicShadow;
        private System.Windows.Forms.CheckBox chkHideInfoFiles;
        private System.Windows.Forms.Button btnCool;
        private System.Windows.Forms.Button btnFast;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox chkEnableTooltips;
    }
}
