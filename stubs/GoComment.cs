// Stand-in for the diagram library, written from the project's calls: a note of text on a coloured box.
using System;
using System.Drawing;

namespace Northwoods.Go {
  [Serializable]
  public partial class GoComment : GoGroup {
    private GoRectangle myBackground;
    private GoText myLabel;

    public GoComment() {
      Initializing = true;
      myBackground = new GoRectangle();
      myBackground.Selectable = false;
      myBackground.BrushColor = Color.LemonChiffon;
      myBackground.PenColor = Color.DarkKhaki;
      Add(myBackground);
      myLabel = new GoText();
      myLabel.Multiline = true;
      myLabel.Position = new PointF(4, 4);
      Add(myLabel);
      Initializing = false;
      LayoutChildren(null);
    }

    public string Text {
      get { return myLabel.Text; }
      set { myLabel.Text = value; }
    }

    public override void LayoutChildren(GoObject childchanged) {
      if (Initializing) return;
      RectangleF r = myLabel.Bounds;
      r.Inflate(4, 4);
      myBackground.Bounds = r;
    }
  }
}
