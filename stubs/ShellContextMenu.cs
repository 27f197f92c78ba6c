// Stand-in for the Windows shell's own context menu of a file, which can't be had here: a menu
// with one "Open" item that opens the files through the desktop.
using System.Drawing;
using System.IO;
using System.Windows.Forms;

public class ShellContextMenu
{
    /// <summary>
    /// Shows the menu at screen point p.
    /// </summary>
    public void ShowContextMenu(FileInfo[] files, Point p)
    {
        ContextMenuStrip menu = new ContextMenuStrip();
        menu.Items.Add("Open", null, (sender, e) =>
        {
            foreach (FileInfo file in files)
                GFuncs.Execute(file.FullName, "");
        });
        menu.Show(p);
    }
}
