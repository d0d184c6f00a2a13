using System;

namespace Node_Link_Demo
{
  // an object whose contents scroll, found by the scroll bar's buttons and thumb
  public interface IGoScrollable
  {
    bool Scrollable { get; }
    void ScrollUp(bool byPage);
    void ScrollDown(bool byPage);
  }
}
