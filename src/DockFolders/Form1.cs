/*
 * Hosts the tray icon and the popup folder menu from a hidden form, wiring the tray, the hotkey,
 * drag-and-drop and the keyboard to a FileMenu it owns. The constructor loads options into
 * DockMenu.CFG and then builds the tray icon, sounds and a one-second timer. Each tick of that
 * timer sends usage counters when due, sets the tray icon state, retries folder loading while the
 * menu is not ready, and expires the type-ahead buffer. Clicks, hotkeys and drags all go through
 * DockOpen, which expands the menu only while DockMenu.bReady is true. The settings dialog saves
 * its changes and can clear bReady, so the timer then reloads the folders.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Security.Permissions;
using System.Security.Principal;
using System.Reflection;
using System.Media;

namespace DockFolders
{
    public class Form1 : Form
    {
        public FileMenu DockMenu;

        /// <summary>
        /// One player is shared by the menu's inflate and deflate sounds.
        /// </summary>
        SoundPlayer sndplayr;

        /// <summary>
        /// Type-ahead text passed to DockMenu.ProcessKeyboard; it is cleared when
        /// iBufferKeyCountDown reaches zero or when a navigation key is pressed.
        /// </summary>
        string sBufferKey;
        /// <summary>
        /// Seconds, counted down by the timer, left before sBufferKey is cleared.
        /// </summary>
        int iBufferKeyCountDown;
        DateTime dLastTelemetry;
        /// <summary>
        /// Timer ticks left before the first menu item is highlighted after a hotkey opens the
        /// menu; zero means nothing is pending.
        /// </summary>
        int iPendingSelect;

        public HotKeys hk;
        /// <summary>
        /// SYSTRAY_CLICK counter value at the last telemetry send, used to tell whether the tray
        /// was clicked since then.
        /// </summary>
        long iLastClickCount;
        

    #region Form inits & config

        public Form1()
        {
            InitializeComponent();
            
            DockMenu = new FileMenu(this);

            // CFG is passed by ref so LoadOptions can replace the instance; when it returns false
            // the tip is shown.
            if (!DockMenu.CFG.LoadOptions(ref DockMenu.CFG))
            {
                Program.ShowTip();
            }
            // FileMenu set bReady from the default options. With DynamicLoad off in the settings
            // file the menu starts not ready, so the first timer ticks load the folders.
            DockMenu.bReady = DockMenu.CFG.DynamicLoad;

            Program.bMaster = DockMenu.CFG.Master;

            DockMenu.bHighQuality = DockMenu.CFG.HighQuality;
            GFuncs.SetStartup("DockFolders", DockMenu.CFG.LoadOnStartup);
            Log.SetLogLevel((Log.Config.LogLevels)DockMenu.CFG.LoggingLevel);
            UpdateControl.CheckVersion(DockMenu.CFG.CheckNewVersion, DockMenu.CFG.AutoUpdate, DockMenu.CFG.BetaTester);

            dLastTelemetry = DateTime.Now;
            iPendingSelect = 0;

            iLastClickCount = 0;
            sBufferKey = "";
            frmSettings = null;

            ContextMenu cm = new ContextMenu();

            MenuItem miAbout = new MenuItem();
            miAbout.Index = 0;
            miAbout.Text = "A&bout...";
            miAbout.Click += new EventHandler(toolStripMenuAbout_Click);

            MenuItem miSettings = new MenuItem();
            miSettings.Index = 1;
            miSettings.Text = "Set&tings";
            miSettings.Click += new EventHandler(toolStripMenuSettings_Click);

            MenuItem miClose = new MenuItem();
            miClose.Index = 2;
            miClose.Text = "E&xit";
            miClose.Click += new EventHandler(toolStripMenuExit_Click);

            cm.MenuItems.AddRange(new MenuItem[] { miAbout });
            cm.MenuItems.AddRange(new MenuItem[] { miSettings });
            cm.MenuItems.AddRange(new MenuItem[] { miClose });

            SysTray = new SystrayIcon(cm, new Func<Point, bool>(SystrayIcon_Click));
            string sCurrent = Assembly.GetExecutingAssembly().GetName().Version.Major.ToString();
            sCurrent = sCurrent + "." + Assembly.GetExecutingAssembly().GetName().Version.Minor.ToString();

            if (UpdateControl.bJustUpdated && !DockMenu.CFG.BetaTester)
            {
                SysTray.ShowNotification("DockFolders Just Updated!", "DockFolders has been sucesful updated to a new version " + sCurrent, false);
            }

            if (DockMenu.CFG.EnableDragDrop)
            {
                SysTray.EnableDragDrop = true;
            }

            hk = null;
            if (DockMenu.CFG.EnableHotKey)
            {
                hk = new HotKeys(this);
            }

            sndplayr = new SoundPlayer(Properties.Resources.spray);
            DockMenu.sndInflate = sndplayr;
            DockMenu.sndDeflate = sndplayr;
            // The ticks drive the telemetry, icon, buffer and tray logic below, so their timing is
            // in whole seconds.
            DockMenu.sndError = new SoundPlayer(Properties.Resources.error);

            Timer main_timer = new Timer();

            main_timer.Interval = 1000;
            main_timer.Tick += new EventHandler(TimerFunc);
            main_timer.Start();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            Hide();

            // The icon is hidden and shown again after the form hides itself.
            SysTray.Visible = false;
            SysTray.Visible = true;

            if (DockMenu.CFG.EnableDragDrop)
            {
                // The drag handlers below are always attached, but the form only receives drops
                // while AllowDrop is true.
                AllowDrop = true;
            }
            DragEnter += new DragEventHandler(Form1_DragEnter);
            DragDrop += new DragEventHandler(Form1_DragDrop);
            DragOver += new DragEventHandler(Form1_DragOver);
        }

        private void CheckStatusTelemetry()
        {
            // Called every second; returns early until the delay has passed since the last send.
            // If the tray was clicked since then, the delay drops from 86400 to 21600 seconds.
            int delay = 60 * 60 * 24; //Once a day
            if (iLastClickCount != Stats.GetCounter("SYSTRAY_CLICK")) {
                delay = 60 * 60 * 6; //Every 6 hours
            }

            if (DateTime.Now.Subtract(dLastTelemetry).TotalSeconds < delay)
            {
                return;
            }

            // The click count is stored only when counters are sent, so the shorter delay holds
            // until a send happens.
            iLastClickCount = Stats.GetCounter("SYSTRAY_CLICK");

            dLastTelemetry = DateTime.Now;
            Program.Tele.SendTelemetry("Counters", Stats.GetCounters().Replace("\r\n", ","));
            Log.logInfo("Counters:" + Stats.GetCounters().Replace("\r\n", ","));
        }

        /// <summary>
        /// Manage reception of systray icon clicks and updates the icon according to state
        /// </summary>
        private void ManageIconStatus()
        {
            try
            {
                // On the first tick while not ready, the icon switches to Loading. Later ticks
                // call LoadConfiguration when no build is running and DynamicLoad is off, so
                // loading is retried every second until bReady becomes true.
                if (!DockMenu.bReady)
                {
                    if (SysTray.CurrentStatus != SystrayIcon.Status.Loading)
                    {
                        SysTray.SetIcon(SystrayIcon.Status.Loading);
                    }
                    else if (!DockMenu.bBuildingMenu) //Just to re-load config if necessary
                    {
                        Log.logInfo("Idle loading status. Reloading configuration...");
                        if (!DockMenu.CFG.DynamicLoad)
                        {
                            DockMenu.LoadConfiguration();
                        }
                    }
                }
                else
                {
                    // Opened is shown only while this form has the foreground and the menu is
                    // visible; every other ready state shows Closed.
                    if ((GFuncs.GetForegroundWindow() == Handle) && DockMenu.bMenuVisible)
                    {
                        SysTray.SetIcon(SystrayIcon.Status.Opened);
                    }
                    else
                    {
                        SysTray.SetIcon(SystrayIcon.Status.Closed);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.logError(ex, "");
            }
        }

        private void ManageKeyboardBuffer()
        {
            try
            {

                // The hotkey sets this to 2, so item 0 is highlighted two ticks after the menu
                // opens, and only if the menu is still ready.
                if (iPendingSelect > 0) {
                    iPendingSelect--;
                    if (iPendingSelect == 0 && DockMenu.bReady) {
                        DockMenu.SetHighlightedItem(0, false);
                    }
                }

                // Keypresses set the countdown to 2, so the buffer clears one to two seconds after
                // the last typed character, depending on where in the tick it arrived.
                if (iBufferKeyCountDown > 0)
                {
                    iBufferKeyCountDown--;
                    if (iBufferKeyCountDown == 0)
                    {
                        Log.logInfo("Text buffer cleared");
                        sBufferKey = "";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.logError(ex, "");
            }
        }

        void TimerFunc(Object sender, EventArgs e)
        {
            CheckStatusTelemetry();                
            ManageIconStatus();
            ManageKeyboardBuffer();
            SysTray.TimerProc();
        }
        #endregion
        #region Menu Manage

        /// <summary>
        /// Opens the menu in position p
        /// </summary>
        /// <param name="p">Console position</param>
        void DockOpen(Point p)
        {
            // Nothing opens while folders are loading, and a second open is ignored while the menu
            // is visible.
            if (!DockMenu.bReady)
            {
                return;
            }
            
            if (!DockMenu.bMenuVisible)
            {
                DockMenu.SetOpeningPoint(p);
                // The tray's drag state is copied so the menu knows whether it is opening for a
                // drop.
                DockMenu.bDragInProgress = SystrayIcon.bDragInProgress;
                if (DockMenu.CFG.DynamicLoad)
                {
                    // With DynamicLoad on, folders are reloaded before every expand instead of
                    // once by the timer.
                    DockMenu.LoadConfiguration();
                }

                Stats.IncreaseCounter("SYSTRAY_EXPAND", 1);
                DockMenu.Expand(p);
            }
        }
        #endregion

        #region Real forcused processing messages
        private void Form1_DragEnter(object sender, DragEventArgs e)
        {
            // Bit 8 of KeyState is the Ctrl key: Ctrl-drag copies, a plain drag moves.
            if ((e.KeyState & 8) == 8)
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.Move;
            }
        }

        private void Form1_DragOver(object sender, DragEventArgs e)
        {                
            // Updates iLastHighlightedItem to the item under the cursor before the effect is
            // chosen from it.
            DockMenu.ProcessMouseMove(new Point(e.X, e.Y));

            if ((e.KeyState & 8) == 8)
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.Move;
            }

            int item = DockMenu.iLastHighlightedItem;

            // Folders keep the copy or move effect, ".exe" files get Link, and other files or
            // empty space refuse the drop. The extension test is case-sensitive, so ".EXE" gets
            // None.
            if (item != -1) {
                GRItem gr = (GRItem)DockMenu.MenuItems[item];
                string file = gr.sItemInfo;
                
                if (!gr.isFolder)
                {
                    if( Path.GetExtension(file) == ".exe" )
                    {
                        e.Effect = DragDropEffects.Link;
                    }
                    else
                    {
                        e.Effect = DragDropEffects.None;
                    }
                }
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void Form1_DragDrop(object sender, DragEventArgs e)
        {                
            // The target item is read before Collapse.
            int item = DockMenu.iLastHighlightedItem;
            Stats.IncreaseCounter("DRAGNDROP", 1);
            Log.logInfo("Drag & Drop files to item " + item);
            DockMenu.Collapse();

            bool bMove = true;
            if ((e.KeyState & 8) == 8)
            {
                bMove = false;
            }

            // Text and other data that are not files are ignored.
            if (item != -1 && e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);

                GRItem gr = (GRItem)DockMenu.MenuItems[item];
                string file = gr.sItemInfo;

                if (gr.isFolder)
                {
                    bool bError = false;
                    int iCount = 0;
                    // Each file is handled on its own, so one failure does not stop the others.
                    // File.Copy does not overwrite, so a name that already exists in the folder
                    // throws; that file counts as an error and its source is not deleted.
                    foreach (string s in files)
                    {
                        try
                        {

                            File.Copy(s, file + "\\" + Path.GetFileName(s));

                            // A move is a copy followed by a delete of the source, done only after
                            // the copy succeeds.
                            if (bMove)
                            {
                                File.Delete(s);
                            }

                            iCount++;
                        }
                        catch (Exception ex)
                        {
                            Log.logError(ex, "");
                            bError = true;
                        }
                    }

                    // Any single failure shows the error notice, even when other files were moved
                    // or copied; iCount then goes unreported.
                    if( bError)
                    {
                        SysTray.ShowNotification("Drag & Drop Error", "Operation was not completed because copy or move error", true);
                    }
                    else
                    {
                        if (bMove)
                        {
                            SysTray.ShowNotification("Drag & Drop done", iCount + " sucesful moved to folder [" + file + "]", false);
                        }
                        else
                        {
                            SysTray.ShowNotification("Drag & Drop done", iCount + " sucesful copied to folder [" + file + "]", false);
                        }
                    }
                }
                else if (Path.GetExtension(file) == ".exe")
                {
                    // Only the first dropped path is passed to the program; other dropped files
                    // are ignored.
                    GFuncs.Execute(file, files[0]);
                }
                else
                {
                    Log.logInfo("Drop ignored over file " + file);
                }
                
            }
        }

        private bool SystrayIcon_Click( Point pClick )
        {
            // Returning false tells SystrayIcon the click was not handled while folders are still
            // loading.
            if (!DockMenu.bReady)
            {
                return false;
            }

            if (!DockMenu.bMenuVisible)
            {
                Point p = DockMenu.RealMousePos(pClick);
                p = pClick;
                DockOpen(p);
                // The tip is shown, and flagged not to be shown again, when the click point is
                // above the bottom of the primary screen's working area.
                if (p.Y < Screen.PrimaryScreen.WorkingArea.Height)
                {
                    Program.ShowTip();
                    Program.bNotShowTipAgain = true;
                }
            }


            return true;
        }

        private void Form1_Leave(object sender, EventArgs e)
        {
            if (!DockMenu.bReady)
            {
                return;
            }

            DockMenu.Collapse();
            SysTray.SetIcon(SystrayIcon.Status.Closed);
        }

        Settings frmSettings;
        SystrayIcon SysTray;

        /// <summary>
        /// Manage settings form to user changes options on configuration
        /// </summary>
        void ManageSettingsForm()
        {
            Log.logInfo("Launching settings...");
            Stats.IncreaseCounter("CHANGESETTINGS", 1);
            // Keeps a copy of the folder list so a change made in the dialog can be detected after
            // it closes.
            string[] oldfolders = Array.ConvertAll(DockMenu.CFG.SourceFolders, delegate(string s) { return s; });

            DockMenu.CFG.Master = Program.bMaster;
            // While frmSettings is non-null the Settings menu item does nothing, which stops a
            // second dialog from opening.
            frmSettings = new Settings(ref DockMenu);

            frmSettings.ShowDialog();
            // Options are saved after the dialog closes, whatever the dialog returned. Double
            // quotes in the JSON are turned into backticks before sending.
            DockMenu.CFG.SaveOptions(DockMenu.CFG);
            Program.Tele.SendTelemetry("Settings", DockMenu.CFG.GetJSONSerialized().Replace('"', '`'));

            // With DynamicLoad off the folders are loaded only once, so a changed folder list
            // clears bReady and the timer reloads them. With DynamicLoad on, the next open reloads
            // them anyway.
            if ((!oldfolders.SequenceEqual(DockMenu.CFG.SourceFolders)) && (!DockMenu.CFG.DynamicLoad))
            {
                DockMenu.bReady = false;
                DockMenu.bSendPerformance = true;
                Log.logInfo("Settings folders changed. Reparse folders signaled...");
                SysTray.SetIcon(SystrayIcon.Status.Loading);
            }

            DockMenu.CalculatePositions(0);
            GFuncs.SetStartup("DockFolders", DockMenu.CFG.LoadOnStartup);

            // The hotkey object is created or dropped to match the new option; WndProc skips
            // hotkey handling while hk is null.
            if (DockMenu.CFG.EnableHotKey == true)
            {
                if (hk == null)
                {
                    hk = new HotKeys(this);
                }
            }
            else
            {
                if (hk != null)
                {
                    hk = null;
                }
            }

            AllowDrop = DockMenu.CFG.EnableDragDrop;
            SysTray.EnableDragDrop = DockMenu.CFG.EnableDragDrop;
            frmSettings = null;
        }

        private void toolStripMenuSettings_Click(object sender, EventArgs e)
        {
            if (frmSettings == null)
            {
                ManageSettingsForm();
            }
        }

        private void toolStripMenuExit_Click(object sender, EventArgs e)
        {
            //Finish
            Log.logInfo("User clicks exit. Finishing...");
            Application.Exit();
        }

        private void toolStripMenuAbout_Click(object sender, EventArgs e)
        {
            AboutBox1 frmAbout = new AboutBox1();
            Stats.IncreaseCounter("ABOUTBOX", 1);
            frmAbout.ShowDialog();
        }
        #endregion

        #region Cursor block  K_UP = 38, K_RIGHT = 39, K_DOWN = 40, K_LEFT = 37
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {         
            // Casting to byte keeps the key code and drops the Shift, Ctrl and Alt bits, so
            // Ctrl+Left is still treated as Left (37). Returning false lets the key go on to
            // normal handling.
            Keys key = (Keys)((byte)keyData);
            if (key >= Keys.Left && key <= Keys.Down)
            {
                // Arrow navigation ends any type-ahead search in progress.
                iBufferKeyCountDown = 0;
                sBufferKey = "";
                DockMenu.ProcessArrowKey(((Byte)keyData));
            }
            return false;
        }

        private void Form1_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                DockMenu.ProcessEnterKey();
                iBufferKeyCountDown = 0;
                sBufferKey = "";
                Stats.IncreaseCounter("KEY_INTRO", 1);
                return;
            }

            // Escape (27) and Backspace (8) both clear the search and go to ProcessEscKey.
            if (e.KeyChar == (char)27 || e.KeyChar == (char)8)
            {
                iBufferKeyCountDown = 0;
                sBufferKey = "";
                DockMenu.ProcessEscKey();
                return;
            }

            // Characters typed within the countdown build up a prefix, for example "d" then "o"
            // searches for "do"; each new key restarts the two-tick countdown.
            sBufferKey = sBufferKey + e.KeyChar.ToString();
            iBufferKeyCountDown = 2;
            DockMenu.ProcessKeyboard(sBufferKey);
            Log.logText("Searching for [" + sBufferKey + "]");
        }
        #endregion

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            SysTray.Dismount();
        }     

        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref Message m)
        {
            if (hk != null)
            {
                // The hotkey message is swallowed only while EnableHotKey is on; otherwise it goes
                // to base.WndProc.
                if (m.Msg == hk.WM_HOTKEYPRESS)
                {
                    if (DockMenu.CFG.EnableHotKey)
                    {
                        Stats.IncreaseCounter("HOTKEYPRESS", 1);
                        try
                        {
                            if ((!DockMenu.bMenuVisible) && DockMenu.bReady)
                            {
                                // Reopens at the last point the menu was shown, since a hotkey has
                                // no click position.
                                DockOpen(DockMenu.pLastDeployPoint);
                                // Asks ManageKeyboardBuffer to highlight the first item two ticks
                                // later.
                                iPendingSelect = 2;
                            }
                            else
                            {
                                Log.logWarning("DockFolders window already open processing hotkey");
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.logError(ex, "Processing HotKey");
                        }
                        return;
                    }
                }
            }
            
            base.WndProc(ref m);
        }
        
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the timer, tray icon and sound players
            // are not added to it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;

        private void InitializeComponent()
        {
            this.SuspendLayout();

            AutoScaleDimensions = new SizeF(6F,13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800,844);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Name = "Form1";
            Text = "ToobarHolder";
            Load += new EventHandler(Form1_Load);

            KeyPress += new KeyPressEventHandler(Form1_KeyPress);

            Leave += new EventHandler(Form1_Leave);

            // Mono's Application.Exit raises FormClosing but never FormClosed: the icon is
            // dismounted as the form starts to close, once, on Windows and under Mono.
            FormClosing += (sender, e) => Form1_FormClosed(sender, new FormClosedEventArgs(e.CloseReason));

            ResumeLayout(false);
        }
    }
}
