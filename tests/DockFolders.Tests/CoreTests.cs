/*
 * Unit tests for Tree indexing and navigation, the static Stats counters, Config's settings file
 * and option parsing, and Log's levels and cropping. The Config and Log tests call TestEnv.Init
 * first, and their files live under TestEnv.Root. Log and Stats are static, so these tests restore
 * the log settings they change and use counter names of their own.
 */
using System.IO;
using System.Linq;
using Xunit;

public class TreeTests
{
    /// <summary>
    /// A minimal TreeItem whose parent, level and child count are filled in by Tree.AddItem.
    /// </summary>
    class Item : TreeItem
    {
        public int iParent { get; set; }
        public int iId { get; set; }
        public int iNumChildren { get; set; }
        public int iLevel { get; set; }
    }

    // 0 root, 1 root, 2 child of 0, 3 child of 0, 4 child of 2
    static Tree Build()
    {
        Tree t = new Tree();
        t.AddItem(new Item(), -1);
        t.AddItem(new Item(), -1);
        t.AddItem(new Item(), 0);
        t.AddItem(new Item(), 0);
        t.AddItem(new Item(), 2);
        return t;
    }

    [Fact]
    public void AddItemKeepsIndexesAndSetsLevelsAndChildCounts()
    {
        Tree t = Build();
        Assert.Equal(5, t.Count);
        // A level counts the parents: item 4 has parent 2, whose parent is root 0, so its level is
        // 2.
        Assert.Equal(new[] { 0, 0, 1, 1, 2 }, Enumerable.Range(0, 5).Select(i => t[i].iLevel));
        // Root 0 has children 2 and 3, item 2 has child 4, and the rest have none.
        Assert.Equal(new[] { 2, 0, 1, 0, 0 }, Enumerable.Range(0, 5).Select(i => t[i].iNumChildren));
        // AddItem returns the new index, here the old count of 5, and leaves the existing indexes
        // as they were.
        Assert.Equal(5, t.AddItem(new Item(), 1));
        Assert.Equal(1, t[5].iParent);
        // This is the lowest-index child, or -1 for an item without children.
        Assert.Equal(2, t.GetFirstChildren(0));
        Assert.Equal(-1, t.GetFirstChildren(3));
    }

    [Fact]
    public void SiblingsStopAtTheEnds()
    {
        Tree t = Build();
        // At the last sibling the next one is itself, and at the first sibling the previous one is
        // itself. The roots 0 and 1 count as siblings.
        Assert.Equal(3, t.GetNextSibling(2));
        Assert.Equal(3, t.GetNextSibling(3));
        Assert.Equal(2, t.GetPreviousSibling(3));
        Assert.Equal(2, t.GetPreviousSibling(2));
        Assert.Equal(1, t.GetNextSibling(0));
    }

    [Fact]
    public void BranchChecksFollowTheSelectedChain()
    {
        Tree t = Build();
        // Item 2 is open: the roots, its column and its parent's column are drawn.
        Assert.True(t.IsRelatedBranch(1, 2));
        Assert.True(t.IsRelatedBranch(3, 2));
        Assert.True(t.IsRelatedBranch(4, 2));
        Assert.False(t.IsRelatedBranch(4, 3));
        // With -1, nothing is open and no branch is related.
        Assert.False(t.IsRelatedBranch(2, -1));
        // The bold links: the selected item and its ancestors only.
        Assert.True(t.IsDirectChildren(2, 4));
        Assert.True(t.IsDirectChildren(0, 4));
        // Item 3 is not on the chain 4, 2, 0.
        Assert.False(t.IsDirectChildren(3, 4));
        Assert.False(t.IsDirectChildren(0, -1));
    }
}

public class StatsTests
{
    [Fact]
    public void CountersAddUpdateAndList()
    {
        // IncreaseCounter adds, giving 2 + 3 = 5 for TEST_A. UpdateCounter replaces, so TEST_B
        // ends at 4.
        Stats.IncreaseCounter("TEST_A", 2);
        Stats.IncreaseCounter("TEST_A", 3);
        Stats.UpdateCounter("TEST_B", 7);
        Stats.UpdateCounter("TEST_B", 4);
        Assert.Equal(5, Stats.GetCounter("TEST_A"));
        // An unknown counter reads as 0.
        Assert.Equal(0, Stats.GetCounter("TEST_UNKNOWN"));
        // The list holds one NAME=value line per counter, joined by CRLF. Other tests' counters
        // may appear too, so only containment is checked.
        string[] lines = Stats.GetCounters().Split(new[] { "\r\n" }, System.StringSplitOptions.None);
        Assert.Contains("TEST_A=5", lines);
        Assert.Contains("TEST_B=4", lines);
    }
}

public class ConfigTests
{
    public ConfigTests()
    {
        TestEnv.Init();
    }

