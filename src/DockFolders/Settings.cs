/*
 * Runs a modal preferences dialog that edits the dock's Config. Settings_Load fills the folder
 * list and the controls from CFG. User actions change only the controls and the private
 * ConfiguredFolders list, and SaveValues copies everything back into CFG when Save is pressed.
 * ConfiguredFolders keeps the full stored entry for each folder, while listView1 shows only the
 * text before the first '|', so a list index must address the same folder in both. Several
 * checkbox handlers keep related options consistent, and CheckLimits recomputes which controls are
 * enabled after each change that affects them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;


namespace DockFolders
{
    public partial class Settings : Form
    {

        /// <summary>
        /// Menu object from the caller, kept so it can be handed on to frmFolderOptions.
        /// </summary>
        FileMenu DockFile;
        /// <summary>
        /// Read by LoadValues and written on this form only by SaveValues.
        /// </summary>
        Config CFG; 
        /// <summary>
        /// Working copy of CFG.SourceFolders; each add, remove and replace here touches the same
        /// position as in listView1 so their indices stay aligned.
        /// </summary>
        private List<string> ConfiguredFolders;
        /// <summary>
        /// Folder cap checked by CheckLimits.
        /// </summary>
        private const int MAXCONFIGFOLDERS=9;

        /// <summary>
        /// Only stores the menu and its CFG; the controls are filled later, in the Load event.
        /// </summary>
        public Settings(ref FileMenu fm)
        {
            InitializeComponent();
            DockFile = fm;
            CFG = fm.CFG;
            ConfiguredFolders = new List<string>();
        }

        public void SetToolTip()
        {
            // One ToolTip serves every control: a tip appears after 1000 ms, stays 3000 ms, and
            // reappears 500 ms after moving to another control; ShowAlways lets tips show while
            // the form is not active.
            ToolTip toolTip = new ToolTip()
            {
                AutoPopDelay = 3000, InitialDelay = 1000, ReshowDelay = 500,
                ShowAlways = true
            };
            toolTip.SetToolTip(this.chkStartup, "Load DockFolders on system startup");
            toolTip.SetToolTip(this.chkProperties, "Open system properties menu on right click");
            toolTip.SetToolTip(this.chkSound, "Make a sound when folders is expanded");
            toolTip.SetToolTip(this.chkHotKey, "Enable open menu with hotkey");
            toolTip.SetToolTip(this.chkCheckUpdates, "Check online for a new versions");
            toolTip.SetToolTip(this.chkAutoUpdate, "Autoupdate to new versions when available"); 
            toolTip.SetToolTip(this.chkFavorites, "Add automatically the most selected items"); 
            toolTip.SetToolTip(this.chkAutoNativate, "Expand folders without click");
            toolTip.SetToolTip(this.chkBeta, "Update to beta (newer) version");
            toolTip.SetToolTip(this.chkDragDrop, "Enable drag n drop files to DockFolders");
            toolTip.SetToolTip(this.chkHideInfoFiles, "Don't show special system files");
            toolTip.SetToolTip(this.chkHideSystem, "Don't show system folders");
            toolTip.SetToolTip(this.btnAddFolder, "Add a new folder to DockFolders");
            toolTip.SetToolTip(this.btnOptions, "Set options for selected folder");
            toolTip.SetToolTip(this.btnDeleteFolder, "Delete selected folder from DockFolders");
            toolTip.SetToolTip(this.trackCurve, "Fan menu view angle inclination");
            toolTip.SetToolTip(this.trackAnimation, "Animation level in manual mode");
            toolTip.SetToolTip(this.trackMagnify, "Magnify effect when mouse is over");
            toolTip.SetToolTip(this.trackShadow, "Shadow displacement (0=noshadow)");
            toolTip.SetToolTip(this.trackSeparation, "Separation between columns");
            toolTip.SetToolTip(this.chkEnableTooltips, "Show toolips in folders or folders");
        }


        public void LoadValues()
        {
            try
            {
                for (int i = 0; i < CFG.SourceFolders.Length; i++)
                {
                    ConfiguredFolders.Add(CFG.SourceFolders[i]);
                    // Entries may hold several '|'-separated parts; for an entry "A|B" the list
                    // shows "A", while the full string stays in ConfiguredFolders for saving.
                    var folders = CFG.SourceFolders[i].Split('|');
                    listView1.Items.Add(folders[0]);
                }
                listView1.FullRowSelect = true;
                // Preselecting the first folder raises SelectedIndexChanged, which enables Delete
                // and Options from the start.
                listView1.Items[0].Selected = true;
                listView1.Select();
                // Double-clicking an item opens the same options dialog as btnOptions.
                listView1.MouseDoubleClick += listView1_MouseDoubleClick;
                chkStartup.Checked = CFG.LoadOnStartup;
                chkProperties.Checked = CFG.EnableContextMenu;
                chkSound.Checked = CFG.Sound;
                chkHotKey.Checked = CFG.EnableHotKey;
                chkFavorites.Checked = CFG.EnableFavorites;
                chkAutoNativate.Checked = CFG.AutoNavigate;
                chkCheckUpdates.Checked=CFG.CheckNewVersion;
                chkAutoUpdate.Checked = CFG.AutoUpdate;
                chkBeta.Checked = CFG.BetaTester;
                chkDragDrop.Checked=CFG.EnableDragDrop;
                chkHideSystem.Checked=CFG.IgnoreSystemFolders;
                chkHideInfoFiles.Checked=CFG.IgnoreInfoFiles;
                chkEnableTooltips.Checked=CFG.EnableTooltips;
                
                // Lists every installed font family name so the saved CFG.LabelFontFace can be
                // matched against it.
                var fonts = System.Drawing.FontFamily.Families.Select(f => f.Name).ToList();
                 foreach (var font in fonts) comboFont.Items.Add(font);
                comboFont.Text=CFG.LabelFontFace;
                comboFont.DropDownStyle = ComboBoxStyle.DropDownList;
                // Stored values are capped at each slider's Maximum, so a Curve of 120 shows as
                // 90.
                trackFonSize.Value = Math.Min(CFG.LabelFontSize, trackFonSize.Maximum);
                trackCurve.Value = Math.Min(CFG.Curve, trackCurve.Maximum);
                trackSeparation.Value=Math.Min(CFG.ColumnSeparation, trackSeparation.Maximum); 
                trackAnimation.Value = Math.Min(CFG.AnimationSteps, trackAnimation.Maximum); 
                trackMagnify.Value=Math.Min(CFG.InflateOver, trackMagnify.Maximum); 
                // A ShadowShift of -1 means dynamic shadow: the checkbox is ticked and the slider
                // is disabled, keeping its designer value of 10.
                if (CFG.ShadowShift != -1)
                {
                    trackShadow.Enabled = true;
                    trackShadow.Value = CFG.ShadowShift;
                    chkDynamicShadow.Checked = false;
                }
                else
                {
                    trackShadow.Enabled = false;
                    chkDynamicShadow.Checked = true;
                }
                // Applies the folder cap and the auto-navigation rule to the state just loaded.
                CheckLimits();

            }
            catch (Exception e) { Log.logError(e, ""); }
        }

        private void listView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // HitTest uses the pointer position, so a double-click on empty space clears the
            // selection instead of opening options.
            var hit = listView1.HitTest(e.X, e.Y);
            if (hit.Item != null)
            {
                ChangeFolderOptions();
            }
            else
            {
                listView1.SelectedItems.Clear();
                MessageBox.Show("No Item is selected");
            }
        }


        /// <summary>
        /// Called after load, after each add or delete, and on each auto-navigation change.
        /// </summary>
        private void CheckLimits()
        {
            // Add is disabled once MAXCONFIGFOLDERS entries are listed.
            if (ConfiguredFolders.Count >= MAXCONFIGFOLDERS)
                btnAddFolder.Enabled = false;
            else btnAddFolder.Enabled = true;
            // Auto navigation disables the animation slider, but SaveValues still stores its
            // value.
            if (chkAutoNativate.Checked) 
            {
                trackAnimation.Enabled = false;
            }
            else 
            {
                trackAnimation.Enabled = true;
            }

        }

        /// <summary>
        /// Returns false without touching CFG when no folder is listed; otherwise it overwrites
        /// every setting in CFG from the controls, including ones the user never changed.
        /// </summary>
        public bool SaveValues()
        {
            if (ConfiguredFolders.Count == 0) return false;
            CFG.SourceFolders = ConfiguredFolders.ToArray();
            CFG.LoadOnStartup=chkStartup.Checked;
            CFG.EnableContextMenu=chkProperties.Checked;
            CFG.Sound =chkSound.Checked;
            CFG.EnableHotKey=chkHotKey.Checked;
            CFG.EnableFavorites=chkFavorites.Checked;
            CFG.AutoNavigate=chkAutoNativate.Checked;
            CFG.CheckNewVersion=chkCheckUpdates.Checked;
            CFG.AutoUpdate=chkAutoUpdate.Checked;
            CFG.BetaTester = chkBeta.Checked;
            CFG.EnableDragDrop=chkDragDrop.Checked;
            CFG.IgnoreSystemFolders=chkHideSystem.Checked;
            CFG.IgnoreInfoFiles=chkHideInfoFiles.Checked;
            CFG.EnableTooltips=chkEnableTooltips.Checked; 
            CFG.LabelFontFace=comboFont.Text;
            CFG.LabelFontSize=trackFonSize.Value;
            CFG.Curve=trackCurve.Value;
            CFG.ColumnSeparation=trackSeparation.Value; 
             CFG.AnimationSteps=trackAnimation.Value; 
             CFG.InflateOver=trackMagnify.Value; 
            // Dynamic shadow is stored as -1 in place of the slider value, so the slider position
            // is dropped; after the cool preset, for example, its 8 is not saved.
            if (chkDynamicShadow.Checked)
                CFG.ShadowShift =-1;
            else CFG.ShadowShift = trackShadow.Value;

            return true;
        }



        /// <summary>
        /// Controls are filled here because the constructor has already set CFG.
        /// </summary>
        private void Settings_Load(object sender, EventArgs e)
        {
            LoadValues();
            SetToolTip();
        }

        private void btnAddFolder_Click(object sender, EventArgs e)
        {
            // The using block disposes the dialog; cancelling or picking an empty path leaves both
            // lists unchanged.
            using (var fbd = new FolderBrowserDialog())
            {
                fbd.Description = "Select path to add to DockFolders";
                fbd.RootFolder = Environment.SpecialFolder.MyComputer;
                DialogResult result = fbd.ShowDialog();
                if (result == DialogResult.OK && !string.IsNullOrWhiteSpace(fbd.SelectedPath))
                {
                    // Appended to the view and the working list in the same order so their indices
                    // stay aligned.
                    listView1.Items.Add(fbd.SelectedPath);
                    ConfiguredFolders.Add(fbd.SelectedPath);
                    CheckLimits();
                }
            }
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void chkStartup_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void btnDeleteFolder_Click(object sender, EventArgs e)
        {
            // Scans from the end and stops at the first selected item; with MultiSelect off there
            // is at most one, and its index removes the matching ConfiguredFolders entry before
            // the view item.
            for (var i = listView1.Items.Count - 1; i >= 0; i--)
            {
                if (listView1.Items[i].Selected)
                {
                    ConfiguredFolders.RemoveAt(i);
                    listView1.Items[i].Remove();
                    break;
                }
            }
            // Deleting below the cap re-enables Add.
            CheckLimits();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
                // An empty folder list is refused here, and CFG keeps its previous values.
                if (listView1.Items.Count == 0)
                {
                    MessageBox.Show("You have to select at list on folder to make DockFolders work properly. Or you can create a new folder to have your own shorcuts. Changed settings will be ignored", "DockFolders config error ",
        MessageBoxButtons.OK,
        MessageBoxIcon.Hand);
                    return;
                }

                // Close follows only a successful SaveValues; Cancel closes without writing CFG.
                if(SaveValues())
                    this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }



        /// <summary>
        /// With chkAutoUpdate and chkBeta this forms a chain: beta ticks auto update, auto update
        /// ticks version checking, and clearing version checking clears auto update. Setting
        /// Checked fires the other handler, so one click can cascade.
        /// </summary>
        private void chkCheckUpdates_CheckedChanged(object sender, EventArgs e)
        {
            if (!chkCheckUpdates.Checked) 
                chkAutoUpdate.Checked = false;
        }

        private void chkAutoUpdate_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAutoUpdate.Checked) 
                chkCheckUpdates.Checked = true;
        }

        /// <summary>
        /// Auto navigation switches sound off, and chkAutoNativate_CheckedChanged_1 runs
        /// CheckLimits for the same event.
        /// </summary>
        private void chkAutoNativate_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAutoNativate.Checked)
                chkSound.Checked = false;
        }

        private void label1_Click_1(object sender, EventArgs e)
        {

        }

        private void trackBar1_Scroll(object sender, EventArgs e)
        {
        }

        private void label1_Click_2(object sender, EventArgs e)
        {
        }

        private void tabPage3_Click(object sender, EventArgs e)
        {

        }

        private void trackBar1_Scroll_1(object sender, EventArgs e)
        {

        }

        private void trackCurve_Scroll(object sender, EventArgs e)
        {
        }

        private void label3_Click(object sender, EventArgs e)
        {

        }

        private void trackBar2_Scroll(object sender, EventArgs e)
        {
        }

        private void label4_Click(object sender, EventArgs e)
        {

        }

        private void trackBar3_Scroll(object sender, EventArgs e)
        {
        }

        private void chkDynamicShadow_CheckedChanged(object sender, EventArgs e)
        {
            // The slider can be edited only while dynamic shadow is off, because dynamic shadow
            // replaces the fixed shift.
            trackShadow.Enabled = !chkDynamicShadow.Checked;
        }

        private void ChangeFolderOptions()
        {
 
            try
            {
                for (var i = listView1.Items.Count - 1; i >= 0; i--)
                {
                    if (listView1.Items[i].Selected) 
                    {
                        // Opens the options dialog for the single selected entry and, once it
                        // closes, stores its sFolder back at the same index; the list view text is
                        // not refreshed here.
                        frmFolderOptions opt = new frmFolderOptions(ref DockFile, ConfiguredFolders[i]);
                        opt.ShowDialog();
                        ConfiguredFolders[i] = opt.sFolder;
                        break;
                    }                  
                }
            }catch(Exception e)
            {
                Log.logError( e, "");
            }

        }

        private void btnOptions_Click(object sender, EventArgs e)
        {
            ChangeFolderOptions();
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Delete and Options need a selection, so both follow whether any item is selected.
            bool enabled = false;
            if (listView1.SelectedItems.Count > 0)
                enabled = true;
            else enabled=false;

            btnDeleteFolder.Enabled = enabled;
            btnOptions.Enabled = enabled;

        }

        private void btnFast_Click(object sender, EventArgs e)
        {
           // Fast preset: separation 26, animation 1, no curve or magnify, Arial at 10 and a fixed
           // shadow shift of 0.
           trackSeparation.Value= 26;
                trackAnimation.Value= 1;
                trackCurve.Value= 0;
                trackMagnify.Value= 0;
                comboFont.Text="Arial";
                trackFonSize.Value=10;
                trackShadow.Value= 0;
                // Fixed shadow is turned back on so SaveValues stores the slider value 0.
                trackShadow.Enabled=true;
                chkDynamicShadow.Checked = false;
        }

        private void btnCool_Click(object sender, EventArgs e)
        {
            // Unlike fast, this preset leaves separation unchanged and turns dynamic shadow on, so
            // the shadow value 8 set below is not saved.
            trackAnimation.Value= 18;
                trackCurve.Value= 70;
                chkDynamicShadow.Checked = true;
                trackMagnify.Value= 8;
                comboFont.Text="Arial";
                trackFonSize.Value=11;
                trackShadow.Value= 8;
                trackShadow.Enabled=false;
                chkDynamicShadow.Checked=true;
        }

        private void listView1_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            // Label is null when the edit is cancelled; otherwise the whole stored entry,
            // including any part after '|', is replaced by the typed text.
            if (e.Label!=null)
                ConfiguredFolders[listView1.SelectedItems[0].Index] = e.Label;
        }

        private void chkAutoNativate_CheckedChanged_1(object sender, EventArgs e)
        {
            // Re-evaluates the animation slider whenever auto navigation changes.
            CheckLimits();
        }

        private void chkBeta_CheckedChanged(object sender, EventArgs e)
        {
            if (chkBeta.Checked) chkAutoUpdate.Checked = true;
        }

       
    }
}
