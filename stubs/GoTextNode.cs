// Stand-in for the diagram library, written from the project's calls: a node that is text on a background.
using System;
using System.Drawing;

namespace Northwoods.Go {
  [Serializable]
  public partial class GoTextNode : GoNode {
    private GoObject myBackground;
    private GoText myLabel;
    private GoPort myPort;

    public GoTextNode() {
      Initializing = true;
      myBackground = new GoRectangle();
      myBackground.Selectable = false;
      ((GoShape)myBackground).BrushColor = Color.White;
      Add(myBackground);
      myLabel = new GoText();
      myLabel.Multiline = true;
      myLabel.Alignment = Middle;
      Add(myLabel);
      // One port covering the whole background stands in for the library's four side ports.
      myPort = new GoPort();
      myPort.Style = GoPortStyle.None;
      myPort.Brush = null;
      Add(myPort);
      Initializing = false;
      LayoutChildren(null);
    }

    public SizeF TopLeftMargin { get; set; } = new SizeF(4, 2);
    public SizeF BottomRightMargin { get; set; } = new SizeF(4, 2);
    public bool AutoResizes { get; set; } = true;
    public override GoText Label { get { return myLabel; } }

    public GoObject Background {
      get { return myBackground; }
      set {
        if (value == null || value == myBackground) return;
        value.Selectable = false;
        InsertBefore(myBackground, value);
        Remove(myBackground);
        myBackground = value;
        LayoutChildren(null);
      }
    }

    public override void LayoutChildren(GoObject childchanged) {
      if (Initializing) return;
      Initializing = true;
      RectangleF t = myLabel.Bounds;
      if (AutoResizes) {
        myBackground.Bounds = new RectangleF(t.X - TopLeftMargin.Width, t.Y - TopLeftMargin.Height,
          t.Width + TopLeftMargin.Width + BottomRightMargin.Width, t.Height + TopLeftMargin.Height + BottomRightMargin.Height);
      } else {
        myLabel.Center = myBackground.Center;
      }
      myPort.Bounds = myBackground.Bounds;
      Initializing = false;
    }
  }
}
