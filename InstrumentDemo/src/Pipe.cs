using System;
using System.Drawing;

using Northwoods.Go;

namespace InstrumentDemo {
  //// A link between a Tank's output port and another Tank's input port, through which liquid flows
  [Serializable]
  public class Pipe : GoLink {

    public Pipe() {
      this.PenWidth = 3;
      this.PenColor = Color.SteelBlue;
    }

    // how much can flow through this pipe at each step
    public double Rate {
      get { return myRate; }
      set { myRate = value; }
    }

    private Tank FromTank { get { return this.FromPort == null ? null : this.FromPort.Node as Tank; } }
    private Tank ToTank { get { return this.ToPort == null ? null : this.ToPort.Node as Tank; } }

    // no more than the Rate, nor than the from Tank holds above its Minimum,
    // nor than the to Tank has room for
    public double MaxFlow() {
      Tank from = this.FromTank;
      Tank to = this.ToTank;
      if (from == null || to == null) return 0;
      double max = Math.Min(this.Rate, Math.Min(from.Value - from.Minimum, to.Maximum - to.Value));
      return Math.Max(0, max);
    }

    // move at most the given amount from the from Tank to the to Tank
    public void Flow(double amount) {
      double v = Math.Min(amount, MaxFlow());
      if (v <= 0) return;
      this.FromTank.Value -= v;
      this.ToTank.Value += v;
    }

    private double myRate = 20;
  }
}
