using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DockFolders
{
    /// <summary>
    /// Registers Shift+Ctrl+F1 for a form; Windows then sends it WM_HOTKEY when the keys are
    /// pressed.
    /// </summary>
    public class HotKeys
    {
        public readonly int WM_HOTKEYPRESS = 0x0312;

        private const uint MOD_CONTROL = 0x0002;
        private const uint MOD_SHIFT = 0x0004;

        [DllImport("user32.dll")]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        public HotKeys(Form form)
        {
            if (!RegisterHotKey(form.Handle, 1, MOD_SHIFT | MOD_CONTROL, (uint)Keys.F1))
            {
                Log.logWarning("Hotkey Shift+Ctrl+F1 could not be registered");
            }
        }
    }
}
