/*
 * Buffers log lines in a queue and appends them to AppName.log in Config.FilePath on a background
 * thread. The static constructor calls InitValues, which applies defaults, creates the queue and
 * its wake-up event, and starts ProcessLogQueue; later calls return at once. The log methods
 * filter by Config.LogLevel and pass formatted lines to WriteEntry. WriteEntry enqueues under a
 * lock and signals the thread. FlushAndExit stops the thread and drains what remains.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

public static class Log
{
    public static bool bShowingError = false;

    /// <summary>
    /// Counts logged exceptions; past 2000 the process exits.
    /// </summary>
    public static int iErrorCount = 0;

    /// <summary>
    /// Keeps every error and warning in memory whatever the log level, one timestamped line each.
    /// </summary>
    public static string sWarningsLog;

    private static Queue<string> q;
    private static AutoResetEvent auto;
    private static bool bStarted = false;
    private static bool bExit = false;
    /// <summary>
    /// True while the queue thread loops; FlushAndExit reads it to decide who drains the queue.
    /// </summary>
    private static bool bThreadRunning = false;
    /// <summary>
    /// Process id modulo 25, so 0 to 24, printed in each line to tell processes apart.
    /// </summary>
    private static long pId = 0;

    static Log()
    {
        InitValues();
    }

    public static class Config
    {
        public enum LogLevels
        {
            None = 0,
            /// <summary>
            /// Minimum and Medium share the value 1, so both write only errors; warnings and info
            /// need High, and text needs Intensive.
            /// </summary>
            Minimum = 1, Medium = 1,
            High = 2,
            Intensive = 3
        }
        public static LogLevels LogLevel;
        public static bool bEnableUDP;
        public static int iUDPPort = 7777;
        public static string sDestinationAddress = "127.0.0.1";

        public static string AppName;
        public static bool bAutoCrop;
        public static int iCropSize;
        public const int iDefaultCropSize = 32000000;

        public static string FilePath = "";

        public static string ExceptionTitle;
        public static string ExceptionText;
        public static bool bShowDetailedErrors;
        public static int iErrorCount;
        /// <summary>
        /// At 1 or more, error and warning lines go to SendInfoToServer; above 1, every line does.
        /// </summary>
        public static int iReportToServer = 1;
        public static string sReportingUrl = "http://www.loghost.example/workproject/logerror.asp";
    }

    // Needed for Static class finalization.
    private sealed class Destructor
    {
        ~Destructor() { FlushAndExit(); }
    }

    private static readonly Destructor Finalise = new Destructor();

    // This function is often called but repeated initializations are not wanted.
    public static void InitValues(bool bSetDefaultValues = true)
    {
         // The bStarted guard makes repeated calls from each log method cheap no-ops.
         if (!bStarted)
        {
            bStarted = true;
            if (bSetDefaultValues)
            {
                SetDefaultValues();
            }
            sWarningsLog = "";
            pId = System.Diagnostics.Process.GetCurrentProcess().Id % 25;

            auto = new AutoResetEvent(false);
            q = new Queue<String>();
            new Thread(() => { ProcessLogQueue(); }) { IsBackground = true }.Start();
            SayHelloToRemoteServer();
        }
    }
    
    public static Telemetry Tele;

    private static void FlushQueue()
    {
        try
        {
            // Opens, appends to and closes the file once per line, then checks its size.
            while (q.Count > 0)
            {
                Monitor.Enter(q);
                String sLine = q.Dequeue();
                Monitor.Exit(q);
                string sFullpath = Path.Combine(Config.FilePath, Config.AppName + ".log");
                Directory.CreateDirectory(Config.FilePath);
                long lSize;
                using (var f = File.AppendText(sFullpath))
                {
                    f.WriteLine(sLine);
                    f.Flush();
                    lSize = f.BaseStream.Length;
                }
                // CropFile deletes the whole file once it passes iCropSize, and the next line
                // starts a new one.
                if (Config.bAutoCrop)
                    CropFile(sFullpath, lSize);
                if (Config.iReportToServer > 0)
                {
                    if (sLine.Contains("[error]")||sLine.Contains("[warning]")|| Config.iReportToServer>1)
                    {
                        SendInfoToServer(sLine);
                    }
                }

            }
        }
        catch (Exception e)
        {            
            Console.WriteLine(e);
        }
    }

    public static void ProcessLogQueue()
    {
        bThreadRunning = true;
        while (!bExit)
        {
            // Wakes when WriteEntry signals, or after 5 seconds at most.
            auto.WaitOne(5000);
            FlushQueue();
        }
        bThreadRunning = false;
    }

    public static void FlushAndExit()
    {
        // Signals the thread to leave its loop and gives it 2 seconds to finish its last flush.
        if (bThreadRunning)
        {
            bExit = true;
            auto.Set();
            Thread.Sleep(2000);
        }
        // Drains here only when no thread is looping, so two threads never flush at once.
        if (!bThreadRunning)
        {
            FlushQueue();
        }
    }

    private static void AddToInternalString(string type, string message)
    {
        sWarningsLog += String.Format("{0} [{1}] {2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), type, message);
        sWarningsLog += "\r\n";
    }

    public static object logError(string message)
    {
        InitValues();
        AddToInternalString("error", message);
        // Tele must be assigned before the first error is logged.
        Tele.SendTelemetry("CriticalError", message);

        if (Config.LogLevel > 0)
        {
            WriteEntry(message, "error");
        }
        Stats.IncreaseCounter("LOG_ERRORS", 1);
        return 0;
    }
    public static string GetLineNumber(Exception ex)
    {
        string sLineInfo = "";
        try
        {
            string[] parts;
            parts = ex.StackTrace.Split(' ');
            if (parts.Length > 0)
            {
                sLineInfo = parts[parts.Length - 1];
            }
        }
        catch { }
        return sLineInfo;
    }

    //Needed to get a unique id string even between versions.
    private static string Checksum(string s)
    {
        int i, crc = 0;
        for (i = 0; i < s.Length; i++)
            crc += s[i];
        crc %= 0x100;
        return (crc.ToString("X"));
    }

    public static void logError(Exception ex, string sExtraInfo = "")
    {
        // Frame 1 is the method that called logError, whose class and method name go into the
        // message.
        StackFrame sf = new StackTrace().GetFrame(1);
        InitValues();
        Log.Config.iErrorCount++;
        Stats.IncreaseCounter("LOG_EXCEPTIONS", 1);
        string sErrorInfo, sLineInfo;
        sLineInfo = GetLineNumber(ex);
        int col = sf.GetFileColumnNumber();
        string method = sf.GetMethod().Name;
        string sClassName = sf.GetMethod().DeclaringType.Name;
        iErrorCount++;
        int errCode = 0;
        Win32Exception w32ex = ex as Win32Exception;
        if (w32ex == null)
        {
            w32ex = ex.InnerException as Win32Exception;
        }
        if (w32ex != null)
        {
            errCode = w32ex.NativeErrorCode;
        }

        // With no Win32 code, the HRESULT of the exception is used instead.
        if (errCode == 0)
        {
            errCode = System.Runtime.InteropServices.Marshal.GetHRForException(ex);
        }

        // Class checksum "83", method checksum "1F" and code 5 give "831F-5".
        sErrorInfo = Log.Checksum(sClassName) + Log.Checksum(method) + "-" + errCode.ToString("X");
        string sMsg = "Exception [" + sErrorInfo + "] in " + sClassName + "." + method + "() [" + sLineInfo + "]-> " + ex.Message;
        if (Config.LogLevel > 0)
        {
            logError(sMsg);
            if (sExtraInfo.Length > 0)
            {
                logError("ExtraInfo: [" + sExtraInfo + "]");
            }
            logError("StackTrace:" + ex.StackTrace);
            // bShowingError stops a second box from opening while one is on screen.
            if (!bShowingError && Config.bShowDetailedErrors)
            {
                bShowingError = true;
                System.Windows.Forms.MessageBox.Show(Config.ExceptionText + "\r\nError info:" + sErrorInfo, Config.ExceptionTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                bShowingError = false;
            }
            if (iErrorCount > 2000)
            {
                WriteEntry("Too many internal errors. Exiting application", "error");
                FlushAndExit();
                Environment.Exit(0);
            }
            // After any logged exception the level rises to Intensive, so later warnings, info and
            // text are all written.
            Config.LogLevel = Log.Config.LogLevels.Intensive;
        }
    }

    public static void logWarning(string message)
    {
        InitValues();
        AddToInternalString("warning", message);

        if (Config.LogLevel > Config.LogLevels.Minimum)
        {
            WriteEntry(message, "warning");
        }
        Stats.IncreaseCounter("LOG_WARNING", 1);
    }

    public static void logInfo(string message)
    {
        InitValues();
        if (Config.LogLevel > Config.LogLevels.Minimum)
        {
            WriteEntry(message, "info");
        }
        
    }

    public static void logText(string message)
    {
        InitValues();
        if (Config.LogLevel > Config.LogLevels.High)
        {
            WriteEntry(message, "text");
        }
        
    }

    private static void SayHelloToRemoteServer()
    {
        SendInfoToServer("HELLO");
    }
    private static void SendInfoToServer(string s)
    {
        
    }

    private static void WriteEntry(string message, string type)
    {
        InitValues();
        try
        {
            // Thread id 12 in process slot 3 gives "[030C]".
            string mainLine = String.Format("{0} [{1}] [{2:X02}{3:X02}] {4}", DateTime.Now.ToString("yy-MM-dd HH:mm:ss"), type, pId, Thread.CurrentThread.ManagedThreadId, message);

            Monitor.Enter(q);
            q.Enqueue(mainLine);
            Monitor.Exit(q);

            //Send data to UDP port (if configured)
            if (Config.bEnableUDP)
            {
                SendUdp(55555, Config.sDestinationAddress, Config.iUDPPort, System.Text.Encoding.ASCII.GetBytes(mainLine + "\r\n"));
            }

        }
        catch (Exception e)
        {
            Console.WriteLine(e.InnerException);
        }

        // Set even when formatting failed, so the thread still flushes what is queued.
        auto.Set();

    }
    private static void SendUdp(int srcPort, string dstIp, int dstPort, byte[] data)
    {
        try
        {
            using (System.Net.Sockets.UdpClient c = new System.Net.Sockets.UdpClient())
                c.Send(data, data.Length, dstIp, dstPort);
        }
        catch (Exception e)
        {
            Console.WriteLine(e.InnerException);
        }
    }

    private static void CropFile(string FileName, long lLength)
    {
        bool bCrop = false;
        try
        {
            if (lLength > Config.iCropSize)
            {
                bCrop = true;
            }
            if (bCrop)
            {
                File.Delete(FileName);
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }
    }

    public static void SetLogLevel(Config.LogLevels Level)
    {
        Log.Config.LogLevel=Level;
        // SetDefaultValues assigns LogLevel directly, so it keeps the default crop size even
        // though it selects Intensive.
        if (Log.Config.LogLevel >= Config.LogLevels.Intensive)
        {
            // At Intensive the crop size is three times the default, however often the level is
            // set.
            Log.Config.iCropSize = Log.Config.iDefaultCropSize * 3;
        }
        logInfo("Log level set to "+Level.ToString());
    }

    public static Config.LogLevels GetLogLevel()
    {
        return Log.Config.LogLevel;
    }

    public static void SetDefaultValues()
    {
        Config.bEnableUDP = false;
        Config.LogLevel = Config.LogLevels.Intensive;
        Config.iUDPPort = 7777;
        Config.sDestinationAddress  = "127.0.0.1";

        Log.Config.AppName = "logging";
        Log.Config.bAutoCrop = true;
        Log.Config.iCropSize = Log.Config.iDefaultCropSize;
        // An empty FilePath falls back to the folder that holds the executing assembly.
        if (Log.Config.FilePath.Length == 0)
        {
            Log.Config.FilePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        }
        Log.Config.bShowDetailedErrors = false;
        Log.Config.iErrorCount = 0;
        Log.Config.ExceptionTitle = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + " Internal Errror";
        Log.Config.ExceptionText = "An internar error ocurred. Please restart the application. Contact support if the problem persist.\r\nLog at " + Log.Config.FilePath;
    }

}
