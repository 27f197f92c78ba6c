/*
 * Edits one folder entry in a modal dialog. The constructor splits the entry on '|' and fills the
 * controls from the path, label and options, using FileMenu's values where an option is missing.
 * It then records what it showed. On OK, the entry is rebuilt, and only the options whose control
 * value differs from that record are rewritten. Cancel leaves sFolder as it was passed in. The
 * icon combo is owner-drawn from FileMenu's FolderIconList, and its keys fill the items in the
 * same order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DockFolders
{
    /// <summary>
    /// Edits one SourceFolders entry "path|label|options", whose options are key=value pairs
    /// joined by ',' as Config.GetFolderOption reads them.
    /// </summary>
    public class frmFolderOptions : Form
    {
        /// <summary>
        /// The entry as it comes in; OK writes the edited one here, Cancel leaves it as it was.
        /// </summary>
        public string sFolder;

        /// <summary>
        /// Kept so that comboIcon_DrawItem can reach the icons.
        /// </summary>
        private FileMenu DockFile;
        /// <summary>
        /// Index 0 is the path. The label at 1 and the options at 2 are both optional.
        /// </summary>
        private string[] FolderParts;
        private string sShownLabel;
        /// <summary>
        /// Snapshot of GetValues taken after the controls are filled, which btnOK_Click compares
        /// against.
        /// </summary>
        private string[] sShownValues;
        /// <summary>
        /// This order must match the order of the values GetValues returns, because the two arrays
        /// are paired by index.
        /// </summary>
        private static readonly string[] sOptionKeys = { "icon", "filter", "sortby", "limit", "showmore" };

        public frmFolderOptions(ref FileMenu fm, string sFolderConfig)
        {
            InitializeComponent();
            DockFile = fm;
            sFolder = sFolderConfig;
            FolderParts = sFolderConfig.Split('|');
            string sOptions = FolderParts.Length > 2 ? FolderParts[2] : "";
            Config CFG = fm.CFG;

            // Missing values show the defaults that FileMenu uses for them.
            txtPath.Text = FolderParts[0];
            txtLabel.Text = FolderParts.Length > 1 ? FolderParts[1] : Path.GetFileNameWithoutExtension(FolderParts[0]);
            comboIcon.Items.AddRange(fm.FolderIconList.Keys.ToArray());
            // The modulo keeps a stored index in range: icon=7 with 5 icons selects index 2. A
            // non-numeric value makes int.Parse throw.
            comboIcon.SelectedIndex = int.Parse(CFG.GetFolderOption(sOptions, "icon", fm.iDefaultFolderIcon.ToString())) % fm.FolderIconList.Count;
            txtFilter.Text = CFG.GetFolderOption(sOptions, "filter", "*.*");
            comboSort.SelectedItem = CFG.GetFolderOption(sOptions, "sortby", "name");
            // Maximum is set before Value so that the clamped value below always fits.
            numLimit.Maximum = fm.iMaxVerticalItems;
            // The value is clamped to 1..iMaxVerticalItems, so limit=0 shows 1 and a limit above
            // the maximum shows the maximum.
            numLimit.Value = Math.Max(1, Math.Min(int.Parse(CFG.GetFolderOption(sOptions, "limit", fm.iMaxVerticalItems.ToString())), fm.iMaxVerticalItems));
            chkShowMore.Checked = CFG.GetFolderOption(sOptions, "showmore", "true") == "true";

            // Both snapshots must come after every control is set, so that a dialog accepted
            // untouched compares equal on every key.
            sShownLabel = txtLabel.Text;
            sShownValues = GetValues();
        }

        /// <summary>
        /// The controls' values in the order of sOptionKeys.
        /// </summary>
        private string[] GetValues()
        {
            return new string[] { comboIcon.SelectedIndex.ToString(), txtFilter.Text, comboSort.Text, numLimit.Value.ToString(), chkShowMore.Checked ? "true" : "false" };
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            List<string> Options = new List<string>();
            // Skipping an empty options part avoids adding the single empty string that Split
            // would return.
            if (FolderParts.Length > 2 && FolderParts[2].Length > 0)
            {
                Options.AddRange(FolderParts[2].Split(','));
            }
            string[] sValues = GetValues();
            for (int i = 0; i < sOptionKeys.Length; i++)
            {
                // Only what the user changed is written, so an entry accepted unchanged comes back
                // equal and options nobody touched keep their form.
                if (sValues[i] == sShownValues[i])
                {
                    continue;
                }
                string sKey = sOptionKeys[i];
                // Options match on the text before '='. This comparison is case-sensitive, and
                // only the first match is replaced.
                int iIndex = Options.FindIndex(s => s.Split('=')[0] == sKey);
                if (iIndex == -1)
                {
                    // New keys are appended after the existing ones in sOptionKeys order. For
                    // example, "/x" with sort, limit and show-more edited gets
                    // "sortby=date,limit=5,showmore=false".
                    Options.Add(sKey + "=" + sValues[i]);
                }
                else
                {
                    Options[iIndex] = sKey + "=" + sValues[i];
                }
            }
            sFolder = FolderParts[0];
            // The label part is written when it already existed, when options must follow it, or
            // when it was edited. So "/x" accepted unchanged comes back as "/x".
            if (FolderParts.Length > 1 || Options.Count > 0 || txtLabel.Text != sShownLabel)
            {
                sFolder += "|" + txtLabel.Text;
            }
            // An options part that already existed is kept, even when it is empty.
            if (FolderParts.Length > 2 || Options.Count > 0)
            {
                sFolder += "|" + string.Join(",", Options);
            }
        }

        private void comboIcon_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            // Index is -1 when nothing is selected, and then only the background is drawn.
            if (e.Index >= 0)
            {
                // This relies on Values enumerating in the same order as the Keys added to the
                // items in the constructor. The icon is drawn as a square 2 pixels smaller than
                // the row height.
                e.Graphics.DrawIcon(DockFile.FolderIconList.Values.ElementAt(e.Index), new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 1, e.Bounds.Height - 2, e.Bounds.Height - 2));
                // The text is centred vertically: with a row 34 high and a font 13 high, it starts
                // 10 pixels down.
                e.Graphics.DrawString(comboIcon.Items[e.Index].ToString(), e.Font, Brushes.Black, e.Bounds.X + e.Bounds.Height + 4, e.Bounds.Y + (e.Bounds.Height - e.Font.Height) / 2);
            }
        }

        private Label lblPath;
        private TextBox txtPath;
        private Label lblLabel;
        private TextBox txtLabel;
        private Label lblIcon;
        private ComboBox comboIcon;
        private Label lblFilter;
        private TextBox txtFilter;
        private Label lblSort;
        private ComboBox comboSort;
        private Label lblLimit;
        private NumericUpDown numLimit;
        private CheckBox chkShowMore;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// The path box is read-only, so OK always keeps FolderParts[0]. comboSort's six fixed
        /// items are the only sort values the dialog can write.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblPath = new Label();
            this.txtPath = new TextBox();
            this.lblLabel = new Label();
            this.txtLabel = new TextBox();
            this.lblIcon = new Label();
            this.comboIcon = new ComboBox();
            this.lblFilter = new Label();
            this.txtFilter = new TextBox();
            this.lblSort = new Label();
            this.comboSort = new ComboBox();
            this.lblLimit = new Label();
            this.numLimit = new NumericUpDown();
            this.chkShowMore = new CheckBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.numLimit)).BeginInit();
            this.SuspendLayout();

            this.lblPath.Location = new Point(12, 15);
            this.lblPath.Size = new Size(60, 17);
            this.lblPath.Text = "Folder:";
            this.txtPath.Location = new Point(78, 12);
            this.txtPath.Name = "txtPath";
            this.txtPath.ReadOnly = true;
            this.txtPath.Size = new Size(290, 20);

            this.lblLabel.Location = new Point(12, 43);
            this.lblLabel.Size = new Size(60, 17);
            this.lblLabel.Text = "Label:";
            this.txtLabel.Location = new Point(78, 40);
            this.txtLabel.Name = "txtLabel";
            this.txtLabel.Size = new Size(290, 20);

            this.lblIcon.Location = new Point(12, 79);
            this.lblIcon.Size = new Size(60, 17);
            this.lblIcon.Text = "Icon:";
            this.comboIcon.DrawMode = DrawMode.OwnerDrawFixed;
            this.comboIcon.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboIcon.ItemHeight = 34;
            this.comboIcon.Location = new Point(78, 68);
            this.comboIcon.Name = "comboIcon";
            this.comboIcon.Size = new Size(150, 40);
            this.comboIcon.DrawItem += new DrawItemEventHandler(this.comboIcon_DrawItem);

            this.lblFilter.Location = new Point(12, 123);
            this.lblFilter.Size = new Size(60, 17);
            this.lblFilter.Text = "Filter:";
            this.txtFilter.Location = new Point(78, 120);
            this.txtFilter.Name = "txtFilter";
            this.txtFilter.Size = new Size(150, 20);

            this.lblSort.Location = new Point(12, 151);
            this.lblSort.Size = new Size(60, 17);
            this.lblSort.Text = "Sort by:";
            this.comboSort.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboSort.Items.AddRange(new object[] { "name", "nameasc", "namedes", "date", "dateasc", "datedes" });
            this.comboSort.Location = new Point(78, 148);
            this.comboSort.Name = "comboSort";
            this.comboSort.Size = new Size(150, 21);

            this.lblLimit.Location = new Point(12, 180);
            this.lblLimit.Size = new Size(60, 17);
            this.lblLimit.Text = "Limit:";
            this.numLimit.Location = new Point(78, 177);
            this.numLimit.Minimum = 1;
            this.numLimit.Name = "numLimit";
            this.numLimit.Size = new Size(60, 20);

            this.chkShowMore.AutoSize = true;
            this.chkShowMore.Location = new Point(150, 178);
            this.chkShowMore.Name = "chkShowMore";
            this.chkShowMore.Text = "Show \"More...\" past the limit";

            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(212, 212);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 28);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);

            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(293, 212);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 28);
            this.btnCancel.Text = "Cancel";

            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(380, 252);
            this.Controls.AddRange(new Control[] { this.lblPath, this.txtPath, this.lblLabel, this.txtLabel, this.lblIcon, this.comboIcon, this.lblFilter, this.txtFilter, this.lblSort, this.comboSort, this.lblLimit, this.numLimit, this.chkShowMore, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmFolderOptions";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Folder options";
            ((System.ComponentModel.ISupportInitialize)(this.numLimit)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
