using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DockFolders;
using Xunit;

/// <summary>
/// The menu as Form1 builds it: a FileMenu on a form, its options from the settings, its folders
/// from SourceFolders.
/// </summary>
public class FileMenuTests
{
    public FileMenuTests()
    {
        TestEnv.Init();
    }

    static FileMenu Menu(params string[] sFolders)
    {
        FileMenu fm = new FileMenu(new Form());
        fm.CFG.EnableFavorites = false;
        fm.CFG.SourceFolders = sFolders;
        fm.LoadConfiguration();
        return fm;
    }

    [Fact]
    public void LoadConfigurationBuildsTopLevelAndColumns()
    {
        string sA = TestEnv.MakeTree("a1.txt", "a2.txt", ".hidden.txt", "sub/", "note.doc");
        string sB = TestEnv.MakeTree("b1.txt", "b2.txt", "b3.txt", "b4.txt", "b5.txt", "b6.txt");
        string sC = TestEnv.MakeTree("c1.txt", "c2.txt", "c3.txt", "c4.txt");
        FileMenu fm = Menu(sA + "|Alpha|filter=*.txt", sB + "|Beta|sortby=date,limit=4", sC);
        Assert.Equal(new[] { "Alpha", "Beta", Path.GetFileName(sC) }, TestEnv.Labels(fm, -1));

        // "name" lists Z to A with folders first; hidden files and the filter leave some out.
        fm.ActivateItem(0, Point.Empty);
        Assert.Equal(new[] { "sub", "a2.txt", "a1.txt" }, TestEnv.Labels(fm, 0));

        // Newest first, limit 4: three entries, then "More..." for the folder itself.
        fm.ActivateItem(1, Point.Empty);
        Assert.Equal(new[] { "b6.txt", "b5.txt", "b4.txt", "More..." }, TestEnv.Labels(fm, 1));
        Assert.Equal(sB, ((GRItem)fm.MenuItems[TestEnv.IndexOf(fm, "More...")]).sItemInfo);

        // A folder without options opened next keeps none of Beta's.
        fm.ActivateItem(2, Point.Empty);
        Assert.Equal(new[] { "c4.txt", "c3.txt", "c2.txt", "c1.txt" }, TestEnv.Labels(fm, 2));
    }

    [Fact]
    public void SinglePlainFolderBecomesTheTopLevel()
    {
        string sA = TestEnv.MakeTree("a1.txt", "sub/");
        FileMenu fm = Menu(sA);
        Assert.Equal(new[] { "sub", "a1.txt" }, TestEnv.Labels(fm, -1));
        // One that yields nothing falls back to a folder entry.
        string sEmpty = TestEnv.MakeTree();
        fm = Menu(sEmpty);
        Assert.Equal(new[] { Path.GetFileName(sEmpty) }, TestEnv.Labels(fm, -1));
    }

    [Fact]
    public void IgnoredPathsAreSkipped()
    {
        Directory.CreateDirectory(Path.Combine(TestEnv.Ignored, "inside"));
        File.WriteAllText(Path.Combine(TestEnv.Ignored, "inside", "x.txt"), "x");
        FileMenu fm = Menu(TestEnv.Ignored + "|Temp");
        fm.ActivateItem(0, Point.Empty);
        Assert.Empty(TestEnv.Labels(fm, 0));
    }

    [Fact]
    public void ClicksAndKeysMoveBetweenLevels()
    {
        string sA = TestEnv.MakeTree("sub/s1.txt", "apple.txt", "berry.txt");
        FileMenu fm = Menu(sA + "|Alpha");
        Func<int> Level = () => TestEnv.Get<int>(fm, "iCurrentLevel");
        Func<int> Selected = () => TestEnv.Get<int>(fm, "iSelected");

        fm.ActivateItem(0, Point.Empty);
        int iSub = TestEnv.IndexOf(fm, "sub");
        fm.ActivateItem(iSub, Point.Empty);
        Assert.Equal(2, Level());
        Assert.Equal(iSub, Selected());
        Assert.Equal(new[] { "s1.txt" }, TestEnv.Labels(fm, iSub));

        fm.ProcessEscKey();
        Assert.Equal(1, Level());
        Assert.Equal(0, Selected());
        Assert.Equal(iSub, fm.iLastHighlightedItem);

        // Type-ahead looks in the open column only.
        fm.ProcessKeyboard("B");
        Assert.Equal(TestEnv.IndexOf(fm, "berry.txt"), fm.iLastHighlightedItem);
        // Rows grow upward: Up is the next sibling.
        fm.ProcessArrowKey((byte)Keys.Up);
        Assert.Equal(TestEnv.IndexOf(fm, "apple.txt"), fm.iLastHighlightedItem);

        // A click on the open folder closes it.
        fm.ActivateItem(0, Point.Empty);
        Assert.Equal(0, Level());
        Assert.Equal(-1, Selected());
    }

