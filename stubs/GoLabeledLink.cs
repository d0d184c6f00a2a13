// Stand-in for the diagram library, written from the project's calls: a link that carries a label.
using System;

namespace Northwoods.Go {
  [Serializable]
  public partial class GoLabeledLink : GoGroup, IGoLink {
    private readonly GoLink myLink;
    private GoObject myMidLabel;

    public GoLabeledLink() {
      myLink = new GoLink();
      myLink.AbstractLink = this;
      Add(myLink);
    }

    public GoObject GoObject { get { return this; } }
    public GoLink RealLink { get { return myLink; } }
    public IGoPort FromPort { get { return myLink.FromPort; } set { myLink.FromPort = value; } }
    public IGoPort ToPort { get { return myLink.ToPort; } set { myLink.ToPort = value; } }

    public GoObject MidLabel {
      get { return myMidLabel; }
      set {
        if (myMidLabel != null) Remove(myMidLabel);
        myMidLabel = value;
        // The label is only added as a child and never moved to the link's middle, as GoDiagram
        // does.
        Add(value);
      }
    }
  }
}
