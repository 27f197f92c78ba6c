/*
 * Draws a tree of labelled icons as a fanned, animated menu on a borderless, screen-sized form
 * whose background colour is keyed out as transparent, and turns mouse and keyboard input into
 * selections. Items are added with AddMenuItem, laid out by CalculatePositions, and drawn only
 * once bReady is true; Expand or Show opens the menu and Collapse closes it. Both set an animation
 * frame count that a 30 ms timer counts down, and each tick triggers a repaint until it reaches
 * zero. iSelected and iCurrentLevel decide which branch is unfolded. Clicks and activations are
 * passed out through the virtual Signal_ methods, which a subclass overrides.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Specialized;
using System.Media;

// Fan menu class definition
public class FanMenu
{
    public Config CFG;

    public bool bMenuVisible { get; set; }
    /// <summary>
    /// Runs for the whole life of the object. Each tick lowers iAnimationFrame, hides the form once
    /// closing has finished, and collapses the menu when another window takes the foreground.
    /// </summary>
    private Timer AnimateTimer;

    private Bitmap ScreenBitmap;
    /// <summary>
    /// iCurrentLevel is how many levels are unfolded, with 0 meaning only root items. iSelected is
    /// the folder whose children are open, or -1 for the root.
    /// </summary>
    private int iCurrentLevel, iSelected;
    /// <summary>
    /// Time of the last accepted leaf click, in milliseconds, used to drop a second click within
    /// 800 ms.
    /// </summary>
    private long lLastMouseClickMillis;

    public System.Windows.Forms.Control HolderControl { get; set; }
    public System.Windows.Forms.Form HolderForm { get; set; }

    public Icon FolderIcon;

    public int iMaxVerticalItems;
    public int iMaxLevels;
    public int iHMargin;
    public int WindowShift = 700;

    /// <summary>
    /// Reset to -1 each time a new desktop snapshot is taken.
    /// </summary>
    public long lLastPixelSignature;
    /// <summary>
    /// Set when the menu closes because focus moved away. The next Expand is then skipped once, so
    /// the tray click that took focus does not reopen the menu straight away.
    /// </summary>
    public bool bIgnoreSysTrayClick;

    /// <summary>
    /// Every pixel painted in this colour is see-through, because SetWindowStyle also makes it the
    /// form's TransparencyKey.
    /// </summary>
    public Color TransparencyColor;
    public Brush TransparencyBrush;
    public int iLastHighlightedItem;
    public Point pLastMousePos;
    public int iAnimationFrame;
    public bool bHighQuality;
    /// <summary>
    /// 96 divided by the screen's logical DPI, so it is 1.0 at 96 DPI and about 0.667 at 144 DPI.
    /// </summary>
    public float DPIRatio;

    public SoundPlayer sndInflate { get; set; }
    public SoundPlayer sndDeflate { get; set; }
    public SoundPlayer sndError { get; set; }
    public SoundPlayer sndOpen { get; set; }

    public Point pLastDeployPoint;

    private System.Windows.Forms.ToolTip toolTip1;

    public Tree MenuItems;
    public bool bReady { get; set; }

    public bool bMouseDown;
    public Point pStartMouseDown;

    /// <summary>
    /// SetWindowStyle has to run before CalculateWindowPosition, because it creates HolderControl
    /// and CalculateWindowPosition resizes it.
    /// </summary>
    public FanMenu(Form ParentForm)
    {
        iAnimationFrame = 0;
        HolderForm = ParentForm;
        CFG = new Config();

        MenuItems = new Tree();
        AnimateTimer = null;
        bMenuVisible = false;
        iCurrentLevel = 0;
        iSelected = -1;
        iLastHighlightedItem = -1;
        iMaxVerticalItems = 18;
        iMaxLevels = 7;
        iHMargin = 26;
        bReady = false;
        bIgnoreSysTrayClick = false;
        WindowShift = 700;
        sndInflate = null;
        sndDeflate = null;
        sndError = null;
        sndOpen = null;
        bMouseDown = false;
        lLastMouseClickMillis = 0;
        SetWindowStyle(HolderForm);
        CalculateWindowPosition();
        bHighQuality = false;
        ScreenBitmap = null;
        toolTip1 = null;

        AnimateTimer = new System.Windows.Forms.Timer();
        AnimateTimer.Interval = 30;
        AnimateTimer.Tick += new EventHandler(OnTimerEvent);
        AnimateTimer.Enabled = true;
        WinAPI.SetProcessDPIAware();
        // The default opening point is 200 px in from the right edge and 24 px above the bottom of
        // the primary working area. Expand and SetOpeningPoint replace it.
        int x = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - 200;
        int y = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - 24;
        pLastDeployPoint = new Point(x, y);
        IntPtr sDC = WinAPI.GetDC(IntPtr.Zero);
        DPIRatio = (float)96 / WinAPI.GetDeviceCaps(sDC, (int)DeviceCap.LOGPIXELSX);
        WinAPI.ReleaseDC(IntPtr.Zero, sDC);
        Log.logInfo("Screen info=> DPI ratio=" + DPIRatio + " WorkingArea:" + System.Windows.Forms.Screen.PrimaryScreen.WorkingArea);
    }

    /// <summary>
    /// Scales a point by DPIRatio. At 144 DPI, (300, 600) becomes (200, 400).
    /// </summary>
    public Point RealMousePos(Point p)
    {
        return new Point((int)(p.X * DPIRatio), (int)(p.Y * DPIRatio));
    }

    /// <summary>
    /// Keeps at most one balloon tooltip for the item at iIndex, storing the index in Tag. The same
    /// index keeps the current tooltip, a new index replaces it, and -1 removes it. Nothing happens
    /// unless tooltips are enabled in the config.
    /// </summary>
    private void ManageTooltip(int iIndex)
    {
        if (!CFG.EnableTooltips)
            return;

        if (iIndex == -1)
        {
            if (toolTip1 != null)
            {
                toolTip1.Dispose(); toolTip1 = null;
            }
            return;
        }
        if (toolTip1 != null)
        {
            if (toolTip1.Tag.ToString() == iIndex.ToString())
                return;
            toolTip1.Dispose(); toolTip1 = null;
        }

        toolTip1 = new System.Windows.Forms.ToolTip();
        toolTip1.AutoPopDelay = 4000;
        toolTip1.InitialDelay = 2000;
        toolTip1.ReshowDelay = 500;
        toolTip1.UseAnimation = true;
        toolTip1.UseFading = true;
        toolTip1.ShowAlways = true;
        toolTip1.IsBalloon = true;
        toolTip1.Tag = iIndex.ToString();
        GRItem Item = (GRItem)MenuItems[iIndex];
        toolTip1.ToolTipTitle = Item.sItemLabel;
        toolTip1.SetToolTip(this.HolderControl, Item.sItemInfo);
    }
    /// <summary>
    /// DimGray is painted for empty areas and is also the form's transparency key, so those areas
    /// show the desktop. Every mouse and paint event of the menu is wired to HolderControl.
    /// </summary>
    private void SetWindowStyle(Form HolderForm)
    {
        TransparencyColor = Color.DimGray;
        TransparencyBrush = new SolidBrush(TransparencyColor);
        HolderForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        HolderForm.BackColor = TransparencyColor;
        HolderForm.TransparencyKey = TransparencyColor;
        HolderForm.ShowInTaskbar = false;

        HolderControl = new MyPictureBox();
        HolderControl.Dock = System.Windows.Forms.DockStyle.Fill;

        HolderControl.Paint += new System.Windows.Forms.PaintEventHandler(EventCallback_ProcessPaint);
        HolderControl.MouseMove += new System.Windows.Forms.MouseEventHandler(EventCallback_ProcessMouseMove);

        HolderControl.MouseDown += new System.Windows.Forms.MouseEventHandler(EventCallback_ProcessMouseDown);
        HolderControl.MouseUp += new System.Windows.Forms.MouseEventHandler(EventCallback_ProcessMouseUp);

        HolderControl.MouseClick += new System.Windows.Forms.MouseEventHandler(EventCallback_ProcessFormMouseClick);
        HolderControl.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(EventCallback_ProcessFormMouseDoubleClick);
        HolderForm.LostFocus += new EventHandler(ProcessFormLostFocus);
        HolderForm.Controls.Add(HolderControl);
    }

    /// <summary>
    /// Recomputes DPIRatio on each call, then divides the working area by it. A 1920-wide area at
    /// 144 DPI gives 1920 / 0.667 = 2880.
    /// </summary>
    public Size GetScreenSize()
    {
        IntPtr sDC = WinAPI.GetDC(IntPtr.Zero);
        DPIRatio = (float)96 / WinAPI.GetDeviceCaps(sDC, (int)DeviceCap.LOGPIXELSX);
        WinAPI.ReleaseDC(IntPtr.Zero, sDC);
        int iScrW = (int)(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width / DPIRatio);
        int iScrH = (int)(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height / DPIRatio);
        return new Size(iScrW, iScrH);
    }

    /// <summary>
    /// Stretches both the form and HolderControl over the whole scaled working area from (0,0), and
    /// returns that rectangle for the desktop capture.
    /// </summary>
    public Rectangle CalculateWindowPosition()
    {
        Size scrSize = GetScreenSize();
        int iScrW = scrSize.Width;
        int iScrH = scrSize.Height;
        Rectangle rct = new Rectangle(0, 0, iScrW, iScrH);
        HolderControl.Location = new Point(0, 0);
        HolderControl.Size = new Size(iScrW, iScrH);
        HolderForm.Location = new Point(rct.X, rct.Y);
        HolderForm.Size = new Size(iScrW, iScrH);
        return rct;
    }
    /// <summary>
    /// Paints the deflating frames while closing and the unfolded branches while open. After a
    /// close, once the form is hidden, the tray-click block is cleared.
    /// </summary>
    private void EventCallback_ProcessPaint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
        if (!bReady)
            return;
        Graphics g = e.Graphics;
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        if (!bMenuVisible)
            ManagePaintClosing(g);
        else
            ManagePaintOpening(g);
        if (!bMenuVisible && !HolderForm.Visible)
            bIgnoreSysTrayClick = false;
    }

    private void EventCallback_ProcessMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        if (!bReady)
            return;
        // A drag starts once the pointer moves more than 6 px in Manhattan distance from where the
        // button went down. For example, 4 px across plus 3 px down is 7 px and starts it.
        if (bMouseDown && CFG.EnableDragDrop)
        {
            if (Math.Abs(e.Location.X - pStartMouseDown.X) + Math.Abs(e.Location.Y - pStartMouseDown.Y) > 6)
                TriggerDrag();

        }
        ProcessMouseMove(e.Location);
    }

    private void EventCallback_ProcessMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        bMouseDown = true;
        pStartMouseDown = e.Location;
    }

    private void EventCallback_ProcessMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        bMouseDown = false;
    }
    private void EventCallback_ProcessFormMouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        if (!bReady)
            return;
        if (e.Button == System.Windows.Forms.MouseButtons.Left)
            ProcessMouseLDClick(e.Location);
    }
    private void EventCallback_ProcessFormMouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        if (!bReady)
            return;
        if (e.Button == System.Windows.Forms.MouseButtons.Left)
            ProcessMouseLClick(e.Location);
        else
        if (e.Button == System.Windows.Forms.MouseButtons.Right)
        {
            if (bMenuVisible && CFG.Properties)
                ProcessMouseRClick(e.Location);
        }

    }
    /// <summary>
    /// Clears bMouseDown first so further moves do not start a second drag. The menu collapses,
    /// then the hovered item's sItemInfo is offered to other applications as a one-entry file drop
    /// list with Copy effect. Without a hovered item nothing is dragged.
    /// </summary>
    private void TriggerDrag()
    {
        bMouseDown = false;
        StringCollection paths = new StringCollection();
        int iaux = iLastHighlightedItem;
        Stats.IncreaseCounter("DRAGNDROP", 1);
        Log.logInfo("Drag & Drop files from item " + iaux);
        if (iaux != -1)
        {
            this.Collapse();
            GRItem Item = (GRItem)MenuItems[iaux];
            paths.Add(Item.sItemInfo);

            DataObject filedata = new DataObject();
            filedata.SetFileDropList(paths);
            HolderControl.DoDragDrop(filedata, System.Windows.Forms.DragDropEffects.Copy);
        }
    }
    private void ProcessFormLostFocus(object sender, EventArgs e)
    {
        if (!bReady)
            return;
        if (bMenuVisible)
        {
            bIgnoreSysTrayClick = true;
            Collapse();
        }
    }

    /// <summary>
    /// Clearing bReady makes the paint, mouse, keyboard and timer handlers return early until the
    /// caller sets it true again after rebuilding the tree.
    /// </summary>
    public void ClearMenu()
    {
        bReady = false;
        for (int i = 0; i < MenuItems.Count; i++)
            MenuItems[i] = null;
        MenuItems = new Tree();
    }
    /// <summary>
    /// Icons 32 px high are rescaled by DPIRatio when it is not 1. A ShadowShift of -1 gives a
    /// temporary 4,4 shadow, which CalculatePositions replaces per slot. A child's first rotation
    /// comes from its parent's current child count and is also overwritten by layout. Returns the
    /// index that the tree assigns.
    /// </summary>
    public int AddMenuItem(string sValue, string sLabel, Icon ico, int iParent = -1)
    {
        GRItem NewItem;
        Icon HalfSize = ico;
        if (DPIRatio != 1.0f && ico.Height == 32)
            HalfSize = GFuncs.ResizeIcon(ico, DPIRatio);
        NewItem = new GRItem(sValue, sLabel, HalfSize);
        if (CFG.ShadowShift != -1)
            NewItem.SetEffects(CFG.InflateOver, CFG.ShadowShift, CFG.ShadowShift);
        else
            NewItem.SetEffects(CFG.InflateOver, 4, 4);
        if (iParent != -1)
        {
            float fch = MenuItems[iParent].iNumChildren;
            NewItem.SetRotation(fch);
        }
        NewItem.CreateBitmaps(CFG, CFG.SaveMemoryMode);
        return MenuItems.AddItem(NewItem, iParent);
    }

    /// <summary>
    /// Each item gets a vertical slot. Root items take 0, 1, 2… in order. Children are centred on
    /// their parent's slot and pushed down so they end at or before iMaxVerticalItems. The slot
    /// sets the item's height above the start point, a small sideways drift and a rotation, and
    /// each level moves the item one icon width plus margin to the left.
    /// </summary>
    public void CalculatePositions(int iStart = 0)
    {
        int iMaxLevelsReal = 0;
        int iRootItems = 0;
        int iHsep = 1;
        if (MenuItems.Count == 0)
            return;
        // The fan starts half the first item's height to the right of the deploy point, and just
        // above the bottom of the scaled working area, less half the inflate amount.
        int iStartX = pLastDeployPoint.X + ((GRItem)MenuItems[0]).getHeight() / 2;
        int iTaskIconHeigth = Taskbar.DisplayBounds.Height;
        int iStartY = (int)(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height / DPIRatio);
        iStartY = iStartY - ((GRItem)MenuItems[0]).getHeight();
        iStartY -= CFG.InflateOver / 2;
        Log.logInfo("Launch at start point (X=" + iStartX + ",Y=" + iStartY + ") TaskBar position:" + Taskbar.DisplayBounds);

        if (CFG.Curve < 1)
            iMaxVerticalItems = 24;
        else
            iMaxVerticalItems = 18;
        if (Taskbar.AutoHide)
            iStartY -= iTaskIconHeigth;
        // With the taskbar at the top, iHsep becomes -1, so slots stack downward from just below
        // the taskbar instead of upward.
        if (Taskbar.Position == TaskbarPosition.Top)
        {
            iHsep = -1;
            iStartY = iTaskIconHeigth;
        }
        int iNumChildren;
        int mpx;
        int mpy;
        int cply;
        int iDivider = iStart;
        iHMargin = Math.Min(CFG.ColumnSeparation, 75);
        // Curve is capped at 100 and turned into a fraction. For example, 50 gives 0.5 rotation
        // per slot.
        float fc = (Math.Min(CFG.Curve, 100) / 100f);
        for (int i = iStart; i < MenuItems.Count; i++)
        {
            GRItem Item = (GRItem)MenuItems[i];
            Item.iChildrenLevel = 0;
            iDivider++;
            if (Item.iParent != -1)
            {
                GRItem ParentItem = (GRItem)MenuItems[Item.iParent];
                // The parent's iChildrenLevel counts its children met so far in this loop; it is
                // reset to 0 when the parent itself is visited. For a parent in slot 16 with 6
                // children, 16 - 3 = 13, and 13 + 6 = 19 is over 18, so the first child goes to
                // slot 12.
                iNumChildren = ParentItem.iChildrenLevel++;
                int iRealChildId = ParentItem.iId - (ParentItem.iNumChildren / 2);
                if ((iRealChildId + ParentItem.iNumChildren) > iMaxVerticalItems)
                    iRealChildId = iRealChildId - ((iRealChildId + ParentItem.iNumChildren) - iMaxVerticalItems);
                if (iRealChildId < 0)
                    iRealChildId = 0;
                iNumChildren += iRealChildId;
                Item.SetHidePosition(ParentItem.iPosX, ParentItem.iPosY);

            }
            else
                iNumChildren = iRootItems++;

            if (iNumChildren < 0)
                iNumChildren = 0;
            iMaxLevelsReal = Math.Max(iMaxLevelsReal, Item.iLevel);
            // iDivider - 1 equals i here, so the slot is saved in the item's iId, which the branch
            // above reads back as a parent's slot. The condition leaves the last item's iId
            // unchanged.
            if (iDivider < MenuItems.Count)
                MenuItems[iDivider - 1].iId = iNumChildren;
            // Worked example with fc 0.5, slot 4, height 32, level 1, icon width 32 and margin 26.
            // Rotation is 2.0, Y is startY - 144 - 8, and X is startX + 4 - 58.
            float rotation = (iNumChildren * (fc) * iHsep);

            cply = (iStartY - ((Item.getHeight() + 4) * iNumChildren) * iHsep);
            mpx = (int)(iStartX + iNumChildren * rotation / 2f * iHsep);
            mpx -= (Item.iLevel * (Item.rctIcon.Width + iHMargin));
            cply -= (Item.iLevel * (8 * iHsep));
            Item.SetPosition(mpx, cply);
            Item.SetRotation(rotation);
            // With automatic shadows, the two offsets change with the slot. Slot 0 gives 2 and 6,
            // while slot 12 gives 4 and 2.
            if (CFG.ShadowShift == -1)
                Item.SetEffects(CFG.InflateOver, Math.Max(6, iNumChildren) / 3, Math.Max(6, 18 - iNumChildren) / 3);
            if (Item.iParent == -1)
                Item.SetHidePosition(iStartX, iHsep == 1 ? (int)(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height / DPIRatio) : 0);
        }
    }


    /// <summary>
    /// Replaces the previous snapshot with a 32-bit copy of the screen area under the form.
    /// High-quality paints draw this copy as the background.
    /// </summary>
    public void CopyDesktopBackground(Rectangle rct)
    {
        if (ScreenBitmap != null)
            ScreenBitmap.Dispose();
        ScreenBitmap = new Bitmap(rct.Width, rct.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        Graphics gr = Graphics.FromImage(ScreenBitmap);
        gr.CopyFromScreen(rct.X, rct.Y, 0, 0, rct.Size);
        gr.Dispose();
        lLastPixelSignature = -1;

    }
    /// <summary>
    /// Both opening and closing use the configured number of animation steps; the flag does not
    /// change the count.
    /// </summary>
    private void RestartAnimationCounter(bool bOpen = true)
    {
        iAnimationFrame = CFG.getAnimationSteps();
    }
    private void OnTimerEvent(Object source, EventArgs e)
    {
        bool bRedraw = false;
        if (!bReady)
            return;
        // Hides the form only after a close has played all its frames.
        if (HolderForm.Visible && !bMenuVisible && iAnimationFrame == 0)
        {
            bIgnoreSysTrayClick = false;
            HolderForm.Hide();
        }
        if (iAnimationFrame > 0)
        {
            iAnimationFrame--;
            bRedraw = true;
        }
        if (!bMenuVisible)
            iSelected = -1;
        // Once opening has finished, losing the foreground closes the menu and sets the flag that
        // makes the next Expand be skipped once.
        if (bMenuVisible && iAnimationFrame == 0)
        {
            IntPtr hwnd = GFuncs.GetForegroundWindow();
            if (hwnd != HolderForm.Handle)
            {
                bIgnoreSysTrayClick = true;
                Collapse();
            }
        }
        if (bRedraw)
            HolderControl.Invalidate();
    }

    /// <summary>
    /// While frames remain, every item deflates or hides. On the last frame the whole area,
    /// including the form's own surface, is filled with the transparency colour, leaving nothing
    /// visible.
    /// </summary>
    private void ManagePaintClosing(Graphics g)
    {
        if (!HolderForm.Visible)
            return;
        if (iAnimationFrame > 0)
        {

            if (bHighQuality)
                g.DrawImage(ScreenBitmap, 0, 0);
            for (int i = 0; i < MenuItems.Count; i++)
            {
                GRItem Item = (GRItem)MenuItems[i];
                Item.DeflateOrHide(g);
            }
        }
        else
        {
            g.FillRectangle(TransparencyBrush, new Rectangle(0, 0, HolderForm.Width, HolderForm.Height));
            using (Graphics graph = HolderForm.CreateGraphics())
            {
                graph.FillRectangle(TransparencyBrush, new Rectangle(0, 0, HolderForm.Width, HolderForm.Height));
                graph.Dispose();
            }
            bIgnoreSysTrayClick = false;
        }

    }
    /// <summary>
    /// A Bezier curve joins the child's left edge, 8 px left of it, to the parent's right side, 8
    /// px right of the parent. The control points are 10 px right of the child and 26 px left of
    /// the parent. The link is drawn thick and dark blue when the item sits above the open level
    /// and IsDirectChildren holds for it and the selected folder.
    /// </summary>
    private void DrawConnectingLines(Graphics g, GRItem Item, int iCurrentPaintingItem)
    {
        int shiftY = Item.iMarginRotationY + (Item.iHeight / 2);
        GRItem Parent = (GRItem)MenuItems[Item.iParent];
        // line parent=>child
        Point pt = Item.GetAnimationPosition();
        int y = pt.Y + Item.CurrentDress.PaintShift.Y + shiftY;
        Point Ch_Start = new Point(pt.X - 8, y);
        Point Ch_Mid = new Point(Ch_Start.X + 10, Ch_Start.Y);
        Point Pt_Start = new Point(Parent.GetRealPosX() + 8, Parent.GetRealPosY() + shiftY);
        Point Pt_Mid = new Point(Pt_Start.X - 26, Pt_Start.Y);
        if (Item.iLevel < iCurrentLevel && MenuItems.IsDirectChildren(iCurrentPaintingItem, iSelected))
        {
            Pen pn = new Pen(Brushes.DarkBlue);
            pn.Width = 3;
            g.DrawBezier(pn, Ch_Start, Ch_Mid, Pt_Mid, Pt_Start);
            pn.Dispose();
        }
        else
            g.DrawBezier(Pens.Gray, Ch_Start, Ch_Mid, Pt_Mid, Pt_Start);
    }

    /// <summary>
    /// Items deeper than the open level deflate. Once a branch is open, items outside the branch
    /// related to iSelected deflate too. Lines are drawn in the first loop and items are collected,
    /// so the items drawn afterwards cover the lines. Items above the open level are drawn folded.
    /// </summary>
    private void ManagePaintOpening(Graphics g)
    {
        int i;
        List<GRItem> ByLevel = new List<GRItem>();
        if (bHighQuality)
            g.DrawImage(ScreenBitmap, 0, 0);
        else
            g.FillRectangle(TransparencyBrush, new Rectangle(0, 0, HolderForm.Width, HolderForm.Height));
        if (!HolderControl.Visible)
            HolderControl.Show();
        if (!HolderForm.Visible)
            HolderForm.Show();
        for (i = 0; i < MenuItems.Count; i++)
        {
            GRItem Item = (GRItem)MenuItems[i];
            if (Item.iLevel > iCurrentLevel)
                Item.DeflateOrHide(g);
            else
            {
                if (iCurrentLevel > 0)
                {
                    if (!MenuItems.IsRelatedBranch(i, iSelected))
                    {
                        Item.DeflateOrHide(g);
                        continue;
                    }
                }
                if (Item.iLevel > 0)
                    DrawConnectingLines(g, Item, i);
                bool bLastFolded = (iCurrentLevel == Item.iLevel ? false : true);
                Item.Show();
                Item.bLastFoldedStatus = bLastFolded;
                ByLevel.Add(Item);
            }
        }
        foreach (GRItem Item in ByLevel)
            Item.Draw(g, Item.bLastFoldedStatus);
    }
    public void SetOpeningPoint(Point p)
    {
        pLastDeployPoint = new Point(p.X, p.Y);
    }
    /// <summary>
    /// Does nothing before items are ready or while the menu is open. A pending tray-click block
    /// cancels this one opening and is then cleared.
    /// </summary>
    public void Expand(Point pClickPoint)
    {
        if (!bReady)
            return;
        if (bMenuVisible)
            return;

        pLastDeployPoint = new Point(pClickPoint.X, pClickPoint.Y);

        if (!bIgnoreSysTrayClick)
            Show(pClickPoint);
        bIgnoreSysTrayClick = false;
    }
    /// <summary>
    /// Plays the closing animation from its first frame and removes any highlight. Calling it while
    /// already closed has no effect.
    /// </summary>
    public void Collapse()
    {

        if (!bMenuVisible)
            return;
        bMenuVisible = false;
        RestartAnimationCounter(true);
        if (sndDeflate != null && CFG.Sound)
            sndDeflate.Play();
        SetHighlightedItem(-1, false);
    }
    public void Show(Point pMousePos)
    {
        // Example: clicking at x = 1800 on a 1920-wide working area gives 480 + 120 = 600.
        WindowShift = 480 - (pMousePos.X - System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width);
        // The desktop is captured before the form is shown, so the snapshot is of what lies
        // beneath it.
        CopyDesktopBackground(CalculateWindowPosition());
        GFuncs.MoveWindowToForeground(HolderForm.Handle);
        iCurrentLevel = 0;
        HolderForm.Show();
        RestartAnimationCounter();
        bMenuVisible = true;
        if (sndInflate != null && CFG.Sound)
            sndInflate.Play();
    }

    /// <summary>
    /// Moves the highlight flag from the old item to the new one, with -1 meaning none. With
    /// bRedraw it redraws just those two items directly instead of invalidating the control.
    /// Indexes past the end are logged and ignored, and any exception is logged rather than thrown.
    /// </summary>
    public void SetHighlightedItem(int iItem, bool bRedraw = false)
    {

        if (iItem == iLastHighlightedItem)
            return;
        if (iItem >= MenuItems.Count)
        {
            Log.logWarning("Blocked higlight item " + iItem + " cause is higher than num items (" + MenuItems.Count + ")");
            return;
        }
        GRItem Item;
        int iaux = iLastHighlightedItem;
        try
        {
            if (iLastHighlightedItem != -1)
                ((GRItem)MenuItems[iLastHighlightedItem]).bHiglighted = false;
            if (iItem != -1)
                ((GRItem)MenuItems[iItem]).bHiglighted = true;
            iLastHighlightedItem = iItem;
            if (bRedraw)
            {
                Graphics g = HolderControl.CreateGraphics();
                if (iaux != -1)
                {
                    Item = (GRItem)MenuItems[iaux];
                    Item.Draw(g, Item.bLastFoldedStatus);
                }
                if (iItem != -1)
                {
                    Item = (GRItem)MenuItems[iItem];
                    Item.Draw(g, Item.bLastFoldedStatus);
                }
                g.Dispose();

            }
            if (iItem != -1)
            {
                if (iItem != -1)
                    ManageTooltip(iItem);
                Signal_MouseOverItem(iItem, new Point(0, 0));
            }
        }
        catch (Exception e)
        {
            Log.logError(e, "index=" + iItem);
        }

    }
    /// <summary>
    /// For a folder below iMaxLevels, clicking it again while it is open folds back to its parent;
    /// otherwise it opens one level below it. Folders at the depth limit act like leaves. A leaf
    /// click is reported unless it comes within 800 ms of the last one. With bOnlyExpand, a leaf
    /// instead opens its parent's branch, or returns to the root.
    /// </summary>
    public void ActivateItem(int iItemIndex, Point pMousePos, bool bOnlyExpand = false)
    {
        Signal_ActivateItem(iItemIndex);
        GRItem Item = (GRItem)MenuItems[iItemIndex];
        bool bSilent = true;
        if (Item.isFolder)
        {
            if (Item.iLevel >= iMaxLevels)
            {
                if (!bOnlyExpand)
                {
                    Signal_ProcessLeftClick(Item, pMousePos);
                }
            }
            else
            {
                if (iSelected == iItemIndex && iCurrentLevel > 0)
                {
                    if (!bOnlyExpand)
                    {
                        iCurrentLevel--;
                        iSelected = Item.iParent;
                        if (sndDeflate != null && CFG.Sound)
                            sndDeflate.Play();
                        bSilent = false;
                    }
                }
                else
                {
                    iSelected = iItemIndex;
                    iCurrentLevel = Item.iLevel + 1;
                    if (sndInflate != null && CFG.Sound)
                        sndInflate.Play();
                    bSilent = false;
                }
                if (!bSilent)
                    HolderControl.Invalidate();
            }
        }
        else
        {
            if (!bOnlyExpand)
            {
                // DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds.
                long llCurrMillis = DateTime.Now.Ticks / 10000;
                if (llCurrMillis - lLastMouseClickMillis < 800)
                {
                    Log.logInfo("Double click avoided");
                }
                else
                {
                    lLastMouseClickMillis = llCurrMillis;
                    Signal_ProcessLeftClick(Item, pMousePos);
                }

            }
            else
            {
                if (Item.iParent != -1)
                    ActivateItem(Item.iParent, pMousePos, bOnlyExpand);
                else
                {
                    iSelected = -1;
                    HolderControl.Invalidate();
                }
            }
        }
        RestartAnimationCounter();
    }

    /// <summary>
    /// The point is turned into screen coordinates by adding the form's location. Only the first
    /// item under the pointer is reported.
    /// </summary>
    public void ProcessMouseRClick(Point pMousePos)
    {
        for (int i = 0; i < MenuItems.Count; i++)
        {
            GRItem grItem = (GRItem)MenuItems[i];
            if (grItem.MouseIsOnMe(pMousePos))
            {
                Point p = this.HolderForm.Location;
                p.Offset(pMousePos);
                Signal_ProcessRightClick(grItem, p);
                return;
            }
        }
    }
    /// <summary>
    /// Activates and reports the first item under the pointer. A click on empty space closes the
    /// menu.
    /// </summary>
    public bool ProcessMouseLClick(Point pMousePos)
    {
        int iCounter = 0;
        bool bFound = false;
        for (int i = 0; i < MenuItems.Count; i++)
        {
            GRItem grItem = (GRItem)MenuItems[i];
            if (grItem.MouseIsOnMe(pMousePos))
            {
                ActivateItem(i, pMousePos);
                Signal_MouseClickItem(i, pMousePos);
                bFound = true;
                break;
            }
            iCounter++;
        }
        if (!bFound)
        {
            Collapse();
        }
        return bFound;
    }
    /// <summary>
    /// A double click reports the item directly, skipping ActivateItem's folder handling and the
    /// 800 ms filter.
    /// </summary>
    public bool ProcessMouseLDClick(Point pMousePos)
    {
        int iCounter = 0;
        bool bFound = false;
        for (int i = 0; i < MenuItems.Count; i++)
        {
            GRItem grItem = (GRItem)MenuItems[i];
            if (grItem.MouseIsOnMe(pMousePos))
            {
                Signal_ProcessLeftClick(grItem, pMousePos);
                bFound = true;
                break;
            }
            iCounter++;
        }
        if (!bFound)
            Collapse();
        return bFound;
    }

    public void ProcessMouseMove(Point pMousePos)
    {
        bool bFound = false;
        // Moves under 2 px on both axes are ignored. pLastMousePos only changes past that
        // threshold, so slow drift builds up until it crosses it.
        if (Math.Abs(pLastMousePos.X - pMousePos.X) < 2 && Math.Abs(pLastMousePos.Y - pMousePos.Y) < 2)
            return;
        pLastMousePos = pMousePos;
        for (int i = 0; i < MenuItems.Count; i++)
        {
            GRItem grItem = (GRItem)MenuItems[i];
            bool bper = grItem.ProcessMouseMove(pMousePos);
            if (bper)
            {
                SetHighlightedItem(i, false);
                bFound = true;
                break;
            }
        }
        // Leaving all items clears the highlight. Any hit or clearing triggers one repaint.
        if (!bFound && iLastHighlightedItem != -1)
        {
            SetHighlightedItem(-1, false);
            bFound = true;
        }
        if (bFound)
            HolderControl.Invalidate();
    }
    /// <summary>
    /// At a deeper level, the folder that was open becomes the highlighted item and the view steps
    /// back to its parent. At the root level it closes the menu.
    /// </summary>
    public void ProcessEscKey()
    {
        if (!bReady)
            return;
        if (iCurrentLevel > 0)
        {
            if (iSelected != -1)
                SetHighlightedItem(iSelected, false);
            iSelected = MenuItems[iSelected].iParent;
            iCurrentLevel--;
            HolderControl.Invalidate();
            RestartAnimationCounter();
            if (sndInflate != null && CFG.Sound)
                sndInflate.Play();
        }
        else
            Collapse();
    }
    /// <summary>
    /// Activates the highlighted item at its own position. If it has a first child, that child is
    /// highlighted, so Enter moves into a branch.
    /// </summary>
    public void ProcessEnterKey()
    {
        if (!bReady)
            return;
        int i = iLastHighlightedItem;
        if (i != -1)
        {
            GRItem grItem = (GRItem)MenuItems[i];
            ActivateItem(i, new Point(grItem.GetRealPosX(), grItem.GetRealPosY()));
            i = MenuItems.GetFirstChildren(i);
            if (i != -1)
                SetHighlightedItem(i, false);
        }
    }
    /// <summary>
    /// Keys values fit in a byte (Left 37 to Down 40). Left goes into a folder and Right backs out,
    /// matching the fan's leftward growth. Up and Down use next and previous siblings. With no
    /// highlight, any key highlights item 0.
    /// </summary>
    public void ProcessArrowKey(Byte KeyChar)
    {
        if (!bReady)
            return;
        GRItem Item;
        int iCurSel;
        iCurSel = iLastHighlightedItem;
        if (iCurSel == -1)
        {
            SetHighlightedItem(0);
            return;
        }
        Item = (GRItem)MenuItems[iCurSel];
        switch (KeyChar)
        {
            case (Byte)Keys.Left:
                if (Item.iNumChildren > 0)
                    ProcessEnterKey();
                HolderControl.Invalidate();
                return;
            case (Byte)Keys.Up:
                SetHighlightedItem(MenuItems.GetNextSibling(iCurSel), true);
                return;
            case (Byte)Keys.Right:
                ProcessEscKey();
                HolderControl.Invalidate();
                return;
            case (Byte)Keys.Down:
                SetHighlightedItem(MenuItems.GetPreviousSibling(iCurSel), true);
                return;
            default:
                return;
        }
    }
    /// <summary>
    /// Empty text acts as Enter. Otherwise, the first child of the open folder, or the first root
    /// item when none is open, whose label starts with the text (ignoring case) is highlighted and
    /// redrawn at once.
    /// </summary>
    public void ProcessKeyboard(string sText)
    {
        if (!bReady)
            return;
        Log.logInfo("Processing keyboard [" + sText + "]");
        if (sText.Length == 0)
        {
            ProcessEnterKey();
            return;
        }

        for (int i = 0; i < MenuItems.Count; i++)
        {
            GRItem Item = (GRItem)MenuItems[i];
            if (Item.iParent == iSelected)
                if (Item.sItemLabel.Length >= sText.Length)
                    if (Item.sItemLabel.Substring(0, sText.Length).ToUpper() == sText.ToUpper())
                    {
                        SetHighlightedItem(i, true);
                        return;
                    }
        }
    }
    #region Signals
    /// <summary>
    /// Empty virtual hooks, so a subclass decides what right clicks, left clicks, hovering, clicks
    /// and activations do.
    /// </summary>
    public virtual void Signal_ProcessRightClick(GRItem Item, Point p)
    {
    }
    public virtual void Signal_ProcessLeftClick(GRItem Item, Point p)
    {

    }
    public virtual void Signal_MouseOverItem(int iItemIndex, Point p)
    {

    }
    public virtual void Signal_MouseClickItem(int iItemIndex, Point p)
    {

    }
    public virtual void Signal_ActivateItem(int iItemIndex)
    {
    }

    #endregion

    public class MyPictureBox : System.Windows.Forms.PictureBox
    {
        /// <summary>
        /// Background painting is skipped; the paint handlers fill or draw the whole area
        /// themselves.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        { }
    }
}

// Dress class used for images animations
public class Dress
{
    public Bitmap DressImage { get; set; }
    public Point PaintShift { get; set; }
    public Point RotationPoint { get; set; }
    public int iHeight { get; set; }
    public Dress(Bitmap DImage, Point Shift, Point pRotation, int iWidth)
    {
        // The bitmap is cloned so the Dress keeps its own copy when the caller disposes or changes
        // the source. The iWidth argument is stored in iHeight.
        DressImage = (Bitmap)DImage.Clone();
        PaintShift = Shift;
        RotationPoint = pRotation;
        iHeight = iWidth;
    }
}
