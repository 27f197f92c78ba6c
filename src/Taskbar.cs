/*
 * Works out which edge of the primary screen holds the taskbar, and the taskbar's rectangle, by
 * comparing the screen bounds with the working area. Position picks the edge, and DisplayBounds
 * reads Position to cut that strip from the screen. SystrayIcon.TimerProc tests the pointer
 * against DisplayBounds.
 */
using System.Drawing;
using System.Windows.Forms;

public enum TaskbarPosition
{
    Left,
    Top,
    Right,
    Bottom
}

/// <summary>
/// The taskbar is the strip of the primary screen that its working area leaves out. When no
/// strip is left out the taskbar hides itself: an empty strip on the bottom edge.
/// </summary>
public static class Taskbar
{
    public static Rectangle DisplayBounds
    {
        get
        {
            Rectangle rctScreen = Screen.PrimaryScreen.Bounds;
            Rectangle rctWork = Screen.PrimaryScreen.WorkingArea;
            switch (Position)
            {
                case TaskbarPosition.Top:
                    return Rectangle.FromLTRB(rctScreen.Left, rctScreen.Top, rctScreen.Right, rctWork.Top);
                case TaskbarPosition.Left:
                    return Rectangle.FromLTRB(rctScreen.Left, rctScreen.Top, rctWork.Left, rctScreen.Bottom);
                case TaskbarPosition.Right:
                    return Rectangle.FromLTRB(rctWork.Right, rctScreen.Top, rctScreen.Right, rctScreen.Bottom);
                default:
                    // For example, a 1920x1080 screen whose working area ends at 1040 gives a
                    // strip at Y 1040 that is 40 high. When the working area fills the screen, the
                    // strip is 0 high and Contains never matches it.
                    return Rectangle.FromLTRB(rctScreen.Left, rctWork.Bottom, rctScreen.Right, rctScreen.Bottom);
            }
        }
    }

    public static TaskbarPosition Position
    {
        get
        {
            Rectangle rctScreen = Screen.PrimaryScreen.Bounds;
            Rectangle rctWork = Screen.PrimaryScreen.WorkingArea;
            // Edges are checked top, left, right in turn, so the first inset edge wins and a
            // bottom taskbar falls through all three tests.
            if (rctWork.Top > rctScreen.Top)
                return TaskbarPosition.Top;
            if (rctWork.Left > rctScreen.Left)
                return TaskbarPosition.Left;
            if (rctWork.Right < rctScreen.Right)
                return TaskbarPosition.Right;
            return TaskbarPosition.Bottom;
        }
    }

    public static bool AutoHide
    {
        get { return Screen.PrimaryScreen.WorkingArea == Screen.PrimaryScreen.Bounds; }
    }
}
