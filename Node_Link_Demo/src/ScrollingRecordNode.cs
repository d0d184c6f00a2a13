/*
 * Builds a record node that shows its items through a window scrolled by item index, with a custom
 * scroll bar along the right edge of the list. The node holds a titlebar, the item list and a
 * GoScrollBar. LayoutChildren stacks the titlebar on the list, stretches each item's right port
 * across its row, and passes TopIndex, item count and visible count to the scroll bar. The
 * buttons, background and thumb find the nearest IGoScrollable parent and call ScrollUp or
 * ScrollDown, which change TopIndex inside a document transaction. Collapse and Expand hide or
 * show the list and restore its height and TopIndex.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Northwoods.Go;

namespace Node_Link_Demo
{
  // A RecordNode that can scroll its record items
  [Serializable]
  public class ScrollingRecordNode : GoMultiTextNode, IGoCollapsible, IGoScrollable
  {
    public ScrollingRecordNode() : base()
    {
      this.Resizable = true;
      this.ResizesRealtime = true;

      // add an initial titlebar
      GoListGroup tb = CreateTitlebar();
      tb.Resizable = false;
      Add(tb);
      AddChildName("titlebar", tb);

      // configure the ListGroup, which will hold items
      GoListGroup lg = this.ListGroup;
      lg.PickableBackground = true;

      lg.TopIndex = 0;  // scrolled to the first item
      // A fixed size, with AutoRescales off, is what leaves some items not Visible; DoScroll and
      // LayoutChildren both go by child.Visible to decide what is in view.
      lg.Size = new SizeF(150, 100);
      lg.MinimumItemSize = new SizeF(50, 1);
      lg.AutoRescales = false;
      lg.Resizable = true;
      lg.ResizesRealtime = true;

      lg.Alignment = GoObject.MiddleLeft;
      // Alpha 199 of 255 makes the beige fill slightly see-through.
      lg.Brush = new SolidBrush(Color.FromArgb(199, Color.Beige));

      // the scroll bar
      GoScrollBar sb = new GoScrollBar();
      Add(sb);
      AddChildName("scrollbar", sb);

      // LayoutChildren returns at once while Initializing is true, so it is cleared only after the
      // titlebar, list and scroll bar all exist, and then a single layout is run.
      this.Initializing = false;

      LayoutChildren(null);
    }

    // construct a ListGroup that acts as a titlebar
    //
    public virtual GoListGroup CreateTitlebar()
    {
      // The titlebar holds exactly three parts in this order: icon, text, collapse handle.
      // TitleIcon, TitleText and LayoutChildren index them as [0], [1] and [2], so changing the
      // count or order here breaks those lookups.
      GoListGroup tb = new GoListGroup();
      tb.Selectable = false;
      tb.Alignment = GoObject.Middle;
      tb.Orientation = Orientation.Horizontal;
      tb.Brush = System.Drawing.Brushes.DarkBlue;
      tb.AutoRescales = false;
      tb.BorderPen = Pens.Red;

      GoImage img = new GoImage();
      img.Selectable = false;
      img.Name = "star.gif";
      img.Size = new SizeF(16, 16);
      tb.Add(img);

      GoText txt = new GoText();
      txt.Selectable = false;
      txt.TextColor = Color.White;
      txt.Bold = true;
      // The text does not size itself; LayoutChildren sets its width to the space left between
      // icon and handle, and a longer title is cut with an ellipsis.
      txt.AutoResizes = false;
      txt.StringTrimming = StringTrimming.EllipsisCharacter;
      tb.Add(txt);

      GoCollapsibleHandle hand = new GoCollapsibleHandle();
      hand.Selectable = false;
      hand.Size = new SizeF(14, 14);
      tb.Add(hand);

      return tb;
    }

    //
    // some derived properties
    //

    public virtual GoScrollBar ScrollBar
    {
      // The lookups go by the names given with AddChildName. ScrollBar yields null if the child is
      // missing or of another type, while Titlebar and Body use a hard cast, which throws on a
      // child of the wrong type.
      get { return FindChild("scrollbar") as GoScrollBar; }
    }
    public virtual GoListGroup Titlebar
    {
      get { return (GoListGroup)FindChild("titlebar"); }
    }
    public virtual GoListGroup Body
    {
      get { return (GoListGroup)FindChild("body"); }
    }
    public virtual GoImage TitleIcon
    {
      // Null when the first titlebar part is not a GoImage.
      get { return this.Titlebar[0] as GoImage; }
    }
    public virtual GoText TitleText
    {
      get { return this.Titlebar[1] as GoText; }
    }

    //
    // handling events
    //

    // can handle scroll events
    public bool Scrollable
    {
      get { return true; }
    }
    public void ScrollUp(bool byPage)
    {
      // A page is a fixed three items, not the number of rows currently in view.
      DoScroll(true, (byPage ? 3 : 1));
    }
    public void ScrollDown(bool byPage)
    {
      DoScroll(false, (byPage ? 3 : 1));
    }

    /// <summary>
    /// Moves TopIndex by dist items, with a negative dist treated as 0. A transaction is opened
    /// only when TopIndex really changes, so a scroll that goes nowhere records nothing.
    /// </summary>
    public virtual void DoScroll(bool up, int dist)
    {
      dist = Math.Max(0, dist);
      GoListGroup lg = this.ListGroup;
      GoDocument doc = this.Document;
      if (up)
      {
        // Clamped to 0..Count-1; e.g. TopIndex 2 scrolled up by 3 gives Min(Count-1, -1) = -1,
        // then Max(0, -1) = 0.
        int newtop = Math.Max(0, Math.Min(lg.Count - 1, lg.TopIndex - dist));
        if (lg.TopIndex != newtop)
        {
          if (doc != null) doc.StartTransaction();
          lg.TopIndex = newtop;
          LayoutChildren(null);
          if (doc != null) doc.FinishTransaction("scrolled RecordNode");
        }
      }
      else
      {
        int newtop = Math.Max(0, Math.Min(lg.Count - 1, lg.TopIndex + dist));
        // Scrolling down also needs the last item to be hidden, so once the end of the list is in
        // view further down scrolls stop; e.g. Count 10, TopIndex 7, dist 3 gives newtop 9, but
        // nothing moves if item 9 is already Visible.
        if (lg.TopIndex != newtop && lg.Count > 1 && !lg[lg.Count - 1].Visible)
        {
          if (doc != null) doc.StartTransaction();
          lg.TopIndex = newtop;
          // Re-layout places the ports and the scroll bar thumb for the new TopIndex.
          LayoutChildren(null);
          if (doc != null) doc.FinishTransaction("scrolled RecordNode");
        }
      }
    }

    // We want a LinkingTool to work on this list group.
    public override GoObject SelectionObject
    {
      get { return this.ListGroup; }
    }

    // no sequencing ports
    public override GoObject CreateEndPort(bool top)
    {
      return null;
    }

    public override void LayoutChildren(GoObject childchanged)
    {
      // The flag also blocks re-entry: changing child bounds below can call back into
      // LayoutChildren, and those nested calls return at once.
      if (this.Initializing)
        return;
      this.Initializing = true;

      GoListGroup lgTitle = this.Titlebar;
      if (lgTitle == null)
        return;
      GoListGroup lgBody = this.ListGroup;
      if (lgBody == null)
        return;

      // While expanded, the list is the anchor and the titlebar is moved to sit on its top edge,
      // so moving or resizing the list carries the title along.
      if (this.IsExpanded)
        lgTitle.SetSpotLocation(GoObject.BottomLeft, lgBody, GoObject.TopLeft);

      // E.g. a 150-wide body with the 16-wide icon and 14-wide handle leaves 120 minus both margin
      // widths for the title text.
      TitleText.Width =
        lgBody.Width - lgTitle[0].Width - lgTitle[2].Width - this.BottomRightMargin.Width - this.TopLeftMargin.Width;

      bool collapsed = !this.IsExpanded;
      if (collapsed)
      {
        // When collapsed, the hidden list is laid over the titlebar with the same height, so ports
        // placed from the list's bounds end up on the titlebar.
        lgBody.SetSpotLocation(GoObject.TopLeft, lgTitle, GoObject.TopLeft);
        lgBody.Height = lgTitle.Height;
      }

      // Make sure the body only extends as far as the last visible child.
      int i = 0;
      // i is the item index used to fetch that item's right port; vis counts rows in view and
      // becomes the thumb length.
      int vis = 0;
      foreach (GoObject child in lgBody)
      {
        if (child != null && i < lgBody.Count)
        {
          GoObject port = this.GetRightPort(i);
          if (port != null)
          {
            if (child.Visible)
            {
              // make the port have the height and position of the item
              RectangleF r = new RectangleF(lgBody.Left, child.Bounds.Top, lgBody.Width, child.Bounds.Height);
              port.Bounds = r;
              port.Visible = true;
              vis++;
            }
            else
            {
              port.Visible = false;

              // This should help in laying out links for collapse/expand scenarios.
              float yy = child.Top;
              // Collapsed, every hidden port is moved to the titlebar's vertical middle, so links
              // to all items meet the titlebar at one height.
              if (collapsed)
                yy = lgTitle.GetSpotLocation(GoObject.MiddleRight).Y;
              port.SetSpotLocation(GoObject.MiddleLeft, new PointF(lgBody.Left, yy));
            }
          }
        }
        i++;
      }

      GoScrollBar sb = this.ScrollBar;
      if (sb != null)
        sb.Layout(lgBody, lgBody.TopIndex, lgBody.Count, vis);

      // TopPort and BottomPort may be null, so each is placed only when present.
      if (this.BottomPort != null)
        BottomPort.SetSpotLocation(GoObject.MiddleTop, lgBody, GoObject.MiddleBottom);
      if (this.TopPort != null)
        TopPort.SetSpotLocation(GoObject.MiddleBottom, lgTitle, GoObject.MiddleTop);
      this.Initializing = false;
    }

    //
    // IGoCollapsible methods
    //

    public bool Collapsible
    {
      // Always collapsible; assignments are ignored.
      get { return true; }
      set { }
    }

    public bool IsExpanded
    {
      // Collapse and Expand toggle the list's Visible, so it doubles as the collapsed flag.
      get { return this.ListGroup.Visible; }
    }

    public void Collapse()
    {
      // Setting Initializing keeps the property changes below from each running a layout; one
      // layout follows at the end.
      this.Initializing = true;
      myLGexpandedTopindex = this.ListGroup.TopIndex;
      this.ListGroup.TopIndex = 0;  // so that all will be shown in Document when expanded
      // The height is saved so Expand can restore it; the collapsed layout sets the list to the
      // titlebar's height.
      myLGexpandedHeight = this.ListGroup.Height;
      this.ListGroup.Visible = false;
      this.ListGroup.Resizable = false;
      this.Initializing = false;

      this.LayoutChildren(null);
    }

    /// <summary>
    /// Saved by Collapse and restored by Expand; 200 is the height used if Expand runs before any
    /// Collapse.
    /// </summary>
    private float myLGexpandedHeight = 200;

    private int myLGexpandedTopindex = -1;

    public void Expand()
    {
      this.Initializing = true;
      // Collapsed layout left the list over the titlebar, so it is first moved back to just below
      // it before height and visibility return.
      this.ListGroup.SetSpotLocation(GoObject.TopLeft, this.Titlebar, GoObject.BottomLeft);  // if height changed
      this.ListGroup.Resizable = true;
      this.ListGroup.TopIndex = myLGexpandedTopindex;
      this.ListGroup.Height = myLGexpandedHeight;
      // Visible must come last, after TopIndex and Height are back, because IsExpanded reads it.
      this.ListGroup.Visible = true;  // only after resetting TopIndex will all children be visible
      this.Initializing = false;

      this.LayoutChildren(null);
    }

    public const int ChangedCheckbox = 10001;

    // create a GoGroup containing a checkbox and text label
    public static GoGroup MakeCheckboxTextNodeItem(bool ischecked, string s)
    {
      // Builds an item as a group of a checkbox image plus text; the flag picks the checked or
      // unchecked image name.
      GoGroup gr = new GoGroup();
      gr.Resizable = false;

      GoImage img = new GoImage();
      img.Selectable = false;
      if (ischecked)
        img.Name = "checked-16x16.ico";
      else
        img.Name = "unchecked-16x16.ico";
      gr.Add(img);

      GoText txt = new GoText();
      txt.Selectable = false;
      txt.Text = s;
      // The text's left middle is put at the image's right middle, so the label sits just right of
      // the box, centered on it.
      txt.SetSpotLocation(GoObject.MiddleLeft, img, GoObject.MiddleRight);
      gr.Add(txt);

      // DragsNode lets a drag that starts on the item move the whole node, since the item itself
      // cannot be selected.
      gr.DragsNode = true;
      gr.Selectable = false;
      return gr;
    }

    /// <summary>
    /// Only GoText items have a string; other items, such as the checkbox groups AddString makes,
    /// give "".
    /// </summary>
    public override string GetString(int i)
    {
      GoText txt = this.ListGroup[i] as GoText;
      if (txt != null)
        return txt.Text;
      return "";
    }
    public override void SetString(int i, string s)
    {
      GoText txt = this.ListGroup[i] as GoText;
      if (txt != null)
        txt.Text = s;
    }

    public override GoText AddString(string s)
    {
      // idx is the count before adding, so it is the new item's own index for its ports.
      int idx = this.ItemCount;
      GoGroup item = MakeCheckboxTextNodeItem(true, s);
      this.AddItem(item,
                   this.CreatePort(true, idx),
                   this.CreatePort(false, idx));
      // Returns null, since the added item is a group, not a GoText.
      return null;
    }

    public override GoText InsertString(int i, string s)
    {
      // make sure index is in range
      if (i < 0) i = 0;
      else if (i > ItemCount) i = ItemCount;

      GoText newitem = CreateText(s, i);
      InsertItem(i, newitem, CreatePort(true, i), CreatePort(false, i));
      return newitem;
    }

    // override to keep the right-hand ports on top and inside the body but outside the items
    public override void InsertItem(int i, GoObject item, GoObject leftport, GoObject rightport)
    {
      base.InsertItem(i, item, leftport, rightport);
      // After the base adds the item and its ports, the right port is re-ordered among the node's
      // children next to the list group, not inside it.
      this.InsertBefore(this.ListGroup, rightport);
    }

    public override GoObject CreatePort(bool left, int idx)
    {
      // No left ports are made; each item has only a right port, which LayoutChildren stretches
      // across the row.
      if (left)
        return null;
      GoBoxPort p = new GoBoxPort();
      // Style None draws nothing, so the port is an invisible area over the row.
      p.Style = GoPortStyle.None;
      p.AutoRescales = false;
      p.FromSides = GoObject.MiddleLeft | GoObject.MiddleRight;
      p.ToSides = GoObject.MiddleLeft | GoObject.MiddleRight;
      return p;
    }
  }

  // a scroll bar
  [Serializable]
  public class GoScrollBar : GoGroup
  {
    public GoScrollBar() : base()
    {
      this.AutoRescales = false;
      this.Selectable = false;

      // Children are added background first, so the buttons and thumb draw over it.
      ScrollbarBG bg = new ScrollbarBG();
      bg.Selectable = false;
      bg.AutoRescales = false;
      Add(bg);
      AddChildName("barBG", bg);

      ScrollingButton2 up = new ScrollingButton2();
      up.IsUp = true;
      Add(up);
      AddChildName("up", up);

      // The track matches the up button's 14 width.
      bg.Width = up.Width;

      ScrollingButton2 down = new ScrollingButton2();
      down.IsUp = false;
      Add(down);
      AddChildName("down", down);

      ScrollThumb gt = new ScrollThumb();
      Add(gt);
      AddChildName("scrollthumb", gt);
    }

    public ScrollingButton2 UpButton
    {
      get { return FindChild("up") as ScrollingButton2; }
    }
    public ScrollingButton2 DownButton
    {
      get { return FindChild("down") as ScrollingButton2; }
    }
    public ScrollbarBG ScrollbarBackground
    {
      get { return FindChild("barBG") as ScrollbarBG; }
    }
    public ScrollThumb Thumb
    {
      get { return FindChild("scrollthumb") as ScrollThumb; }
    }

    /// <summary>
    /// obj is the area to run beside; offset, max and visibleCount are in items and set the thumb's
    /// start and length.
    /// </summary>
    public void Layout(GoObject obj, int offset, int max, int visibleCount)
    {
      GoObject upb = this.UpButton;
      GoObject down = this.DownButton;

      if (obj == null) return;

      if (upb != null)
      {
        // Both buttons are inset 1 from the object's right corners.
        PointF p = obj.GetSpotLocation(GoObject.TopRight);
        p.X -= 1;
        p.Y += 1;
        upb.SetSpotLocation(GoObject.TopRight, p);
      }

      if (down != null)
      {
        down.Height = down.Width;

        PointF p = obj.GetSpotLocation(GoObject.BottomRight);
        p.X -= 1;
        p.Y -= 1;
        down.SetSpotLocation(GoObject.BottomRight, p);
      }

      GoObject bg = this.ScrollbarBackground;
      GoObject thumb = this.Thumb;

      if (upb != null && down != null && bg != null && thumb != null)
      {
        // E.g. a body 100 high at top 0: totalh 96; up spans 1-15, down 85-99; the track gets
        // 85-15-2 = 68; with 10 items, offset 3 and 4 visible, each item gets 6.8, so the thumb
        // starts 20.4 below the up button and is 27.2 long.
        float totalh = obj.Height - 4;

        // When the two buttons do not fit, each takes half the height and the track and thumb are
        // hidden, as happens with the short collapsed body.
        if (upb.Height + down.Height >= totalh)
        {
          upb.Height = totalh / 2;
          down.Top += down.Height - totalh / 2;
          down.Height = totalh / 2;
          thumb.Visible = false;
          bg.Visible = false;
        }
        else
        {
          upb.Height = upb.Width;
          down.Height = down.Width;
          thumb.Visible = true;
          bg.Visible = true;
          bg.SetSpotLocation(GoObject.TopLeft, upb, GoObject.BottomLeft, 0, 1);
          bg.Height = Math.Max(1, down.Top - upb.Bottom - 2);

          float max1 = Math.Max(1, max);
          float heightPerItem = bg.Height / max1;
          float topY = Math.Max(1, offset * heightPerItem);
          float showY = visibleCount * heightPerItem;
          thumb.SetSpotLocation(GoObject.TopLeft, upb, GoObject.BottomLeft, 0, topY);
          thumb.Height = Math.Max(1, showY);
        }
      }

      // Hidden when obj is hidden or when every item is in view.
      this.Visible = obj.Visible && !(max == visibleCount);
    }
  }

  // The background of the scroll bar is a button.  When pressed, it will page-scroll.
  [Serializable]
  public class ScrollbarBG : GoButton
  {
    public ScrollbarBG()
      : base()
    {
      this.Selectable = false;
      this.AutoRescales = false;
      this.Size = new SizeF(14, 14);
      this.AutoRepeating = true;
    }

    protected override GoObject CreateIcon()
    {
      return null;
    }

    protected override GoText CreateLabel()
    {
      return null;
    }

    protected override GoObject CreateBackground()
    {
      GoRectangle rect = base.CreateBackground() as GoRectangle;
      if (rect != null)
      {
        rect.Brush = System.Drawing.SystemBrushes.ScrollBar;
        rect.Pen = System.Drawing.SystemPens.ScrollBar;
      }
      return rect;
    }

    public override void OnAction(GoView view, GoInputEventArgs e)
    {
      // The cast expects this background to be a direct child of a GoScrollBar.
      ScrollThumb thumb = ((GoScrollBar)this.Parent).Thumb;
      IGoScrollable sc = thumb.FindScrollable();
      // A press above the thumb pages up, anywhere else pages down.
      if (sc != null && e.DocPoint.Y < thumb.Top)
        sc.ScrollUp(true);
      else if (sc != null)
        sc.ScrollDown(true);

      base.OnAction(view, e);
    }
  }

  // The thumb for the scroll bar.
  [Serializable]
  public class ScrollThumb : GoButton
  {
    public ScrollThumb()
      : base()
    {
      this.Selectable = false;
      this.AutoRescales = false;
      this.Size = new SizeF(14, 14);
      this.AutoRepeating = true;
    }

    /// <summary>
    /// Walks up the parents to the nearest IGoScrollable, normally the record node; null if there
    /// is none.
    /// </summary>
    public virtual IGoScrollable FindScrollable()
    {
      GoObject p = this;
      while (p != null && !(p is IGoScrollable))
      {
        p = p.Parent;
      }
      return p as IGoScrollable;
    }

    protected override GoObject CreateIcon()
    {
      return null;
    }

    /// <summary>
    /// Mouse Y in control pixels at the last scroll step; OnAction resets it.
    /// </summary>
    private float origY;

    private IGoScrollable scroll;

    public override void OnActionAdjusted(GoView view, GoInputEventArgs e)
    {
      base.OnActionAdjusted(view, e);

      this.scroll = FindScrollable();
      if (e.MouseEventArgs != null && this.scroll != null)
      {
        // Each move of more than 5 pixels from origY scrolls one item and resets origY, so a long
        // drag scrolls one item per 5-pixel step.
        if (origY - e.MouseEventArgs.Y > 5)  // increment for mouse a little
        {
          this.scroll.ScrollUp(false);
          origY = e.MouseEventArgs.Y;
        }
        else if (origY - e.MouseEventArgs.Y < -5)
        {
          this.scroll.ScrollDown(false);
          origY = e.MouseEventArgs.Y;
        }
      }
    }

    public override void OnAction(GoView view, GoInputEventArgs e)
    {
      base.OnAction(view, e);

      origY = e.MouseEventArgs.Y;
    }

    protected override GoText CreateLabel()
    {
      return null;
    }
  }

  // Up and down buttons for scrollbar.
  [Serializable]
  public class ScrollingButton2 : GoButton
  {
    public ScrollingButton2()
      : base()
    {
      this.Selectable = false;
      this.AutoRescales = false;
      this.Size = new SizeF(14, 14);
      this.AutoRepeating = true;
    }

    protected override GoObject CreateIcon()
    {
      return null;
    }

    protected override GoText CreateLabel()
    {
      return null;
    }

    // set this to true/false to signal an "up" button
    public bool IsUp
    {
      get { return myIsUp; }
      set { myIsUp = value; }
    }
    private bool myIsUp = true;

    // override to draw an up arrow/down arrow in the background
    protected override void PaintButton(System.Drawing.Graphics g, GoView view)
    {
      // The arrow is painted from the button's bounds before the base button paint.
      DrawArrow(g, view, this.Bounds, this.IsUp);

      base.PaintButton(g, view);
    }

    private void DrawArrow(System.Drawing.Graphics g, GoView view, RectangleF r, bool up)
    {
      PointF[] ps = new PointF[3];
      float padx = r.Width / 4;
      float pady = r.Height / 4;
      if (up)
      {
        // For a 14 by 14 button at 0,0: pad 3.5, tip at (7, 3.5), base corners at (10.5, 8.75) and
        // (3.5, 8.75).
        ps[0] = new PointF(r.X + r.Width / 2, r.Y + pady);
        ps[1] = new PointF(r.X + r.Width - padx, r.Y + r.Height - pady * 3 / 2);
        ps[2] = new PointF(r.X + padx, r.Y + r.Height - pady * 3 / 2);
      }
      else
      {
        ps[0] = new PointF(r.X + r.Width / 2, r.Y + r.Height - pady);
        ps[1] = new PointF(r.X + r.Width - padx, r.Y + pady * 3 / 2);
        ps[2] = new PointF(r.X + padx, r.Y + pady * 3 / 2);
      }

      g.FillPolygon(System.Drawing.SystemBrushes.WindowText, ps);
    }

    public override void OnAction(GoView view, GoInputEventArgs e)
    {
      // One click scrolls one item in this button's direction.
      IGoScrollable sc = this.FindScrollable();
      if (sc != null)
      {
        if (this.IsUp)
          sc.ScrollUp(false);
        else
          sc.ScrollDown(false);
      }

      base.OnAction(view, e);
    }

    public virtual IGoScrollable FindScrollable()
    {
      GoObject p = this;
      while (p != null && !(p is IGoScrollable))
      {
        p = p.Parent;
      }
      return p as IGoScrollable;
    }

    public override void OnActionAdjusted(GoView view, GoInputEventArgs e)
    {
      IGoScrollable sc = this.FindScrollable();
      if (sc != null)
      {
        // Scrolling repeats while the tool is adjusting on its own or the pointer has left the
        // button.
        bool contains = this.ContainsPoint(e.DocPoint);  // if over this button, keep going
        GoToolAction actionTool = view.Tool as GoToolAction;
        if (actionTool != null)
        {
          if (actionTool.AdjustedAutomatically || !contains)
          {
            float dist = 0;
            if (e.DocPoint.Y < this.Top)
              dist = this.Top - e.DocPoint.Y;
            else if (e.DocPoint.Y > this.Bottom)
              dist = e.DocPoint.Y - this.Bottom;
            dist /= 10;
            if (this.IsUp)
              sc.ScrollUp(false);
            else
              sc.ScrollDown(false);
          }
        }
      }

      base.OnActionAdjusted(view, e);
    }
  }
}
