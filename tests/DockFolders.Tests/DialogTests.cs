/*
 * Drives the Settings, frmFolderOptions and AboutBox1 dialogs and i18n.TranslateForm through their
 * controls. Controls are looked up by name with TestEnv.Find on shown forms, so their change
 * events run. Menu gives each test a FileMenu with two folder entries, and the asserts on
 * SourceFolders check that the dialogs leave them alone or refuse to empty them.
 */
using System.Reflection;
using System.Windows.Forms;
using DockFolders;
using Xunit;

public class DialogTests
{
    public DialogTests()
    {
        TestEnv.Init();
    }

    static FileMenu Menu()
    {
        FileMenu fm = new FileMenu(new Form());
        fm.CFG.SourceFolders = new[] { "/x|X", "/y|Y|sortby=date" };
        return fm;
    }

    [Fact]
    public void SettingsSavesWhatTheDialogShows()
    {
        FileMenu fm = Menu();
        // A ShadowShift of -1 shows as a dynamic shadow with the track bar disabled.
        fm.CFG.ShadowShift = -1;
        Settings dlg = new Settings(ref fm);
        dlg.Show();
        CheckBox chkDynamicShadow = TestEnv.Find<CheckBox>(dlg, "chkDynamicShadow");
        TrackBar trackShadow = TestEnv.Find<TrackBar>(dlg, "trackShadow");
        Assert.True(chkDynamicShadow.Checked);
        Assert.False(trackShadow.Enabled);

        chkDynamicShadow.Checked = false;
        Assert.True(trackShadow.Enabled);
        trackShadow.Value = 7;
        Assert.True(dlg.SaveValues());
        Assert.Equal(7, fm.CFG.ShadowShift);

        // The "fast" preset: no curve, one animation step, a fixed shadow of 0.
        TestEnv.Find<TabControl>(dlg, "tabControl1").SelectedIndex = 2;
        TestEnv.Find<Button>(dlg, "btnFast").PerformClick();
        // Checking the dynamic shadow again stores -1, which overrides the preset's 0.
        chkDynamicShadow.Checked = true;
        Assert.True(dlg.SaveValues());
        Assert.Equal(0, fm.CFG.Curve);
        Assert.Equal(1, fm.CFG.AnimationSteps);
        Assert.Equal(-1, fm.CFG.ShadowShift);
        Assert.Equal(new[] { "/x|X", "/y|Y|sortby=date" }, fm.CFG.SourceFolders);
        dlg.Close();
    }

    [Fact]
    public void SettingsCheckBoxRules()
    {
        FileMenu fm = Menu();
        fm.CFG.CheckNewVersion = false;
        fm.CFG.AutoUpdate = false;
        Settings dlg = new Settings(ref fm);
        dlg.Show();
        CheckBox chkCheckUpdates = TestEnv.Find<CheckBox>(dlg, "chkCheckUpdates");
        CheckBox chkAutoUpdate = TestEnv.Find<CheckBox>(dlg, "chkAutoUpdate");
        CheckBox chkSound = TestEnv.Find<CheckBox>(dlg, "chkSound");

        // Beta turns on both update boxes, and unchecking the update check also turns off auto
        // update.
        TestEnv.Find<CheckBox>(dlg, "chkBeta").Checked = true;
        Assert.True(chkAutoUpdate.Checked);
        Assert.True(chkCheckUpdates.Checked);
        chkCheckUpdates.Checked = false;
        Assert.False(chkAutoUpdate.Checked);

        chkSound.Checked = true;
        // Auto navigation turns sound off and disables the animation track bar.
        TestEnv.Find<CheckBox>(dlg, "chkAutoNativate").Checked = true;
        Assert.False(chkSound.Checked);
        Assert.False(TestEnv.Find<TrackBar>(dlg, "trackAnimation").Enabled);
        dlg.Close();
    }

    [Fact]
    public void SettingsRefusesAnEmptyFolderList()
    {
        FileMenu fm = Menu();
        Settings dlg = new Settings(ref fm);
        dlg.Show();
        ListView list = TestEnv.Find<ListView>(dlg, "listView1");
        Button btnDelete = TestEnv.Find<Button>(dlg, "btnDeleteFolder");
        // Deleting until the list is empty makes SaveValues refuse and keep the configured
        // folders.
        while (list.Items.Count > 0)
        {
            list.Items[0].Selected = true;
            btnDelete.PerformClick();
        }
        Assert.False(dlg.SaveValues());
        Assert.Equal(new[] { "/x|X", "/y|Y|sortby=date" }, fm.CFG.SourceFolders);
        dlg.Close();
    }

    [Fact]
    public void TranslatingToALanguageWithNoStringsKeepsTheForm()
    {
        Form form = new Form();
        // The i18n type is looked up by name. "he" sets right-to-left even when the language has
        // no strings.
        typeof(FileMenu).Assembly.GetType("DockFolders.i18n").GetMethod("TranslateForm").Invoke(null, new object[] { "he", form });
        Assert.Equal(RightToLeft.Yes, form.RightToLeft);
        form.Dispose();
    }

    /// <summary>
    /// Shows the dialog, applies edit, clicks OK or Cancel and returns the entry the dialog holds
    /// afterwards.
    /// </summary>
    static string Accept(FileMenu fm, string sEntry, bool bOK, System.Action<frmFolderOptions> edit)
    {
        frmFolderOptions dlg = new frmFolderOptions(ref fm, sEntry);
        dlg.Show();
        edit(dlg);
        TestEnv.Find<Button>(dlg, bOK ? "btnOK" : "btnCancel").PerformClick();
        dlg.Close();
        return dlg.sFolder;
    }

    [Fact]
    public void FolderOptionsRoundTrip()
    {
        FileMenu fm = Menu();
        string sEntry = "/x|X|icon=2,foo=bar,sortby=date";
        // An untouched entry comes back equal, including the unknown foo=bar and the key order. A
        // bare path stays bare.
        Assert.Equal(sEntry, Accept(fm, sEntry, true, d => { }));
        Assert.Equal("/x", Accept(fm, "/x", true, d => { }));

        string sEdited = Accept(fm, "/x", true, d =>
        {
            TestEnv.Find<TextBox>(d, "txtLabel").Text = "Work";
            TestEnv.Find<ComboBox>(d, "comboSort").SelectedItem = "date";
            TestEnv.Find<NumericUpDown>(d, "numLimit").Value = 5;
            TestEnv.Find<CheckBox>(d, "chkShowMore").Checked = false;
        });
        // Icon and filter were not changed, so they are not written.
        Assert.Equal("/x|Work|sortby=date,limit=5,showmore=false", sEdited);
        // SetTopFolderOptions applies the edited entry to FileMenu's order, limit and show-more
        // fields.
        fm.SetTopFolderOptions(sEdited);
        Assert.Equal("date", fm.sOrder);
        Assert.Equal(5, fm.iVerticalLitems);
        Assert.False(fm.bShowMore);

        // Cancel discards the label change.
        Assert.Equal(sEntry, Accept(fm, sEntry, false, d => TestEnv.Find<TextBox>(d, "txtLabel").Text = "Changed"));
    }

    [Fact]
    public void AboutShowsNameAndVersion()
    {
        AboutBox1 about = new AboutBox1();
        Assert.Equal("DockFolders", TestEnv.Find<Label>(about, "labelProductName").Text);
        Assert.Contains(typeof(Form1).Assembly.GetName().Version.ToString(), TestEnv.Find<Label>(about, "labelVersion").Text);
        about.Dispose();
    }
}
