using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace DockFolders
{
    public static class Program
    {
        /// <summary>
        /// Held while the program runs; FileMenu releases it before it restarts the program.
        /// </summary>
        public static Mutex mutex;

        public static Telemetry Tele;

        public static bool bMaster, bNotShowTipAgain;

        private static FileStream InstanceLock;

        [STAThread]
        static void Main()
        {
            // Must come first: it serves Newtonsoft.Json from inside the exe when no copy is on
            // disk.
            AssemblyResolver.Init();

            bool bCreated;
            mutex = new Mutex(true, "DockFolders", out bCreated);
            if (!bCreated || !LockInstance())
            {
                return;
            }

            // Log.logError sends every error through Tele, so it is set before anything can log.
            Tele = new Telemetry();
            Log.Tele = Tele;
            Log.Config.AppName = "DockFolders";

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
            Log.FlushAndExit();
        }

        /// <summary>
        /// Mono keeps a named mutex inside one process, so a lock on a file in the temp folder
        /// tells a second start that one is running, on any platform.
        /// </summary>
        private static bool LockInstance()
        {
            try
            {
                InstanceLock = new FileStream(Path.Combine(Path.GetTempPath(), "DockFolders.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                InstanceLock.Lock(0, 1);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public static void ShowTip()
        {
            if (bNotShowTipAgain)
            {
                return;
            }
            MessageBox.Show("DockFolders lives in the system tray, beside the clock.\r\nClick its icon to open the menu of your folders.", "DockFolders", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
