// Stand-in for the diagram library, written from the project's calls: buttons, the collapse handle and the action tool's repeat.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go {
  [Serializable]
  public class GoButton : GoGroup, IGoActionObject {
    public GoButton() {
      Add(CreateBackground());
      Add(CreateIcon());
      Add(CreateLabel());
    }

    public bool AutoRepeating { get; set; }
    public bool ActionEnabled { get; set; } = true;
    public bool ActionActivated { get; set; }

    protected virtual GoObject CreateBackground() {
      GoRectangle r = new GoRectangle();
      r.Selectable = false;
      return r;
    }

    protected virtual GoObject CreateIcon() { return new GoImage(); }
    protected virtual GoText CreateLabel() { return new GoText(); }

    public void OnActionActivated(GoView view, GoInputEventArgs e) { }
    public virtual void OnActionAdjusted(GoView view, GoInputEventArgs e) { }
    /// <summary>
    /// OnAction does nothing in this stub, unlike GoDiagram's GoButton, which raises the button's
    /// Action event when it is clicked.
    /// </summary>
    public virtual void OnAction(GoView view, GoInputEventArgs e) { }

    public override void Paint(Graphics g, GoView view) {
      base.Paint(g, view);
      PaintButton(g, view);
    }

    protected virtual void PaintButton(Graphics g, GoView view) { }
  }

  public interface IGoCollapsible {
    bool Collapsible { get; set; }
    bool IsExpanded { get; }
    void Collapse();
    void Expand();
  }

  [Serializable]
  public class GoCollapsibleHandle : GoRectangle, IGoActionObject {
    public GoCollapsibleHandle() { Brush = Brushes.White; }

    public bool ActionEnabled { get; set; } = true;
    public bool ActionActivated { get; set; }

    private IGoCollapsible FindCollapsible() {
      GoObject p = Parent;
      while (p != null && !(p is IGoCollapsible)) p = p.Parent;
      return p as IGoCollapsible;
    }

    public void OnActionActivated(GoView view, GoInputEventArgs e) { }
    public void OnActionAdjusted(GoView view, GoInputEventArgs e) { }

    public void OnAction(GoView view, GoInputEventArgs e) {
      IGoCollapsible c = FindCollapsible();
      if (c == null || !c.Collapsible) return;
      GoDocument doc = Document;
      if (doc != null) doc.StartTransaction();
      if (c.IsExpanded) c.Collapse(); else c.Expand();
      if (doc != null) doc.FinishTransaction(c.IsExpanded ? "Expand" : "Collapse");
    }

    public override void Paint(Graphics g, GoView view) {
      base.Paint(g, view);
      RectangleF r = Bounds;
      float cx = r.X + r.Width / 2, cy = r.Y + r.Height / 2;
      g.DrawLine(Pens.Black, r.X + 3, cy, r.Right - 3, cy);
      IGoCollapsible c = FindCollapsible();
      if (c != null && !c.IsExpanded) g.DrawLine(Pens.Black, cx, r.Y + 3, cx, r.Bottom - 3);
    }
  }

  public partial class GoToolAction {
    [NonSerialized] private Timer myRepeat;

    // An auto-repeating button acts when pressed and then repeats while held; anything else acts on release.
    private bool Repeats {
      get { GoButton b = myObject as GoButton; return b != null && b.AutoRepeating; }
    }

    private void StartRepeating() {
      if (!Repeats) return;
      myRepeat = new Timer();
      myRepeat.Interval = 400;
      myRepeat.Tick += (s, e) => {
        myRepeat.Interval = 100;
        AdjustedAutomatically = true;
        myObject.OnActionAdjusted(View, LastInput);
      };
      myRepeat.Start();
    }

    private void StopRepeating() {
      if (myRepeat != null) myRepeat.Dispose();
      myRepeat = null;
    }
  }
}
