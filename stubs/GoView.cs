// Stand-in for the diagram library, written from the project's calls: the view, its selection and mouse tools.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go {
  public enum GoViewScrollBarVisibility { IfNeeded, Never, Always }
  public enum GoInputState { Start, Continue, Finish, Cancel }

  public class GoInputEventArgs : EventArgs {
    public PointF DocPoint { get; set; }
    public Point ViewPoint { get; set; }
    public MouseEventArgs MouseEventArgs { get; set; }
    public Keys Modifiers { get; set; }
    public bool Control { get { return (Modifiers & Keys.Control) != 0; } }
  }

  public class GoObjectEventArgs : GoInputEventArgs {
    public GoObjectEventArgs(GoObject obj, GoInputEventArgs e) {
      GoObject = obj;
      if (e != null) { DocPoint = e.DocPoint; ViewPoint = e.ViewPoint; MouseEventArgs = e.MouseEventArgs; Modifiers = e.Modifiers; }
    }
    public GoObject GoObject { get; }
  }

  public class GoObjectEnterLeaveEventArgs : EventArgs {
    public GoObjectEnterLeaveEventArgs(GoObject from, GoObject to) { From = from; To = to; }
    public GoObject From { get; }
    public GoObject To { get; }
  }

  public delegate void GoObjectEventHandler(object sender, GoObjectEventArgs e);
  public delegate void GoObjectEnterLeaveEventHandler(object sender, GoObjectEnterLeaveEventArgs e);

  [Serializable]
  public partial class GoSelection : GoCollection {
    public GoSelection(GoView view) { View = view; }
    public GoView View { get; }

    /// <summary>
    /// Only adds handles and repaints; the library's selection also raises the view's selection
    /// events, such as ObjectGotSelection, which this stub never raises.
    /// </summary>
    public override void Add(GoObject obj) {
      if (obj == null || Contains(obj)) return;
      base.Add(obj);
      if (View != null) { obj.OnSelectionChanged(this, true); View.Invalidate(); }
    }

    public void Select(GoObject obj) { Clear(); Add(obj); }

    public override bool Remove(GoObject obj) {
      if (!base.Remove(obj)) return false;
      if (View != null) { obj.OnSelectionChanged(this, false); View.Invalidate(); }
      return true;
    }

    public override void Clear() {
      foreach (GoObject o in CopyArray()) Remove(o);
    }
  }

  public partial class GoObject {
    internal void OnSelectionChanged(GoSelection sel, bool selected) {
      GoObject so = SelectionObject ?? this;
      if (selected) so.AddSelectionHandles(sel, this);
      else so.RemoveSelectionHandles(sel);
    }

    public virtual void AddSelectionHandles(GoSelection sel, GoObject selectedObject) { }
    public virtual void RemoveSelectionHandles(GoSelection sel) { sel.RemoveHandles(this); }
  }

  [Serializable]
  public class GoTool {
    public GoTool(GoView view) { View = view; }
    public GoView View { get; }
    public GoSelection Selection { get { return View.Selection; } }
    public GoObject CurrentObject { get; set; }
    public GoInputEventArgs FirstInput { get; internal set; }
    public GoInputEventArgs LastInput { get; internal set; }

    public virtual bool CanStart() { return false; }
    public virtual void Start() { }
    public virtual void Stop() { }
    public virtual void DoMouseMove() { }
    public virtual void DoMouseUp() { StopTool(); }

    public void StopTool() { if (View.Tool == this) View.Tool = null; }

    public static SizeF SubtractPoints(PointF a, PointF b) { return new SizeF(a.X - b.X, a.Y - b.Y); }
  }

  [Serializable]
  public partial class GoToolDragging : GoTool {
    private SizeF myOffset;

    public GoToolDragging(GoView view) : base(view) { }

    public bool HidesSelectionHandles { get; set; }
    public GoSelection EffectiveSelection { get; private set; }

    public override bool CanStart() {
      // Checks only AllowMove and whether an object was pressed. The library's dragging tool also
      // copies the selection when Control is held and AllowCopy is set. In this stub every drag is
      // a move.
      return View.AllowMove && CurrentObject != null;
    }

    public override void Start() {
      View.Document.StartTransaction();
    }

    public override void DoMouseMove() {
      if (EffectiveSelection == null) {
        EffectiveSelection = ComputeEffectiveSelection(Selection, true);
        DoDragging(GoInputState.Start);
      }
      DoDragging(GoInputState.Continue);
    }

    public override void DoMouseUp() {
      if (EffectiveSelection != null) DoDragging(GoInputState.Finish);
      StopTool();
    }

    public virtual GoSelection ComputeEffectiveSelection(IGoCollection sel, bool move) {
      GoSelection eff = new GoSelection(null);
      foreach (GoObject o in sel) {
        GoObject top = o.TopLevelObject;
        if (!(top is IGoLink)) eff.Add(top);
      }
      return eff;
    }

    // The first dragged object follows the pointer, so a snap made on the way holds only while it lasts.
    public virtual void DoDragging(GoInputState evttype) {
      if (EffectiveSelection == null || EffectiveSelection.Count == 0) return;
      GoObject o = EffectiveSelection.First;
      if (evttype == GoInputState.Start) myOffset = SubtractPoints(o.Position, FirstInput.DocPoint);
      PointF p = LastInput.DocPoint;
      SizeF off = new SizeF(p.X + myOffset.Width - o.Position.X, p.Y + myOffset.Height - o.Position.Y);
      View.MoveSelection(EffectiveSelection, off, evttype == GoInputState.Finish);
    }

    public override void Stop() {
      EffectiveSelection = null;
      CurrentObject = null;
      View.Document.FinishTransaction("Move");
    }
  }

  public interface IGoActionObject {
    bool ActionEnabled { get; set; }
    bool ActionActivated { get; set; }
    void OnActionActivated(GoView view, GoInputEventArgs e);
    void OnActionAdjusted(GoView view, GoInputEventArgs e);
    void OnAction(GoView view, GoInputEventArgs e);
  }

  [Serializable]
  public partial class GoToolAction : GoTool {
    private IGoActionObject myObject;

    public GoToolAction(GoView view) : base(view) { }

    public bool AdjustedAutomatically { get; protected set; }

    public override bool CanStart() {
      for (GoObject o = View.PickObject(FirstInput.DocPoint, false); o != null; o = o.Parent) {
        IGoActionObject a = o as IGoActionObject;
        if (a != null && a.ActionEnabled) { myObject = a; return true; }
      }
      return false;
    }

    // What acts on release is one undoable edit from press to release; a repeating button makes its own.
    public override void Start() {
      myObject.ActionActivated = true;
      if (!Repeats) View.Document.StartTransaction();
      myObject.OnActionActivated(View, FirstInput);
      if (Repeats) myObject.OnAction(View, FirstInput);
      StartRepeating();
    }

    public override void DoMouseMove() {
      AdjustedAutomatically = false;
      myObject.OnActionAdjusted(View, LastInput);
    }

    public override void DoMouseUp() {
      if (myObject.ActionActivated && !Repeats) myObject.OnAction(View, LastInput);
      myObject.ActionActivated = false;
      StopTool();
    }

    public override void Stop() {
      if (!Repeats) View.Document.FinishTransaction("Action");
      StopRepeating();
      myObject = null;
    }
  }

  [ToolboxItem(true)]
  public partial class GoView : Control, INotifyPropertyChanged {
    private GoDocument myDocument;
    private PointF myDocPosition;
    private readonly VScrollBar myVBar = new VScrollBar();
    private readonly HScrollBar myHBar = new HScrollBar();
    private GoObject myHover;
    private GoTool myTool;
    private bool myMoved;

    public GoView() {
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
      Layers = new GoLayerCollection(null, this);
      Selection = new GoSelection(this);
      DraggingTool = new GoToolDragging(this);
      MouseDownTools.Add(new GoToolAction(this));
      MouseDownTools.Add(new GoToolResizing(this));
      myVBar.Dock = DockStyle.Right;
      myHBar.Dock = DockStyle.Bottom;
      myVBar.Scroll += (s, e) => DocPosition = new PointF(DocPosition.X, myVBar.Value);
      myHBar.Scroll += (s, e) => DocPosition = new PointF(myHBar.Value, DocPosition.Y);
      Controls.Add(myVBar);
      Controls.Add(myHBar);
      Document = new GoDocument();
    }

    public event PropertyChangedEventHandler PropertyChanged;
    public event GoObjectEventHandler ObjectSingleClicked;
    public event GoObjectEnterLeaveEventHandler ObjectEnterLeave;

    public bool AllowCopy { get; set; } = true;
    public bool AllowDelete { get; set; } = true;
    public bool AllowDragOut { get; set; } = true;
    public bool AllowEdit { get; set; } = true;
    public bool AllowInsert { get; set; } = true;
    public bool AllowLink { get; set; } = true;
    public bool AllowMove { get; set; } = true;
    public float ArrowMoveLarge { get; set; } = 10;
    public float ArrowMoveSmall { get; set; } = 1;
    public GoViewScrollBarVisibility ShowHorizontalScrollBar { get; set; }

    public GoLayerCollection Layers { get; }
    public GoSelection Selection { get; }
    public GoToolDragging DraggingTool { get; set; }
    public List<GoTool> MouseDownTools { get; } = new List<GoTool>();

    public GoTool Tool {
      get { return myTool; }
      set {
        if (myTool == value) return;
        GoTool old = myTool;
        myTool = value;
        if (old != null) old.Stop();
        if (value != null) value.Start();
        Invalidate();
      }
    }

    public GoDocument Document {
      get { return myDocument; }
      set {
        if (myDocument != null) myDocument.Changed -= OnDocumentChanged;
        myDocument = value ?? new GoDocument();
        myDocument.Changed += OnDocumentChanged;
        Selection.Clear();
        UpdateScrollBars();
        Invalidate();
      }
    }

    private void OnDocumentChanged(object sender, GoChangedEventArgs e) {
      if (e.SubHint == GoLayer.RemovedObject && Selection.Contains(e.GoObject)) Selection.Remove(e.GoObject);
      UpdateScrollBars();
      Invalidate();
    }

    public PointF DocPosition {
      get { return myDocPosition; }
      set {
        if (myDocPosition == value) return;
        myDocPosition = value;
        UpdateScrollBars();
        Invalidate();
        OnPropertyChanged("DocPosition");
      }
    }

    protected virtual void OnPropertyChanged(string name) {
      if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
    }

    public Size DisplaySize {
      get {
        return new Size(ClientSize.Width - (myVBar.Visible ? myVBar.Width : 0), ClientSize.Height - (myHBar.Visible ? myHBar.Height : 0));
      }
    }

    public RectangleF DocExtent { get { return new RectangleF(myDocPosition, DisplaySize); } }
    public SizeF DocumentSize { get { return Document.Bounds.Size; } }
    public PointF DocumentTopLeft { get { return Document.Bounds.Location; } }

    /// <summary>
    /// Conversion here uses only DocPosition and has no DocScale, so one view pixel is always one
    /// document unit. The library's view also applies its scale, which is what makes zooming work.
    /// </summary>
    public PointF ConvertViewToDoc(Point p) { return new PointF(p.X + myDocPosition.X, p.Y + myDocPosition.Y); }
    public Point ConvertDocToView(PointF p) { return Point.Round(new PointF(p.X - myDocPosition.X, p.Y - myDocPosition.Y)); }

    private void UpdateScrollBars() {
      if (myDocument == null) return;
      RectangleF doc = RectangleF.Union(Document.Bounds, new RectangleF(myDocPosition, new SizeF(1, 1)));
      // The vertical bar appears only when needed. The library offers ShowVerticalScrollBar
      // alongside ShowHorizontalScrollBar, but nothing in this stub can force the vertical bar on
      // or off.
      bool v = doc.Bottom > myDocPosition.Y + ClientSize.Height || doc.Top < myDocPosition.Y;
      bool h = ShowHorizontalScrollBar == GoViewScrollBarVisibility.Always
        || ShowHorizontalScrollBar == GoViewScrollBarVisibility.IfNeeded && (doc.Right > myDocPosition.X + ClientSize.Width || doc.Left < myDocPosition.X);
      myVBar.Visible = v;
      myHBar.Visible = h;
      Size ds = DisplaySize;
      SetBar(myVBar, doc.Top, doc.Bottom, ds.Height, myDocPosition.Y);
      SetBar(myHBar, doc.Left, doc.Right, ds.Width, myDocPosition.X);
    }

    private static void SetBar(ScrollBar bar, float min, float max, int page, float pos) {
      bar.Minimum = (int)Math.Floor(Math.Min(min, pos));
      bar.Maximum = (int)Math.Ceiling(Math.Max(max, pos + page));
      bar.LargeChange = Math.Max(1, page);
      bar.SmallChange = 20;
      bar.Value = Math.Max(bar.Minimum, Math.Min((int)pos, bar.Maximum));
    }

    protected override void OnResize(EventArgs e) {
      base.OnResize(e);
      UpdateScrollBars();
    }

    protected override void OnMouseWheel(MouseEventArgs e) {
      base.OnMouseWheel(e);
      if (!myVBar.Visible) return;
      float y = myDocPosition.Y - e.Delta / 120f * myVBar.SmallChange * 3;
      y = Math.Max(myVBar.Minimum, Math.Min(y, myVBar.Maximum - myVBar.LargeChange + 1));
      DocPosition = new PointF(myDocPosition.X, y);
    }

    protected override void OnPaint(PaintEventArgs e) {
      Graphics g = e.Graphics;
      g.Clear(BackColor);
      g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
      g.TranslateTransform(-myDocPosition.X, -myDocPosition.Y);
      foreach (GoLayer l in Document.Layers) PaintLayer(g, l);
      foreach (GoLayer l in Layers) PaintLayer(g, l);
    }

    private void PaintLayer(Graphics g, GoLayer l) {
      foreach (GoObject o in l) {
        if (o.Visible) o.Paint(g, this);
      }
    }

    public GoObject PickObject(PointF p, bool selectableOnly) {
      GoLayer[] layers = new List<GoLayer>(Layers).ToArray();
      for (int i = layers.Length - 1; i >= 0; i--) {
        GoObject o = layers[i].PickObject(p, selectableOnly);
        if (o != null) return o;
      }
      return Document.PickObject(p, selectableOnly);
    }

    public GoObject PickSelectable(PointF p) {
      GoObject o = PickObject(p, false);
      if (o != null) o = o.TopLevelObject;
      return o != null && o.Selectable ? o : null;
    }

    public GoInputEventArgs MakeInput(MouseEventArgs e) {
      return new GoInputEventArgs { MouseEventArgs = e, ViewPoint = e.Location, DocPoint = ConvertViewToDoc(e.Location), Modifiers = ModifierKeys };
    }

    public void MoveSelection(GoSelection sel, SizeF offset, bool grid) {
      foreach (GoObject o in sel) {
        // Moves every selected object that is not under a selected parent, without asking whether
        // that object may move. The library's view checks each object's movability first.
        if (o.Parent != null && sel.Contains(o.Parent)) continue;
        o.Position = new PointF(o.Position.X + offset.Width, o.Position.Y + offset.Height);
        if (grid && Grid != null) o.Location = Grid.FindNearestGridPoint(o.Location, o);
      }
    }

    public GoInputEventArgs FirstInput { get; private set; }
    public GoInputEventArgs LastInput { get; private set; }

    protected override void OnMouseDown(MouseEventArgs e) {
      base.OnMouseDown(e);
      Focus();
      FirstInput = LastInput = MakeInput(e);
      myMoved = false;
      if (Tool != null) { Tool.LastInput = LastInput; return; }
      foreach (GoTool t in MouseDownTools) {
        t.FirstInput = t.LastInput = FirstInput;
        if (t.CanStart()) { Tool = t; return; }
      }
      GoObject sel = PickSelectable(FirstInput.DocPoint);
      if (sel == null) { Selection.Clear(); return; }
      if (FirstInput.Control) {
        if (Selection.Contains(sel)) Selection.Remove(sel); else Selection.Add(sel);
      } else if (!Selection.Contains(sel)) {
        Selection.Select(sel);
      }
      GoToolDragging d = DraggingTool;
      if (d != null && e.Button == MouseButtons.Left) {
        d.FirstInput = d.LastInput = FirstInput;
        d.CurrentObject = sel;
      }
    }

    protected override void OnMouseMove(MouseEventArgs e) {
      base.OnMouseMove(e);
      LastInput = MakeInput(e);
      if (FirstInput != null && (Math.Abs(e.X - FirstInput.ViewPoint.X) > 2 || Math.Abs(e.Y - FirstInput.ViewPoint.Y) > 2)) myMoved = true;
      GoToolDragging d = DraggingTool;
      if (Tool == null && myMoved && FirstInput != null && d != null && d.CurrentObject != null && d.CanStart()) Tool = d;
      if (Tool != null) {
        Tool.LastInput = LastInput;
        Tool.DoMouseMove();
        return;
      }
      GoObject o = PickObject(LastInput.DocPoint, false);
      if (o != myHover) {
        GoObject old = myHover;
        myHover = o;
        if (ObjectEnterLeave != null) ObjectEnterLeave(this, new GoObjectEnterLeaveEventArgs(old, o));
        Invalidate();
      }
    }

    protected override void OnMouseUp(MouseEventArgs e) {
      base.OnMouseUp(e);
      LastInput = MakeInput(e);
      if (Tool != null) { Tool.LastInput = LastInput; Tool.DoMouseUp(); }
      if (!myMoved && FirstInput != null) {
        GoObject o = PickObject(LastInput.DocPoint, false);
        if (o != null && ObjectSingleClicked != null) ObjectSingleClicked(this, new GoObjectEventArgs(o, LastInput));
      }
      FirstInput = null;
      if (DraggingTool != null) DraggingTool.CurrentObject = null;
    }

    protected override void OnMouseDoubleClick(MouseEventArgs e) {
      base.OnMouseDoubleClick(e);
      // Starts editing any picked text without consulting AllowEdit or whether the text is
      // editable; the library checks both before editing.
      GoText t = PickObject(ConvertViewToDoc(e.Location), false) as GoText;
      if (t != null) StartEditing(t);
    }

    protected override bool IsInputKey(Keys keyData) { return true; }

    protected override void OnKeyDown(KeyEventArgs e) {
      base.OnKeyDown(e);
      // Only undo, redo, copy and paste are handled here. The library's view also deletes the
      // selection on Delete and nudges it with the arrow keys by ArrowMoveSmall or ArrowMoveLarge.
      // It also copies through the system clipboard, not a field of the view.
      if (e.Control && (e.KeyCode == Keys.Z || e.KeyCode == Keys.Y)) {
        if (e.KeyCode == Keys.Z) Document.Undo(); else Document.Redo();
        foreach (GoObject o in Selection) { o.OnSelectionChanged(Selection, false); o.OnSelectionChanged(Selection, true); }
      }
      else if (e.Control && e.KeyCode == Keys.C && AllowCopy) myClipboard = Selection.CopyArray();
      else if (e.Control && e.KeyCode == Keys.V && AllowInsert) PasteCopies();
    }
  }
}
