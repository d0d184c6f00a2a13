using System;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Instruments;

namespace InstrumentDemo {

  /// <summary>
  /// Stacks two Timelines vertically, left-aligned, with week ticks above day ticks. DayLength
  /// reads the first Timeline it finds and writes every Timeline it holds.
  /// </summary>
  [Serializable]
  public class TimelineGroup : GoListGroup {

    public TimelineGroup() : base() {
      // stack the horizontal Timelines vertically: first weeks, then days
      this.Orientation = Orientation.Vertical;
      this.Alignment = MiddleLeft;  // all items are aligned on the left edge

      this.TopLeftMargin = new SizeF(0,0);
      this.BottomRightMargin = new SizeF(0,0);
      this.BorderPenColor = Color.Black;
      this.PickableBackground = true;
      Timeline t = new Timeline();
      t.TickUnit = 7;
      // Each label is as wide as one tick interval in pixels. With the default DayLength of 30,
      // that is 210 for weeks and 30 for days.
      t.LabelTemplate.Width = (float)(t.DayLength * t.TickUnit);
      t.LabelTemplate.Alignment = Middle;
      this.Add(t);
      t = new Timeline();
      t.TickUnit = 1;
      t.LabelTemplate.Width = (float)(t.DayLength * t.TickUnit);
      t.LabelTemplate.Alignment = Middle;
      this.Add(t);
    }

    public float DayLength {
      get {
        foreach (GoObject obj in this) {
          Timeline t = obj as Timeline;
          if (t != null) return t.DayLength;
        }
        // Used only when the group holds no Timeline.
        return 30;  // default
      }
      set {
        foreach (GoObject obj in this) {
          Timeline t = obj as Timeline;
          if (t != null) {
            t.DayLength = value;
            // Label width is reset after DayLength changes so labels stay one tick wide. A
            // DayLength of 20 gives 140 and 20.
            t.LabelTemplate.Width = (float)(t.DayLength * t.TickUnit);
          }
        }
      }
    }
  }
}
