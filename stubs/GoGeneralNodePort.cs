// Stand-in for the diagram library, written from the project's calls: the labelled side ports of a general node.
using System;

namespace Northwoods.Go {
  [Serializable]
  public partial class GoGeneralNodePort : GoPort {
    public bool LeftSide { get; set; }
    public GoGeneralNodePortLabel Label { get; set; }
  }

  [Serializable]
  public partial class GoGeneralNodePortLabel : GoText {
    public GoGeneralNodePort Port { get; set; }
  }

  public partial class GoGeneralNode : GoNode {
    public void AddLeftPort(GoGeneralNodePort p) { Add(p); }
    public void AddRightPort(GoGeneralNodePort p) { Add(p); }
    public GoImage Image { get { return FirstImage(this); } }

    internal static GoImage FirstImage(GoGroup g) {
      foreach (GoObject o in g) if (o is GoImage) return (GoImage)o;
      return null;
    }
  }

  public partial class GoSimpleNode : GoNode {
    public GoImage Image { get { return GoGeneralNode.FirstImage(this); } }
  }
}