    [Fact]
    public void SettingsFileRoundTrip()
    {
        Config cfg = new Config();
        cfg.SourceFolders = new[] { "/a|A|sortby=date", "/b" };
        cfg.Curve = 0;
        cfg.ShadowShift = 7;
        // SaveOptions writes DockFolder.cfg under appdata/DockFolders in the test root.
        Assert.True(cfg.SaveOptions(cfg));
        Assert.True(File.Exists(Path.Combine(TestEnv.Root, "appdata", "DockFolders", "DockFolder.cfg")));

        Config loaded = new Config();
        Assert.True(loaded.LoadOptions(ref loaded));
        // Comparing the JSON serialisations checks every saved setting at once.
        Assert.Equal(cfg.GetJSONSerialized(), loaded.GetJSONSerialized());
    }

    [Fact]
    public void MissingOrBrokenFileKeepsTheDefaults()
    {
        // With no file, LoadOptions returns false.
        File.Delete(Path.Combine(TestEnv.Root, "appdata", "DockFolders", "DockFolder.cfg"));
        Config cfg = new Config();
        Assert.False(cfg.LoadOptions(ref cfg));

        // Truncated JSON also returns false, leaves the same instance in place and keeps the
        // default Curve of 55.
        TestEnv.WriteSettings("{ \"Curve\": ");
        Config kept = cfg;
        Assert.False(cfg.LoadOptions(ref cfg));
        Assert.Same(kept, cfg);
        Assert.Equal(55, cfg.Curve);
    }

    [Fact]
    public void FolderOptionsAndAnimationSteps()
    {
        Config cfg = new Config();
        Assert.Equal("def", cfg.GetFolderOption("", "limit", "def"));
        // The first match wins, so limit=9 is never read.
        Assert.Equal("5", cfg.GetFolderOption("sortby=date,limit=5,limit=9", "limit", "def"));
        // Keys are case-sensitive, so "Limit" does not match.
        Assert.Equal("def", cfg.GetFolderOption("Limit=5", "limit", "def"));

        cfg.AnimationSteps = 25;
        // getAnimationSteps returns 10 for a stored 25, and 1 once AutoNavigate is on.
        Assert.Equal(10, cfg.getAnimationSteps());
        cfg.AutoNavigate = true;
        Assert.Equal(1, cfg.getAnimationSteps());
    }
}

public class LogTests
{
    public LogTests()
    {
        TestEnv.Init();
    }

    /// <summary>
    /// Resets Log, points it at &lt;root&gt;/log and returns the path of the file it will write,
    /// &lt;name&gt;.log.
    /// </summary>
    static string LogFile(string sName)
    {
        Log.InitValues();
        Log.Config.FilePath = Path.Combine(TestEnv.Root, "log");
        Log.Config.AppName = sName;
        return Path.Combine(Log.Config.FilePath, sName + ".log");
    }

    [Fact]
    public void LevelsDecideWhatIsWritten()
    {
        string sFile = LogFile("levels");
        // At High, logInfo is written but logText is not. At Minimum, logError is written but
        // logWarning is not.
        Log.Config.LogLevel = Log.Config.LogLevels.High;
        Log.logText("text at high");
        Log.logInfo("info at high");
        Log.Config.LogLevel = Log.Config.LogLevels.Minimum;
        Log.logWarning("warning at minimum");
        Log.logError("error at minimum");
        // The test waits for the last line before checking the earlier ones.
        Assert.True(TestEnv.WaitFor(() => TestEnv.ReadShared(sFile).Contains("error at minimum")));
        string sText = TestEnv.ReadShared(sFile);
        Assert.Contains("[info]", sText);
        Assert.DoesNotContain("text at high", sText);
        Assert.DoesNotContain("warning at minimum", sText);
        // Restored because Log's settings are shared by every test.
        Log.Config.LogLevel = Log.Config.LogLevels.High;
    }

    [Fact]
    public void FileIsCroppedPastTheCropSize()
    {
        string sFile = LogFile("crop");
        Log.Config.LogLevel = Log.Config.LogLevels.High;
        Log.Config.bAutoCrop = true;
        int iCropSize = Log.Config.iCropSize;
        Log.Config.iCropSize = 300;
        // Thirteen lines of over 80 characters each exceed the 300-character crop size, so the
        // oldest lines must be dropped.
        for (int i = 0; i < 13; i++)
            Log.logInfo("line " + i + " " + new string('x', 80));
        Assert.True(TestEnv.WaitFor(() => TestEnv.ReadShared(sFile).Contains("line 12 ")));
        Assert.True(TestEnv.ReadShared(sFile).Length <= 300);
        Assert.DoesNotContain("line 0 ", TestEnv.ReadShared(sFile));

        // Setting Intensive again and again keeps a crop size that holds the log.
        Log.Config.iCropSize = iCropSize;
        for (int i = 0; i < 5; i++)
            Log.SetLogLevel(Log.Config.LogLevels.Intensive);
        Log.Config.LogLevel = Log.Config.LogLevels.High;
        Log.logInfo("after the levels");
        Assert.True(TestEnv.WaitFor(() => TestEnv.ReadShared(sFile).Contains("after the levels")));
        // The crop size is restored again because SetLogLevel may have changed it.
        Log.Config.iCropSize = iCropSize;
    }
}
