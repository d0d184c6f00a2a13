/*
 * Extends a general node with two triangle ports for linking nodes in sequence, one above the top
 * label and one below the bottom label. Either Initialize overload builds the base node, then adds
 * both ports. CopyChildren points the copy's fields at the copied ports, Remove clears a field
 * once its port is taken out, and LayoutChildren keeps each port centered against a label or the
 * icon.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Northwoods.Go;

namespace Node_Link_Demo {
  // a fake GraphLinks node that has links between ports that are not at the Left and Right spots
  [Serializable]
  public class SequencedNode : GoGeneralNode
  {
    public SequencedNode() : base() 
    {
    }

    public override void Initialize(System.Resources.ResourceManager res, string iconname, string top, string bottom, int numinports, int numoutports)
    {
      base.Initialize(res, iconname, top, bottom, numinports, numoutports);
      this.myTopPort = CreateSequencingPort(true);
      Add(this.TopPort);
      this.myBottomPort = CreateSequencingPort(false);
      Add(this.BottomPort);
    }

    public override void Initialize(ImageList imglist, int imgindex, string top, string bottom, int numinports, int numoutports)
    {
      base.Initialize(imglist, imgindex, top, bottom, numinports, numoutports);
      this.myTopPort = CreateSequencingPort(true);
      Add(this.TopPort);
      this.myBottomPort = CreateSequencingPort(false);
      Add(this.BottomPort);
    }

    public virtual GoPort CreateSequencingPort(bool top)
    {
      // A top port only accepts links and a bottom port only starts them; the spots make links
      // leave downward and enter from above.
      GoPort p = new GoPort();
      p.Size = new SizeF(8, 6);
      p.Style = GoPortStyle.Triangle;
      p.Pen = null;
      p.BrushColor = Color.Blue;
      p.ToSpot = GoObject.MiddleTop;
      p.FromSpot = GoObject.MiddleBottom;
      p.IsValidFrom = !top;
      p.IsValidTo = top;
      return p;
    }

    protected override void CopyChildren(GoGroup newgroup, GoCopyDictionary env)
    {
      base.CopyChildren(newgroup, env);
      SequencedNode c = (SequencedNode)newgroup;
      // env maps each original child to its copy; without this the copy's fields would still refer
      // to the original node's ports.
      c.myTopPort = (GoPort)env[this.myTopPort];
      c.myBottomPort = (GoPort)env[this.myBottomPort];
    }

    // need to make sure the ports remain non-nil
    public override bool Remove(GoObject obj)
    {
      bool ok = base.Remove(obj);
      // Clearing the field makes TopPort or BottomPort return null, which LayoutChildren checks,
      // instead of a port no longer in the group.
      if (obj == myTopPort)
        myTopPort = null;
      else if (obj == myBottomPort)
        myBottomPort = null;
      return ok;
    }

    public override void LayoutChildren(GoObject childchanged)
    {
      // Ports are placed after the base layout so they follow the labels' final spots; the icon is
      // the fallback, and with neither the port stays where it is.
      base.LayoutChildren(childchanged);
      if (this.TopPort != null)
      {
        if (TopLabel != null)
          this.TopPort.SetSpotLocation(GoObject.MiddleBottom, TopLabel, GoObject.MiddleTop);
        else if (Icon != null)
          this.TopPort.SetSpotLocation(GoObject.MiddleBottom, Icon, GoObject.MiddleTop);
      }
      if (this.BottomPort != null)
      {
        if (BottomLabel != null)
          this.BottomPort.SetSpotLocation(GoObject.MiddleTop, BottomLabel, GoObject.MiddleBottom);
        else if (Icon != null)
          this.BottomPort.SetSpotLocation(GoObject.MiddleTop, Icon, GoObject.MiddleBottom);
      }
    }

    public GoPort TopPort
    {
      get { return this.myTopPort; }
    }

    public GoPort BottomPort
    {
      get { return this.myBottomPort; }
    }
    private GoPort myTopPort;
    private GoPort myBottomPort;
  }
}
