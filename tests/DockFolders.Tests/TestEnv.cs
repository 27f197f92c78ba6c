using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Windows Forms and the program's statics (Log, Stats, Program) are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The world the program runs in during the tests: a temporary working folder (usage.stats),
/// AppData (the settings file), TMP (an ignored path), and a desktop opener on PATH that writes
/// down what it is asked to open.
/// </summary>
static class TestEnv
{
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "dockfolders-tests-" + Guid.NewGuid().ToString("N"));
    public static readonly string Opened = Path.Combine(Root, "opened.txt");
    public static readonly string Ignored = Path.Combine(Root, "ignored");

    static TestEnv()
    {
        Directory.CreateDirectory(Path.Combine(Root, "cwd"));
        Directory.SetCurrentDirectory(Path.Combine(Root, "cwd"));
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "appdata"));
        Environment.SetEnvironmentVariable("TMP", Ignored);
        Environment.SetEnvironmentVariable("TEMP", Ignored);
        string sBin = Path.Combine(Root, "bin");
        Directory.CreateDirectory(sBin);
        File.WriteAllText(Path.Combine(sBin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> \"" + Opened + "\"\n");
        Process.Start("chmod", "+x " + Path.Combine(sBin, "xdg-open")).WaitForExit();
        Environment.SetEnvironmentVariable("PATH", sBin + ":" + Environment.GetEnvironmentVariable("PATH"));
        // As Program.Main sets them up.
        DockFolders.Program.Tele = new Telemetry();
        Log.Tele = DockFolders.Program.Tele;
        Log.Config.AppName = "DockFolders";
        DockFolders.Program.bNotShowTipAgain = true;
    }

    /// <summary>
    /// Sets the world up, once, before a test class touches the program.
    /// </summary>
    public static void Init()
    {
    }

    /// <summary>
    /// Creates the entries under a new folder, in order and a little apart in time; a name ending
    /// in '/' is a folder.
    /// </summary>
    public static string MakeTree(params string[] sEntries)
    {
        string sDir = Path.Combine(Root, Guid.NewGuid().ToString("N").Substring(0, 8));
        DateTime dTime = DateTime.Now.AddHours(-1);
        foreach (string sEntry in sEntries)
        {
            string sPath = Path.Combine(sDir, sEntry.TrimEnd('/'));
            dTime = dTime.AddMinutes(1);
            if (sEntry.EndsWith("/"))
            {
                Directory.CreateDirectory(sPath);
                continue;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(sPath));
            File.WriteAllText(sPath, sEntry);
            File.SetLastWriteTime(sPath, dTime);
        }
        Directory.CreateDirectory(sDir);
        return sDir;
    }

    public static void WriteSettings(string sJson)
    {
        string sFolder = Path.Combine(Root, "appdata", "DockFolders");
        Directory.CreateDirectory(sFolder);
        File.WriteAllText(Path.Combine(sFolder, "DockFolder.cfg"), sJson);
    }

    public static string Json(string s)
    {
        return Newtonsoft.Json.JsonConvert.ToString(s);
    }

    public static FieldInfo Field(Type t, string sName)
    {
        for (; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(sName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            if (f != null)
                return f;
        }
        throw new MissingFieldException(sName);
    }

    public static T Get<T>(object o, string sField)
    {
        return (T)Field(o.GetType(), sField).GetValue(o);
    }

    public static void Set(object o, string sField, object value)
    {
        Field(o.GetType(), sField).SetValue(o, value);
    }

    /// <summary>
    /// Calls a method the program reaches through an event or a timer.
    /// </summary>
    public static object Call(object o, string sMethod, params object[] args)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == sMethod && x.GetParameters().Length == args.Length);
            if (m != null)
                return m.Invoke(o, args);
        }
        throw new MissingMethodException(sMethod);
    }

    public static T Find<T>(Control parent, string sName) where T : Control
    {
        return (T)parent.Controls.Find(sName, true)[0];
    }

    public static string[] Labels(FanMenu menu, int iParent)
    {
        return Enumerable.Range(0, menu.MenuItems.Count).Select(i => (GRItem)menu.MenuItems[i]).Where(g => g.iParent == iParent).Select(g => g.sItemLabel).ToArray();
    }

    public static int IndexOf(FanMenu menu, string sLabel)
    {
        return Enumerable.Range(0, menu.MenuItems.Count).First(i => ((GRItem)menu.MenuItems[i]).sItemLabel == sLabel);
    }

    /// <summary>
    /// Waits for something a background thread or process does, five seconds at most.
    /// </summary>
    public static bool WaitFor(Func<bool> condition)
    {
        for (int i = 0; i < 50 && !condition(); i++)
            Thread.Sleep(100);
        return condition();
    }

    /// <summary>
    /// The text of a file that the log's writer thread may write or delete meanwhile, read by
    /// another process: Mono keeps the share mode of a file's first opener until all its handles
    /// close, so a reader in this process can make the log's next append fail.
    /// </summary>
    public static string ReadShared(string sFile)
    {
        Process p = Process.Start(new ProcessStartInfo("cat", "\"" + sFile + "\"") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
        string sText = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return sText;
    }

    public static string[] OpenedFiles()
    {
        return File.Exists(Opened) ? File.ReadAllLines(Opened) : new string[0];
    }
}
