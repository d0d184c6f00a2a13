// Stand-in for the diagram library, written from the project's calls: the general node with an icon, labels and ports.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace Northwoods.Go {
  [Serializable]
  public class GoGeneralNode : GoNode {
    private List<GoPort> myLeftPorts = new List<GoPort>();
    private List<GoPort> myRightPorts = new List<GoPort>();

    public GoText TopLabel { get; private set; }
    public GoText BottomLabel { get; private set; }
    public GoObject Icon { get; private set; }
    public GoImage Image { get { return Icon as GoImage; } }

    public GoPort GetLeftPort(int i) { return myLeftPorts[i]; }
    public void AddLeftPort(GoGeneralNodePort p) { AddPort(myLeftPorts, p); }
    public void AddRightPort(GoGeneralNodePort p) { AddPort(myRightPorts, p); }

    private void AddPort(List<GoPort> ports, GoPort p) {
      ports.Add(p);
      Add(p);
      LayoutChildren(null);
    }

    public virtual void Initialize(ResourceManager res, string iconname, string top, string bottom, int numinports, int numoutports) {
      GoImage img = new GoImage();
      img.ResourceManager = res;
      img.Name = iconname;
      Build(img, top, bottom, numinports, numoutports);
    }

    public virtual void Initialize(ImageList imglist, int imgindex, string top, string bottom, int numinports, int numoutports) {
      GoImage img = new GoImage();
      img.Image = imglist.Images[imgindex];
      Build(img, top, bottom, numinports, numoutports);
    }

    private void Build(GoImage img, string top, string bottom, int numinports, int numoutports) {
      Initializing = true;
      Icon = img;
      Add(img);
      TopLabel = MakeLabel(top);
      BottomLabel = MakeLabel(bottom);
      for (int i = 0; i < numinports; i++) myLeftPorts.Add(MakePort(true));
      for (int i = 0; i < numoutports; i++) myRightPorts.Add(MakePort(false));
      Initializing = false;
      LayoutChildren(null);
    }

    private GoText MakeLabel(string s) {
      if (s == null) return null;
      GoText t = new GoText();
      t.Text = s;
      Add(t);
      return t;
    }

    /// <summary>
    /// Initialize makes plain GoPort objects in this stub, while GoDiagram's GoGeneralNode makes
    /// GoGeneralNodePort objects on each side, so casting a port from Initialize to
    /// GoGeneralNodePort gives null here.
    /// </summary>
    private GoPort MakePort(bool left) {
      GoPort p = new GoPort();
      p.IsValidFrom = !left;
      p.IsValidTo = left;
      p.FromSpot = MiddleRight;
      p.ToSpot = MiddleLeft;
      Add(p);
      return p;
    }

    public override void LayoutChildren(GoObject childchanged) {
      if (Initializing || Icon == null) return;
      if (TopLabel != null) TopLabel.SetSpotLocation(MiddleBottom, Icon, MiddleTop);
      if (BottomLabel != null) BottomLabel.SetSpotLocation(MiddleTop, Icon, MiddleBottom);
      LayoutPorts(myLeftPorts, MiddleRight, Icon.Left);
      LayoutPorts(myRightPorts, MiddleLeft, Icon.Right);
    }

    private void LayoutPorts(List<GoPort> ports, int spot, float x) {
      for (int i = 0; i < ports.Count; i++) {
        ports[i].SetSpotLocation(spot, new PointF(x, Icon.Top + Icon.Height * (i + 1) / (ports.Count + 1)));
      }
    }
  }
}
