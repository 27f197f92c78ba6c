using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

/// <summary>
/// Drawing, file and desktop helpers shared by the menu and the tray form.
/// </summary>
public static class GFuncs
{
    /// <summary>
    /// The icon at its size divided by ratio, e.g. 32 pixels at 0.667 become 48.
    /// </summary>
    public static Icon ResizeIcon(Icon icon, float ratio)
    {
        if (ratio == 1.0f)
            return icon;
        return new Icon(icon, new Size((int)(icon.Width / ratio), (int)(icon.Height / ratio)));
    }

    private static Bitmap ApplyColorMatrix(Bitmap bmp, ColorMatrix cm)
    {
        Bitmap NewBitmap = new Bitmap(bmp.Width, bmp.Height);
        using (Graphics g = Graphics.FromImage(NewBitmap))
        using (ImageAttributes attributes = new ImageAttributes())
        {
            attributes.SetColorMatrix(cm);
            g.DrawImage(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height), 0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel, attributes);
        }
        return NewBitmap;
    }

    /// <summary>
    /// A black copy of the same size whose alpha is the source's times fTransparency.
    /// </summary>
    public static Bitmap CreateShadow(Bitmap bmp, float fTransparency)
    {
        ColorMatrix cm = new ColorMatrix(new float[][] {
            new float[] { 0, 0, 0, 0, 0 },
            new float[] { 0, 0, 0, 0, 0 },
            new float[] { 0, 0, 0, 0, 0 },
            new float[] { 0, 0, 0, fTransparency, 0 },
            new float[] { 0, 0, 0, 0, 1 } });
        return ApplyColorMatrix(bmp, cm);
    }

    public static Bitmap MakeGrayscale3(Bitmap bmp)
    {
        ColorMatrix cm = new ColorMatrix(new float[][] {
            new float[] { .3f, .3f, .3f, 0, 0 },
            new float[] { .59f, .59f, .59f, 0, 0 },
            new float[] { .11f, .11f, .11f, 0, 0 },
            new float[] { 0, 0, 0, 1, 0 },
            new float[] { 0, 0, 0, 0, 1 } });
        return ApplyColorMatrix(bmp, cm);
    }

    public static GraphicsPath RoundedRect(Rectangle bounds, int iRadius)
    {
        GraphicsPath path = new GraphicsPath();
        if (iRadius == 0)
        {
            path.AddRectangle(bounds);
            return path;
        }
        int iDiameter = iRadius * 2;
        Rectangle arc = new Rectangle(bounds.Location, new Size(iDiameter, iDiameter));
        path.AddArc(arc, 180, 90);
        arc.X = bounds.Right - iDiameter;
        path.AddArc(arc, 270, 90);
        arc.Y = bounds.Bottom - iDiameter;
        path.AddArc(arc, 0, 90);
        arc.X = bounds.Left;
        path.AddArc(arc, 90, 90);
        path.CloseFigure();
        return path;
    }

    /// <summary>
    /// A copy of the same size turned by fAngle degrees about pCenter.
    /// </summary>
    public static Bitmap RotateImage(Bitmap bmp, float fAngle, Point pCenter)
    {
        Bitmap NewBitmap = new Bitmap(bmp.Width, bmp.Height);
        using (Graphics g = Graphics.FromImage(NewBitmap))
        {
            g.TranslateTransform(pCenter.X, pCenter.Y);
            g.RotateTransform(fAngle);
            g.TranslateTransform(-pCenter.X, -pCenter.Y);
            g.DrawImage(bmp, new Point(0, 0));
        }
        return NewBitmap;
    }

    public static Icon GetIconForFile(string sPath, Icon FolderIcon)
    {
        if (Directory.Exists(sPath))
            return FolderIcon;
        return Icon.ExtractAssociatedIcon(sPath);
    }

    public static bool IsEmptyFolder(string sPath)
    {
        return !Directory.EnumerateFileSystemEntries(sPath).Any();
    }

    public static bool IsSystemFile(string sPath)
    {
        return (File.GetAttributes(sPath) & FileAttributes.System) == FileAttributes.System;
    }

    /// <summary>
    /// Opens the file through the desktop, as a double click in the file manager would.
    /// </summary>
    public static bool Execute(string sFile, string sArgs)
    {
        try
        {
            try
            {
                Process.Start(new ProcessStartInfo(sFile, sArgs) { UseShellExecute = true });
            }
            catch (Win32Exception) when (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // Mono's shell execute starts only programs; a document or a folder goes to the
                // desktop's opener.
                Process.Start(new ProcessStartInfo("xdg-open", "\"" + sFile + "\"") { UseShellExecute = false });
            }
            return true;
        }
        catch (Exception e)
        {
            Log.logError(e, "File=[" + sFile + "] Args=[" + sArgs + "]");
            return false;
        }
    }

    /// <summary>
    /// Adds or removes this program under the user's Run key, so it starts with the session.
    /// </summary>
    public static void SetStartup(string sName, bool bEnable)
    {
        try
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run"))
            {
                if (bEnable)
                    key.SetValue(sName, "\"" + Application.ExecutablePath + "\"");
                else
                    key.DeleteValue(sName, false);
            }
        }
        catch (Exception e)
        {
            Log.logError(e, "Startup=" + bEnable);
        }
    }

    /// <summary>
    /// The handle of this program's active form, or IntPtr.Zero when another program has the
    /// foreground.
    /// </summary>
    public static IntPtr GetForegroundWindow()
    {
        Form ActiveForm = Form.ActiveForm;
        return ActiveForm == null ? IntPtr.Zero : ActiveForm.Handle;
    }

    public static void MoveWindowToForeground(IntPtr hWnd)
    {
        Form HolderForm = Control.FromHandle(hWnd) as Form;
        if (HolderForm != null)
            HolderForm.Activate();
    }
}
