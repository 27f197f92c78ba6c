/*
 * Tests Form1's startup, tray icon, hotkey message and drag-and-drop. Start writes a settings file
 * with favourites, startup loading and sound turned off, plus the extra JSON passed in, and then
 * constructs Form1 to read it. Private handlers are called by name through TestEnv.Call, and
 * fields are read with TestEnv.Get. Stats counters are read before each action because they are
 * shared across tests.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DockFolders;
using Microsoft.Win32;
using Xunit;

/// <summary>
/// Form1 as Program.Main builds it, with the settings file of a temporary AppData.
/// </summary>
public class Form1Tests
{
    public Form1Tests()
    {
        TestEnv.Init();
    }

    /// <summary>
    /// sOptions is appended after the Sound entry, so it must be empty or begin with a comma.
    /// </summary>
    static Form1 Start(string sFolders, string sOptions)
    {
        // No sound: Mono's ALSA player hands ALSA a 4-byte slot for an 8-byte period size, and
        // the memory it overwrites now and then crashes or hangs the test host.
        TestEnv.WriteSettings("{ \"SourceFolders\": [" + sFolders + "], \"EnableFavorites\": false, \"LoadOnStartup\": false, \"Sound\": false" + sOptions + " }");
        return new Form1();
    }

    [Fact]
    public void StartLoadsTheSettingsAndTheFirstTicksFillTheMenu()
    {
        string sA = TestEnv.MakeTree("a.txt");
        string sB = TestEnv.MakeTree("b.txt");
        // Dynamic loading is turned off and startup loading is turned on.
        Form1 form = Start(TestEnv.Json(sA + "|Alpha") + "," + TestEnv.Json(sB + "|Beta"), ", \"DynamicLoad\": false, \"LoadOnStartup\": true");
        SystrayIcon tray = TestEnv.Get<SystrayIcon>(form, "SysTray");
        Assert.Equal(new[] { sA + "|Alpha", sB + "|Beta" }, form.DockMenu.CFG.SourceFolders);
        // The folders are not loaded until the timer ticks.
        Assert.False(form.DockMenu.bReady);

        // Each second: the first tick shows Loading, the next one loads the folders.
        TestEnv.Call(form, "TimerFunc", null, EventArgs.Empty);
        Assert.Equal(SystrayIcon.Status.Loading, tray.CurrentStatus);
        TestEnv.Call(form, "TimerFunc", null, EventArgs.Empty);
        Assert.True(form.DockMenu.bReady);
        // Labels with -1 lists the top-level menu labels.
        Assert.Equal(new[] { "Alpha", "Beta" }, TestEnv.Labels(form.DockMenu, -1));
        TestEnv.Call(form, "TimerFunc", null, EventArgs.Empty);
        Assert.Equal(SystrayIcon.Status.Closed, tray.CurrentStatus);

        // With LoadOnStartup on, the Run key holds the quoted executable path.
        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run"))
            Assert.Equal("\"" + Application.ExecutablePath + "\"", key.GetValue("DockFolders"));
        form.Dispose();
        // Starting again with LoadOnStartup left off removes the value.
        Start(TestEnv.Json(sA + "|Alpha"), "").Dispose();
        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run"))
            Assert.Null(key.GetValue("DockFolders"));
    }

    [Fact]
    public void SetIconChangesTheIconOnlyWhenTheStateChanges()
    {
        SystrayIcon tray = new SystrayIcon(new ContextMenu(), p => true);
        NotifyIcon icon = TestEnv.Get<NotifyIcon>(tray, "TrayIcon");
        // Setting a status different from the current one replaces the icon instance, and
        // repeating the same status keeps it.
        Icon loading = icon.Icon;
        tray.SetIcon(SystrayIcon.Status.Opened);
        Icon opened = icon.Icon;
        Assert.NotSame(loading, opened);
        tray.SetIcon(SystrayIcon.Status.Opened);
        Assert.Same(opened, icon.Icon);
        tray.SetIcon(SystrayIcon.Status.Closed);
        Assert.Equal(SystrayIcon.Status.Closed, tray.CurrentStatus);
        Assert.NotSame(opened, icon.Icon);
        tray.Dismount();
    }

    [Fact]
    public void LeftClickOnTheTrayIconOpensTheMenu()
    {
        string sA = TestEnv.MakeTree("a.txt");
        Form1 form = Start(TestEnv.Json(sA + "|Alpha"), "");
        SystrayIcon tray = TestEnv.Get<SystrayIcon>(form, "SysTray");
        long lBefore = Stats.GetCounter("SYSTRAY_CLICK");
        // A right click leaves the menu closed.
        TestEnv.Call(tray, "TrayIcon_MouseClick", tray, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0));
        Assert.False(form.DockMenu.bMenuVisible);
        TestEnv.Call(tray, "TrayIcon_MouseClick", tray, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        Assert.True(form.DockMenu.bMenuVisible);
        Assert.Equal(new[] { "Alpha" }, TestEnv.Labels(form.DockMenu, -1));
        // Only the left click is counted.
        Assert.Equal(lBefore + 1, Stats.GetCounter("SYSTRAY_CLICK"));
        form.Close();
        form.Dispose();
    }

    [Fact]
    public void ExitFromTheTrayMenuDismountsTheTrayIcon()
    {
        string sA = TestEnv.MakeTree("a.txt");
        Form1 form = Start(TestEnv.Json(sA + "|Alpha"), "");
        NotifyIcon icon = TestEnv.Get<NotifyIcon>(TestEnv.Get<SystrayIcon>(form, "SysTray"), "TrayIcon");
        bool bDisposed = false;
        // The tray icon's Disposed event records the dismount.
        icon.Disposed += delegate { bDisposed = true; };
        // Exit is clicked once the message loop runs; Application.Exit then ends Application.Run.
        form.Load += delegate { form.BeginInvoke(new MethodInvoker(icon.ContextMenu.MenuItems[2].PerformClick)); };
        Application.Run(form);
        Assert.True(bDisposed);
    }

    [Fact]
    public void HotkeyMessageOpensTheMenuOnlyWhenEnabled()
    {
        string sA = TestEnv.MakeTree("a.txt");
        // The message is handed straight to WndProc, and without EnableHotKey the menu stays
        // closed.
        Message m = Message.Create(IntPtr.Zero, 0x0312, IntPtr.Zero, IntPtr.Zero);
        long lBefore = Stats.GetCounter("HOTKEYPRESS");

        Form1 off = Start(TestEnv.Json(sA + "|Alpha"), "");
        TestEnv.Call(off, "WndProc", m);
        Assert.False(off.DockMenu.bMenuVisible);
        off.Dispose();

        Form1 form = Start(TestEnv.Json(sA + "|Alpha"), ", \"EnableHotKey\": true");
        TestEnv.Call(form, "WndProc", m);
        Assert.True(form.DockMenu.bMenuVisible);
        Assert.Equal(new[] { "Alpha" }, TestEnv.Labels(form.DockMenu, -1));
        Assert.Equal(lBefore + 1, Stats.GetCounter("HOTKEYPRESS"));
        form.Close();
        form.Dispose();
    }

    /// <summary>
    /// Files dropped while a folder item is highlighted, as the drag's hover leaves it.
    /// </summary>
    static void Drop(Form1 form, string sFile, int iKeyState)
    {
        Drop(form, new DataObject(DataFormats.FileDrop, new[] { sFile }), iKeyState);
    }

    static void Drop(Form1 form, DataObject data, int iKeyState)
    {
        // Clearing the highlight and then setting it again makes item 0 the drop target on every
        // call, whatever an earlier drop left.
        form.DockMenu.bDragInProgress = true;
        form.DockMenu.SetHighlightedItem(-1);
        form.DockMenu.SetHighlightedItem(0);
        TestEnv.Call(form, "Form1_DragDrop", form, new DragEventArgs(data, iKeyState, 0, 0, DragDropEffects.All, DragDropEffects.Move));
    }

    [Fact]
    public void DropOnAFolderMovesOrCopiesTheFiles()
    {
        string sTarget = TestEnv.MakeTree("inside.txt");
        string sSource = TestEnv.MakeTree("moved.txt", "copied.txt", "inside.txt");
        Form1 form = Start(TestEnv.Json(sTarget + "|Target"), "");
        // Loads the folders directly, so item 0 exists without timer ticks.
        form.DockMenu.LoadConfiguration();

        // Key state 0 moves the file.
        Drop(form, Path.Combine(sSource, "moved.txt"), 0);
        Assert.True(File.Exists(Path.Combine(sTarget, "moved.txt")));
        Assert.False(File.Exists(Path.Combine(sSource, "moved.txt")));

        // Ctrl copies.
        Drop(form, Path.Combine(sSource, "copied.txt"), 8);
        Assert.True(File.Exists(Path.Combine(sTarget, "copied.txt")));
        Assert.True(File.Exists(Path.Combine(sSource, "copied.txt")));

        // A name already in the folder is an error: the source is kept.
        int iErrors = Log.iErrorCount;
        Drop(form, Path.Combine(sSource, "inside.txt"), 0);
        Assert.True(File.Exists(Path.Combine(sSource, "inside.txt")));
        Assert.Equal(iErrors + 1, Log.iErrorCount);

        // Text is not files: nothing happens.
        Drop(form, new DataObject(DataFormats.Text, "some text"), 0);
        // The error count is unchanged.
        Assert.Equal(iErrors + 1, Log.iErrorCount);
        form.Dispose();
    }
}
