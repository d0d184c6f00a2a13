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
}
