using System.Windows.Forms;

/// <summary>
/// PictureBox subclass that never paints its own background.
/// </summary>
public class MyPictureBox : PictureBox
{
    /// <summary>
    /// Empty body skips the base background paint, including BackColor fill.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
        //PictureBox have a bug, that remain some times the previous image loaded, fixing so by overriding this method so it won't paint the background.
    }
}
