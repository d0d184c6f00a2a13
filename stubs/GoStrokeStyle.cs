// Stand-in for the diagram library, written from the project's calls: stroke and link routing settings.
using System;

namespace Northwoods.Go {
  public enum GoStrokeStyle { Line }
  public enum GoLinkAdjustingStyle { Calculate }

  public partial class GoStroke {
    public GoStrokeStyle Style { get; set; } = GoStrokeStyle.Line;
    public float Curviness { get; set; } = 10;
  }

  public partial class GoLink {
    public GoLinkAdjustingStyle AdjustingStyle { get; set; } = GoLinkAdjustingStyle.Calculate;
    public bool Orthogonal { get; set; }
    public bool AvoidsNodes { get; set; }
  }
}
