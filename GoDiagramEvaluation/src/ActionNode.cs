using System;

using Northwoods.Go;

namespace GoDiagramEvaluation {
  /// <summary>
  /// An icon with a label that knows what to do when clicked: Action says what ("open"),
  /// Fullpath says with what (a file path or a URL).
  /// </summary>
  [Serializable]
  public class ActionNode : GoIconicNode {
    public string Action { get; set; }
    public string Fullpath { get; set; }
  }
}
