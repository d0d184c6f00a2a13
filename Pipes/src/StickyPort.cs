/*
 * A small circular port that records a single partner port instead of links, and records each
 * partner change so it can be undone. CanConnectTo decides from position and facing alone whether
 * two ports may join. StickyNode sets both ends of each join.
 */
using System;
using Northwoods.Go;
using System.Drawing;


namespace Pipes
{
    [Serializable]
    public class StickyPort : GoPort
    {
        public const int ChangedMaxLinks = 2121;
        /// <summary>
        /// Sub-hint under which partner changes are recorded and later recognised in ChangeValue.
        /// </summary>
        public const int ChangedConnectedTo = 1242;

        private StickyPort connectedTo = null;

        public StickyPort()
            : base()
        {
            Style = GoPortStyle.Ellipse;
            Brush = null;
            Size = new SizeF(8, 8);
            FromSpot = NoSpot;
            ToSpot = NoSpot;
            AutoRescales = false;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the other port to which this port can connect.
        /// </summary>
        /// <value>
        /// A <see cref="StickyPort"/> can connect to another port.
        /// </value>
        public StickyPort ConnectedTo
        {
            get
            {
                return connectedTo;
            }
            // Only this side is set here, and the caller sets the partner's side. A joined port is
            // hidden with style None, and a free one shows Times.
            set
            {
                StickyPort oldValue = connectedTo;
                if (oldValue != value)
                {
                    if (value == null)
                        Style = GoPortStyle.Times;
                    else
                        Style = GoPortStyle.None;
                    connectedTo = value;
                    Changed(ChangedConnectedTo, 0, oldValue, GoObject.NullRect,
                            0, value, GoObject.NullRect);
                }
            }
        }

        #endregion

        #region GoObject Overrides

        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            int subhint = e.SubHint;
            // Undo and redo write the field directly, so replaying a change does not record a new
            // one.
            if (subhint == ChangedConnectedTo)
                connectedTo = (StickyPort)e.GetValue(undo);
            else
                base.ChangeValue(e, undo);
        }

        #endregion

        #region Connecting

        /// <summary>
        /// Whether this port can connect to the argument port.
        /// Two connectable ports are sticky and so snap together
        /// when they "connect".
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public Boolean CanConnectTo(StickyPort other)
        {
            if (other == null)
                return false;

            // Locations are rounded to whole units, so (99.6, 50.2) and (100.4, 49.8) both become
            // (100, 50) and count as the same spot.
            Point myPt = new Point((int)Math.Round(this.Location.X), (int)Math.Round(this.Location.Y));

            Point otherPt = new Point((int)Math.Round(other.Location.X), (int)Math.Round(other.Location.Y));
            // This ToSpot must equal the other port's FromSpot, so a port facing right, whose
            // ToSpot is MiddleLeft, meets one facing left. Each side must be free or already
            // joined to the other.
            if (other != null
                && myPt.Equals(otherPt)
                && this.ToSpot == other.FromSpot
                && (other.ConnectedTo == null || other.ConnectedTo == this)
                && (this.ConnectedTo == null || this.ConnectedTo == other))
                return true;

            return false;
        }

        #endregion
    }
}