    [Fact]
    public void LaunchOpensTheFileAndTwoLaunchesMakeAFavourite()
    {
        string sCwd = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(TestEnv.MakeTree());
        try
        {
            string sA = TestEnv.MakeTree("report.txt", "other.txt");
            string sFile = Path.Combine(sA, "report.txt");
            FileMenu fm = Menu(sA + "|Alpha");
            fm.CFG.EnableFavorites = true;
            fm.ActivateItem(0, Point.Empty);
            int iFile = TestEnv.IndexOf(fm, "report.txt");

            fm.ActivateItem(iFile, Point.Empty);
            Assert.True(TestEnv.WaitFor(() => TestEnv.OpenedFiles().Count(s => s == sFile) == 1));
            // A second click within 800 ms is the rest of a double click.
            fm.ActivateItem(iFile, Point.Empty);
            Thread.Sleep(900);
            fm.ActivateItem(iFile, Point.Empty);
            Assert.True(TestEnv.WaitFor(() => TestEnv.OpenedFiles().Count(s => s == sFile) == 2));
            Assert.Equal("2;" + sFile, File.ReadAllText("usage.stats").Trim());

            // The next start reads usage.stats: the file is a favourite on the top level.
            FileMenu next = new FileMenu(new Form());
            next.CFG.SourceFolders = new[] { sA + "|Alpha" };
            next.LoadConfiguration();
            Assert.Equal(new[] { "Alpha", "report" }, TestEnv.Labels(next, -1));
        }
        finally
        {
            Directory.SetCurrentDirectory(sCwd);
        }
    }

    [Fact]
    public void RightClickMenuOnlyWhenEnabled()
    {
        string sA = TestEnv.MakeTree("a.txt");
        FileMenu fm = Menu(sA + "|Alpha");
        GRItem Item = (GRItem)fm.MenuItems[0];
        long lBefore = Stats.GetCounter("RIGHTCLICK");
        fm.CFG.EnableContextMenu = false;
        fm.Signal_ProcessRightClick(Item, Point.Empty);
        Assert.Equal(lBefore, Stats.GetCounter("RIGHTCLICK"));
        fm.CFG.EnableContextMenu = true;
        fm.Signal_ProcessRightClick(Item, Point.Empty);
        Assert.Equal(lBefore + 1, Stats.GetCounter("RIGHTCLICK"));
    }

    [Fact]
    public void WatchedFolderChangeRebuildsAfterTheQuietPeriod()
    {
        string sW = TestEnv.MakeTree("old.txt");
        FileMenu fm = new FileMenu(new Form());
        fm.CFG.EnableFavorites = false;
        fm.CFG.DynamicLoad = false;
        fm.CFG.SourceFolders = new[] { sW };
        fm.LoadConfiguration();
        Assert.Equal(new[] { "old.txt" }, TestEnv.Labels(fm, -1));

        // Mono sets the watch up on a thread of its own, a while later under load: the file is
        // created again until the change is seen.
        System.Collections.Generic.Queue<string> queue = TestEnv.Get<System.Collections.Generic.Queue<string>>(fm, "FoldersToReparse");
        for (int i = 0; i < 10 && queue.Count == 0; i++)
        {
            File.Delete(Path.Combine(sW, "new.txt"));
            File.WriteAllText(Path.Combine(sW, "new.txt"), "n");
            TestEnv.WaitFor(() => queue.Count > 0);
        }
        Assert.NotEmpty(queue);
        Thread.Sleep(300);
        // Mono may deliver Created and Changed at once, both queueing the folder: keep one.
        while (queue.Count > 1)
            queue.Dequeue();

        // Not quiet yet: the folder stays queued and the menu is kept.
        TestEnv.Call(fm, "ReparseTimer", null, EventArgs.Empty);
        Assert.Equal(new[] { sW }, queue);
        Assert.True(fm.bReady);

        TestEnv.Set(fm, "LastFolderUpdate", DateTime.Now.AddSeconds(-11));
        TestEnv.Call(fm, "ReparseTimer", null, EventArgs.Empty);
        Assert.Equal(new[] { "old.txt", "new.txt" }, TestEnv.Labels(fm, -1));
        Assert.True(fm.bReady);
    }
}
