using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace DockFolders
{
    /// <summary>
    /// Product name, version, copyright and description, as the build writes them into the
    /// assembly.
    /// </summary>
    public class AboutBox1 : Form
    {
        public AboutBox1()
        {
            // This must run first, because the labels stay null until InitializeComponent creates
            // them.
            InitializeComponent();
            Assembly assembly = Assembly.GetExecutingAssembly();
            // Each attribute must be present in the assembly, because its property is read
            // straight from the cast result.
            string sProduct = ((AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute))).Product;
            this.Text = "About " + sProduct;
            this.labelProductName.Text = sProduct;
            this.labelVersion.Text = "Version " + assembly.GetName().Version.ToString();
            this.labelCopyright.Text = ((AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyCopyrightAttribute))).Copyright;
            this.labelDescription.Text = ((AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyDescriptionAttribute))).Description;
        }

        private Label labelProductName;
        private Label labelVersion;
        private Label labelCopyright;
        private Label labelDescription;
        private Button okButton;

        private void InitializeComponent()
        {
            this.labelProductName = new Label();
            this.labelVersion = new Label();
            this.labelCopyright = new Label();
            this.labelDescription = new Label();
            this.okButton = new Button();
            this.SuspendLayout();

            this.labelProductName.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold);
            this.labelProductName.Location = new Point(12, 12);
            this.labelProductName.Name = "labelProductName";
            this.labelProductName.Size = new Size(330, 24);

            this.labelVersion.Location = new Point(12, 42);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new Size(330, 18);

            this.labelCopyright.Location = new Point(12, 64);
            this.labelCopyright.Name = "labelCopyright";
            this.labelCopyright.Size = new Size(330, 18);

            this.labelDescription.Location = new Point(12, 90);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new Size(330, 40);

            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(267, 138);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 25);
            this.okButton.Text = "&OK";

            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(354, 175);
            this.Controls.Add(this.labelProductName);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelCopyright);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox1";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
