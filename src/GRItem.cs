/*
 * Renders one tree node as a labelled icon that can be drawn unfolded or folded, highlighted or
 * not, optionally rotated, and slid in or out along a straight line. CreateBitmaps first measures
 * the label and lays out the icon and label inside a padded area. It then pre-renders four Dress
 * images, either at once or on first need: unfolded idle, unfolded hover, folded idle and folded
 * hover, in that list order. The public Draw picks a dress from the folded flag and bHiglighted,
 * offsets it by the dress's PaintShift from the item position, and records rctMouseArea, which
 * MouseIsOnMe and ProcessMouseMove later test. Show and DeflateOrHide set an animation step that
 * each Draw advances by one, moving the item between its hide position and iPosX/iPosY.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;

public class GRItem : TreeItem
{
    /// <summary>
    /// Set only at the end of CreateDresses and cleared by Undress; drawing and position queries
    /// check it and rebuild the dresses lazily when it is false.
    /// </summary>
    private bool bDressesCreated;
    /// <summary>
    /// Filled by CreateDresses in this order: 0 unfolded idle, 1 unfolded hover, 2 folded idle, 3
    /// folded hover; the private Draw indexes it directly.
    /// </summary>
    private List<Dress> Dresses;
    public Dress CurrentDress;

    public string sItemInfo { get; set; }

    public string sItemLabel { get; set; }

    /// <summary>
    /// Size of every dress bitmap: icon, label and separation, padded by iMarginRotationX left and
    /// right and iMarginRotationY above and below; its X and Y stay zero.
    /// </summary>
    public Rectangle rctArea = new Rectangle();
    public Rectangle rctIcon = new Rectangle();
    /// <summary>
    /// Hit area recorded by the last private Draw; it is empty until the item is first drawn, so
    /// MouseIsOnMe is false before that.
    /// </summary>
    public Rectangle rctMouseArea = new Rectangle();
    private Font fnt;
    /// <summary>
    /// Display copy of the label, cropped by CalculateBasicMetrics, while sItemLabel keeps the full
    /// text.
    /// </summary>
    private string sLabel;
    private SizeF TextSize;
    public bool bHiglighted;
    private int iSeparation;
    private int iLabelRadius;
    private int iRotationPointX;
    private int iRotationPointY;
    /// <summary>
    /// Starts at 38 and becomes the icon height once metrics are calculated; used as the height of
    /// rctMouseArea and passed to the folded dresses.
    /// </summary>
    public int iHeight;

    public Icon iItemIcon { get; set; }

    public int iPosX;
    public int iPosY;

    public int iParent { get; set; }

    public int iId { get; set; }

    public int iNumChildren { get; set; }

    public int iLevel { get; set; }

    public bool bDevelopChildrenPending { get; set; }

    /// <summary>
    /// Point the show animation starts from and the hide animation ends at.
    /// </summary>
    public int iHidePositionX;
    public int iHidePositionY;

    public float fCurrentRotation;

    public int iMarginRotationY;
    public int iMarginRotationX;
    public bool bIsVisible;
    public int iChildrenLevel;
    public bool bLastFoldedStatus = false;
    private bool bAnimationShow;
    private bool bAnimationHide;
    /// <summary>
    /// Animation progress from 0, at the hide position, to iAnimationNumSteps, at iPosX/iPosY.
    /// </summary>
    public int iAnimationStep;
    public int iAnimationNumSteps;
    
    /// <summary>
    /// Effect settings from SetEffects; they are read only while CreateDresses runs, so a change
    /// shows after the dresses are rebuilt.
    /// </summary>
    private bool bShadowItem;
    private bool bShadowLabel;
    private Point pShadowShift;
    private float fShadowTransparency;
    private int iInflateOver;


    /// <summary>
    /// Metrics and bitmaps are not built here; CreateBitmaps must be called with a Config before
    /// drawing, since the dresses take their size from the measured label.
    /// </summary>
    public GRItem(string sFile, string sTextLabel, Icon useicon)
    {
        InitGraphicVariables();

        this.SetEffects(6, 6, 6);

        sItemInfo = sFile;
        sLabel = sTextLabel;

        sItemLabel = sTextLabel;
        iItemIcon = useicon;
        iParent = -1;
        iLevel = 0;
        iNumChildren = 0;
        iId = 0;
        bDevelopChildrenPending = false;

        bDressesCreated = false;
        Dresses = new List<Dress>();
    }

    /// <summary>
    /// Folder status comes only from the child count.
    /// </summary>
    public bool isFolder
    {
        get
        {
            if (iNumChildren > 0)
                return true;
            return false;
        }
    }

    /// <summary>
    /// Meant to be called once per frame: the first call on a visible item starts hiding at step
    /// iAnimationNumSteps - 1, and each later call with a Graphics draws one frame, stepping back
    /// by one, until the step reaches 0. Frames use the folded state of the last draw.
    /// </summary>
    public void DeflateOrHide(Graphics gc = null)
    {

        if (bIsVisible == true)
        {
            bAnimationHide = true;
            bAnimationShow = false;
            iAnimationStep = iAnimationNumSteps - 1;
            bIsVisible = false;
        }
        if (gc != null)
        {
            if ((iAnimationStep > 0) && bAnimationHide)
                this.Draw(gc, bLastFoldedStatus);
        }
    }

    /// <summary>
    /// Does nothing when already visible, so repeated calls do not restart the animation; otherwise
    /// later Draw calls move the item from the hide position toward iPosX/iPosY, starting at step
    /// 1.
    /// </summary>
    public void Show()
    {
        if (!bIsVisible)
        {
            bAnimationShow = true;
            bAnimationHide = false;
            iAnimationStep = 1;
            bIsVisible = true;
        }
    }

    /// <summary>
    /// Width of the whole padded dress area, not just the icon and label.
    /// </summary>
    public int getWith()
    {
        return rctArea.Width;
    }

    /// <summary>
    /// Height of the icon only, without the vertical padding.
    /// </summary>
    public int getHeight()
    {
        return rctIcon.Height;
    }

    /// <summary>
    /// Shadows for icon and label are on when the two shifts sum to more than zero; InflateLevel is
    /// how many pixels the icon grows on each side in the hover dresses. Example: the constructor's
    /// (6, 6, 6) puts the shadow 6 pixels right and down and draws a 32 by 32 icon as 44 by 44 on
    /// hover.
    /// </summary>
    public void SetEffects(int InflateLevel, int ShadowShiftX, int ShadowShiftY)
    {
        if ((ShadowShiftX + ShadowShiftY) > 0)
        {
            this.bShadowItem = true;  // combine with The text shadow
            this.bShadowLabel = true; // also draw shadow for the Label
        }
        else
        {
            this.bShadowItem = false;  // combine with The text shadow
            this.bShadowLabel = false; // also draw shadow for the Label
        }
        this.pShadowShift = new Point(ShadowShiftX, ShadowShiftY);
        this.fShadowTransparency = 0.25f;
        this.iInflateOver = InflateLevel;
    }

    private void InitGraphicVariables()
    {
        iSeparation = 3;
        iLabelRadius = 5;                                                           // Set this to 0 for Sharp Rectangle
        this.iAnimationStep = 0;
        iPosX = 10;
        iPosY = 10;
        this.iHidePositionX = 0;
        this.iHidePositionY = 0;
        iRotationPointY = 16;
        iRotationPointX = 16;
        iHeight = 38;
        this.fCurrentRotation = 0.0F;
        this.iMarginRotationX = 10;
        this.iMarginRotationY = 40;
        this.iChildrenLevel = 0;
        this.bHiglighted = false;

        this.bIsVisible = false;
        this.bAnimationShow = false;
        this.bAnimationHide = false;
        this.iAnimationStep = 0;
    }

    public void SetHidePosition(int x, int y)
    {
        this.iHidePositionX = x;
        this.iHidePositionY = y;
    }

    /// <summary>
    /// Worked example: a 32 by 32 icon and a label 60 pixels wide give rctArea 32+6+60+20 = 118 by
    /// 32+80 = 112, rotation point (26, 56), and rctIcon moved to (73, 40), right of the label.
    /// </summary>
    private void CalculateBasicMetrics(Config CFG)
    {
        this.iAnimationNumSteps = CFG.getAnimationSteps();
        // Crop text if it's too long
        if (this.sLabel.Length > ((5 * 4) + 5))
        {
            this.sLabel = this.sLabel.Substring(0, (5 * 4) + 2) + "...";
        }

        // This scratch bitmap only supplies a Graphics for MeasureString.
        var f = new Bitmap(32, 32);
        // The previous font is disposed so repeated CreateBitmaps calls do not hold old fonts; the
        // size is capped at 14.
        if (fnt != null)
            fnt.Dispose();
        fnt = new Font(CFG.LabelFontFace, Math.Min(CFG.LabelFontSize, 14));
        Graphics dmy = Graphics.FromImage(f);
        TextSize = dmy.MeasureString(this.sLabel, fnt);
        dmy.Dispose();
        f.Dispose();

        this.rctIcon = new Rectangle(0, 0, iItemIcon.Width, iItemIcon.Height);

        this.rctArea = new Rectangle(0, 0, iItemIcon.Width, iItemIcon.Height);
        this.rctArea.Width = this.rctArea.Width + (iSeparation * 2) + (int)TextSize.Width + (iMarginRotationX * 2);
        this.rctArea.Height = this.rctArea.Height + (iMarginRotationY * 2);

        // These are the icon's centre when the icon sits at the left margin, as it does in the
        // folded dresses.
        this.iRotationPointY = this.iMarginRotationY + (rctIcon.Height / 2);
        this.iRotationPointX = this.iMarginRotationX + (rctIcon.Width / 2);
        this.iHeight = rctIcon.Height;

        // Move rectangle
        this.rctIcon.Offset(this.iMarginRotationX, this.iMarginRotationY);
        this.rctIcon.Offset(new Point((int)TextSize.Width + iSeparation, 0));

    }

    /// <summary>
    /// Clearing the flag makes the next Draw, GetRealPosX/Y or GetAnimationPosition rebuild all
    /// four dresses.
    /// </summary>
    public void Undress()
    {
        this.Dresses.Clear();
        this.bDressesCreated = false;
    }

    /// <summary>
    /// Relies on rctArea, rctIcon, TextSize and fnt from CalculateBasicMetrics. With shadows on,
    /// each dress is drawn twice: its content is drawn, GFuncs.CreateShadow makes an image from
    /// that which is drawn at pShadowShift, and the content is drawn again on top.
    /// </summary>
    private void CreateDresses()
    {
        // This invalidates the current dress
        this.Undress();

        // Front dress, label left and icon right. Its paint shift puts the icon's right edge 3
        // pixels left of iPosX: with the numbers above the image starts at iPosX - 108 and the
        // icon ends 105 pixels in; its rotation point is (90, 56), beside the icon centre at 89.
        var f = new Bitmap(rctArea.Width, rctArea.Height);
        using (Graphics gc = Graphics.FromImage(f))
        {
            gc.SmoothingMode = SmoothingMode.AntiAlias;

            // Draw Idle Shadow 
            if (bShadowItem == true)
            {
                gc.DrawIconUnstretched(iItemIcon, rctIcon);
                if (bShadowLabel == true)
                    this.DrawLabel(iMarginRotationX, this.iMarginRotationY + ((rctIcon.Height - (int)TextSize.Height) / 2) + 1, this.sLabel, gc);

                var shadowImg = GFuncs.CreateShadow(f, this.fShadowTransparency);
                gc.DrawImage(shadowImg, this.pShadowShift);
                shadowImg.Dispose();
            }

            gc.DrawIconUnstretched(iItemIcon, this.rctIcon);
            // The label y centres the text on the icon: with a 32-pixel icon and 15-pixel text it
            // is 40 + 8 + 1 = 49.
            this.DrawLabel(iMarginRotationX, this.iMarginRotationY + ((rctIcon.Height - (int)TextSize.Height) / 2) + 1, this.sLabel, gc);
        }

        // FrontElement
        Dresses.Add(new Dress(f, new Point(-(rctArea.Width - this.iMarginRotationX), -this.iMarginRotationY), new Point((f.Width - this.iRotationPointX) - 2, this.iRotationPointY), rctArea.Width));
        f.Dispose();

        // Draw Hover Shadow 
        f = new Bitmap(rctArea.Width, rctArea.Height);
        using (Graphics gc = Graphics.FromImage(f))
        {
            gc.SmoothingMode = SmoothingMode.AntiAlias;
            if (this.bShadowItem == true)
            {
                gc.DrawIconUnstretched(iItemIcon, this.rctIcon);
                if (this.bShadowLabel == true)
                    this.DrawLabel(iMarginRotationX, this.iMarginRotationY + ((rctIcon.Height - (int)TextSize.Height) / 2) + 1, this.sLabel, gc, true);

                Bitmap shadowImg = GFuncs.CreateShadow(f, this.fShadowTransparency);
                gc.DrawImage(shadowImg, this.pShadowShift);
                shadowImg.Dispose();
            }

            // Hover dresses draw the icon grown by iInflateOver on every side and stretched by
            // DrawIcon; with zero they draw it at natural size.
            if (this.iInflateOver > 0)
            {
                var tmpRct = new Rectangle(this.rctIcon.X, this.rctIcon.Y, this.rctIcon.Width, this.rctIcon.Height);
                tmpRct.Inflate(new Size(this.iInflateOver, this.iInflateOver));
                gc.DrawIcon(this.iItemIcon, tmpRct);
            }
            else
                gc.DrawIconUnstretched(this.iItemIcon, this.rctIcon);
            this.DrawLabel(iMarginRotationX, this.iMarginRotationY + ((rctIcon.Height - (int)TextSize.Height) / 2) + 1, this.sLabel, gc, true);
        }

        // Selected Front Element
        Dresses.Add(new Dress(f, new Point(-(rctArea.Width - this.iMarginRotationX), -this.iMarginRotationY), new Point((f.Width - this.iRotationPointX) - 2, this.iRotationPointY), rctArea.Width));
        f.Dispose();

        // Build Side Rectangles

        f = new Bitmap(rctArea.Width, rctArea.Height);
        using (Graphics gc = Graphics.FromImage(f))
        {
            gc.SmoothingMode = SmoothingMode.AntiAlias;
            // Folded dresses move the icon to the left margin and leave the label out when idle or
            // put it right of the icon on hover.
            Rectangle NewRect = new Rectangle(this.rctIcon.X, this.rctIcon.Y, this.rctIcon.Width, this.rctIcon.Height);
            NewRect.Offset(-(this.rctIcon.X - this.iMarginRotationX), 0);

            if (this.bShadowItem == true)
            {
                gc.DrawIconUnstretched(iItemIcon, NewRect);
                var shadowImg = GFuncs.CreateShadow(f, this.fShadowTransparency);
                gc.DrawImage(shadowImg, this.pShadowShift);
                shadowImg.Dispose();
            }

            gc.DrawIconUnstretched(iItemIcon, NewRect);
        }

        // The idle folded dress is passed through GFuncs.MakeGrayscale3, and the bitmap it was
        // made from is disposed.
        Bitmap fColor = f;
        f = GFuncs.MakeGrayscale3(fColor);
        fColor.Dispose();

        // The folded paint shift -(iconWidth + 3 + marginX) puts the icon where the front dresses
        // put it, ending 3 pixels left of iPosX, so folding keeps the icon in place.
        Dresses.Add(new Dress(f, new Point(-(rctIcon.Width + 3 + this.iMarginRotationX), -this.iMarginRotationY), new Point(this.iRotationPointX, this.iRotationPointY), this.iHeight));
        f.Dispose();

        // Build Side Rectangles Hover

        f = new Bitmap(rctArea.Width, rctArea.Height);
        using (Graphics gc = Graphics.FromImage(f))
        {
            gc.SmoothingMode = SmoothingMode.AntiAlias;

            Rectangle NewRect = new Rectangle(this.rctIcon.X, this.rctIcon.Y, this.rctIcon.Width, this.rctIcon.Height);
            NewRect.Offset(-(this.rctIcon.X - this.iMarginRotationX), 0);

            if (this.bShadowItem == true)
            {
                gc.DrawIconUnstretched(iItemIcon, NewRect);
                if (this.bShadowLabel == true)
                    this.DrawLabel(NewRect.X + NewRect.Width + iSeparation, this.iMarginRotationY + ((NewRect.Height - (int)TextSize.Height) / 2) + 1, this.sLabel, gc, true);
                Bitmap shadowImg = GFuncs.CreateShadow(f, this.fShadowTransparency);
                gc.DrawImage(shadowImg, this.pShadowShift);
                shadowImg.Dispose();
            }

            if (this.iInflateOver > 0)
            {
                Rectangle tmpRct = new Rectangle(NewRect.X, NewRect.Y, NewRect.Width, NewRect.Height);
                tmpRct.Inflate(new Size(this.iInflateOver, this.iInflateOver));
                gc.DrawIcon(this.iItemIcon, tmpRct);
            }
            else
                gc.DrawIconUnstretched(iItemIcon, NewRect);
            // The hover label starts iSeparation pixels right of the icon, which after the paint
            // shift is exactly iPosX on screen.
            this.DrawLabel(NewRect.X + NewRect.Width + iSeparation, this.iMarginRotationY + ((NewRect.Height - (int)TextSize.Height) / 2) + 1, this.sLabel, gc, true);
        }

        Dresses.Add(new Dress(f, new Point(-(rctIcon.Width + 3 + this.iMarginRotationX), -this.iMarginRotationY), new Point(this.iRotationPointX, this.iRotationPointY), this.iHeight));
        f.Dispose();

        this.bDressesCreated = true;
        // The unfolded idle dress is the default until Draw chooses another.
        this.CurrentDress = Dresses[0];
    }

    /// <summary>
    /// With bDeferred true only the metrics are computed, and the four bitmaps are built on first
    /// use by a draw or position query.
    /// </summary>
    public void CreateBitmaps(Config CFG, bool bDeferred = false)
    {
       
        CalculateBasicMetrics(CFG);
        if (bDeferred == false)
            this.CreateDresses();
    }

    /// <summary>
    /// The background starts 1 pixel left of and above the text, is as wide as the measured text
    /// and 2 pixels taller, and is blue for selected labels and slate gray otherwise.
    /// </summary>
    private void DrawLabel(int x, int y, string text, Graphics g, bool bSelected = false)
    {
        {
            using (GraphicsPath gp = GFuncs.RoundedRect(new Rectangle(x - 1, y - 1, (int)TextSize.Width, (int)TextSize.Height + 2), iLabelRadius))
                g.FillPath((bSelected) ? Brushes.Blue : Brushes.SlateGray, gp);
        }
        g.DrawString(text, this.fnt, Brushes.White, x, y);
    }

    public void SetPosition(int x, int y)
    {
        this.iPosX = x;
        this.iPosY = y;
    }

    public void SetRotation(float r)
    {
        this.fCurrentRotation = r;
    }

    /// <summary>
    /// Screen x of the left edge of the current dress image, building the dresses first if needed.
    /// </summary>
    public int GetRealPosX()
    {

        if (this.bDressesCreated == false)
            this.CreateDresses();
        return this.iPosX + this.CurrentDress.PaintShift.X;
    }

    public int GetRealPosY()
    {
        if (this.bDressesCreated == false)
            this.CreateDresses();
        return this.iPosY + this.CurrentDress.PaintShift.Y;
    }

    /// <summary>
    /// Stores rotation, highlight and folded state so the public Draw and DeflateOrHide can repeat
    /// them, then picks the dress index from folded and mouse-over. The drawn bitmap starts as a
    /// clone of the stored dress image and is disposed at the end.
    /// </summary>
    private void Draw(Graphics gc, bool bFolded, bool bMouseOver, int x, int y, float fRotation = 0.0f)
    {
        if (this.bDressesCreated == false)
            this.CreateDresses();

        this.fCurrentRotation = fRotation;
        this.bHiglighted = bMouseOver;
        this.bLastFoldedStatus = bFolded;
        if (bFolded)
        {
            if (bMouseOver)
                this.CurrentDress = this.Dresses[3];
            else
                this.CurrentDress = this.Dresses[2];
        }
        else
        {
            if (bMouseOver)
                this.CurrentDress = this.Dresses[1];
            else
                this.CurrentDress = this.Dresses[0];
        }

        var f = (Bitmap)this.CurrentDress.DressImage.Clone();

        x += this.CurrentDress.PaintShift.X;
        y += this.CurrentDress.PaintShift.Y;

        // Draw
        if (fRotation != 0.0f)
        {
            // Rotation is applied only for a non-zero angle, about the dress's RotationPoint.
            f = GFuncs.RotateImage(f, fRotation, this.CurrentDress.RotationPoint);
        }
        // The hit rectangle set next uses the resting iPosX/iPosY rather than the animated x and y
        // and ignores rotation; it starts at the dress image's left edge and the icon's top, is
        // CurrentDress.iHeight wide and iHeight tall.
        gc.DrawImageUnscaled(f, new Point(x, y));

        // Calculate Area based on current angle of existence
        this.rctMouseArea = new Rectangle(this.iPosX + rctArea.X + this.CurrentDress.PaintShift.X, this.iPosY + rctArea.Y + iMarginRotationY + this.CurrentDress.PaintShift.Y, this.CurrentDress.iHeight, this.iHeight);
        f.Dispose();
    }

    /// <summary>
    /// Interpolates linearly from the hide position at step 0 to iPosX/iPosY at step
    /// iAnimationNumSteps, using integer division. Example: hide X 100, iPosX 300, 10 steps, step 3
    /// gives 100 - (-200 * 3) / 10 = 160.
    /// </summary>
    public Point GetAnimationPosition()
    {
        if (this.bDressesCreated == false)
            this.CreateDresses();
        var pt = new Point();
        pt.X = this.iHidePositionX - (((this.iHidePositionX - this.iPosX) * this.iAnimationStep) / this.iAnimationNumSteps);
        pt.Y = this.iHidePositionY - (((this.iHidePositionY - this.iPosY) * this.iAnimationStep) / this.iAnimationNumSteps);
        return pt;
    }

    /// <summary>
    /// While an animation flag is set and the step is strictly between 0 and iAnimationNumSteps,
    /// the item is drawn at the interpolated point and the step moves one toward its end, down when
    /// hiding and up when showing. Outside that range it is drawn at iPosX/iPosY; the flags stay
    /// set, but the range test stops further stepping.
    /// </summary>
    public void Draw(Graphics gc, bool bFolded)
    {
        int CurrentX = this.iPosX;
        int CurrentY = this.iPosY;

        if (this.bAnimationHide | this.bAnimationShow)
        {
            if ((this.iAnimationStep > 0) & (this.iAnimationStep < this.iAnimationNumSteps))
            {
                Point pt = this.GetAnimationPosition();
                CurrentX = pt.X;
                CurrentY = pt.Y;
                this.iAnimationStep = iAnimationStep + (this.bAnimationHide ? -1 : 1);

            }
        }
        this.Draw(gc, bFolded, this.bHiglighted, CurrentX, CurrentY, this.fCurrentRotation);
    }

    /// <summary>
    /// Hidden items never match; visible ones are tested against the rectangle from their last
    /// draw.
    /// </summary>
    public bool MouseIsOnMe(Point pPosition)

    {
        bool bMouseIsOnMe = false;
        if (bIsVisible)
        {
            if (this.rctMouseArea.Contains(pPosition))
            {
                bMouseIsOnMe = true;
            }
        }
        return bMouseIsOnMe;
    }

    // Mouse Handling

    public bool ProcessMouseMove(Point pPosition)
    {
        // Only sets bHiglighted; a point outside leaves the flag as it was, and the return value
        // tells the caller whether this item is under the pointer.
        bool bRet = false;
        if (this.MouseIsOnMe(pPosition) == true)
        {
            this.bHiglighted = true;
            bRet = true;
        }

        return bRet;
    }
}
