using System;
using System.Drawing;
using System.Windows.Forms;

namespace DockFolders
{
    /// <summary>
    /// The tray icon: its menu, its state icon, balloon notices, and the taskbar drag that opens
    /// the menu.
    /// </summary>
    public class SystrayIcon
    {
        public enum Status { Loading, Opened, Closed }

        public Status CurrentStatus;

        public bool EnableDragDrop;

        public static bool bDragInProgress = false;

        private NotifyIcon TrayIcon;

        private Func<Point, bool> OnClick;

        public SystrayIcon(ContextMenu cm, Func<Point, bool> onClick)
        {
            OnClick = onClick;
            EnableDragDrop = false;
            TrayIcon = new NotifyIcon();
            TrayIcon.Text = "DockFolders";
            TrayIcon.ContextMenu = cm;
            TrayIcon.MouseClick += new MouseEventHandler(TrayIcon_MouseClick);
            CurrentStatus = Status.Loading;
            // Left hidden: Form1_Load shows it. Mono docks an icon into the X tray only the first
            // time it is shown, so hiding it here would lose it.
            TrayIcon.Icon = Properties.Resources.Busy;
        }

        public bool Visible
        {
            get { return TrayIcon.Visible; }
            set { TrayIcon.Visible = value; }
        }

        private void TrayIcon_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Stats.IncreaseCounter("SYSTRAY_CLICK", 1);
                OnClick(Cursor.Position);
            }
        }

        /// <summary>
        /// Called every second, so the icon is changed only when the state changes.
        /// </summary>
        public void SetIcon(Status NewStatus)
        {
            if (NewStatus == CurrentStatus)
            {
                return;
            }
            CurrentStatus = NewStatus;
            switch (NewStatus)
            {
                case Status.Loading:
                    TrayIcon.Icon = Properties.Resources.Busy;
                    break;
                case Status.Opened:
                    TrayIcon.Icon = Properties.Resources.icon_down;
                    break;
                default:
                    TrayIcon.Icon = Properties.Resources.icon_up;
                    break;
            }
        }

        public void ShowNotification(string sTitle, string sText, bool bError)
        {
            TrayIcon.ShowBalloonTip(5000, sTitle, sText, bError ? ToolTipIcon.Error : ToolTipIcon.Info);
        }

        public void Dismount()
        {
            TrayIcon.Visible = false;
            TrayIcon.Dispose();
        }

        /// <summary>
        /// Called every second. The left button held on the taskbar starts a drag from another
        /// program: the menu opens at the pointer so the files can be dropped on a folder.
        /// </summary>
        public void TimerProc()
        {
            if (!EnableDragDrop)
            {
                return;
            }
            if (Control.MouseButtons != MouseButtons.Left)
            {
                bDragInProgress = false;
                return;
            }
            Point p = Cursor.Position;
            if (!bDragInProgress && Taskbar.DisplayBounds.Contains(p))
            {
                Log.logInfo("Drag over the taskbar detected. Opening menu...");
                bDragInProgress = true;
                OnClick(p);
            }
        }
    }
}
