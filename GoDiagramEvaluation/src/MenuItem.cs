using System;
using System.Drawing;

using Northwoods.Go;

namespace GoDiagramEvaluation {
  /// <summary>
  /// A menu entry: child 0 is the border rectangle, child 1 the label.
  /// Highlighting one entry clears the highlight of the other entries in the same menu.
  /// </summary>
  [Serializable]
  public class MenuItem : GoGroup {
    private static readonly Color NormalColor = Color.FromArgb(70, 70, 70);
    private static readonly Color HighlightColor = Color.SteelBlue;

    public MenuItem(string label) {
      this.Selectable = false;
      GoRectangle border = new GoRectangle();
      border.Selectable = false;
      border.PenColor = Color.Black;
      border.BrushColor = NormalColor;
      border.Size = new SizeF(150, 40);
      Add(border);
      GoText txt = new GoText();
      txt.Text = label;
      txt.TextColor = Color.White;
      txt.Bold = true;
      Add(txt);
    }

    public GoText Label {
      get { return this[1] as GoText; }
    }

    public bool Highlight {
      get { return ((GoRectangle)this[0]).BrushColor == HighlightColor; }
      set {
        if (value && this.Parent != null) {
          foreach (GoObject o in this.Parent) {
            MenuItem mi = o as MenuItem;
            if (mi != null && mi != this) { mi.Highlight = false; }
          }
        }
        ((GoRectangle)this[0]).BrushColor = value ? HighlightColor : NormalColor;
      }
    }

    public override void LayoutChildren(GoObject childchanged) {
      if (this.Count < 2) { return; }
      // the label sits 30 in from the left edge, centered vertically
      this.Label.SetSpotLocation(MiddleLeft, this[0], MiddleLeft, 30, 0);
    }
  }
}
