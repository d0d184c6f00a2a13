using System;
using Northwoods.Go;
using Northwoods.Go.Xml;

namespace Processor {
    /// <summary>
    /// Saves a FlowLink as a "flow" element; ports are written as shared ids so links can be
    /// reconnected to the same ports on load.
    /// </summary>
    public class TransformFlowLink : GoXmlTransformer {
        public TransformFlowLink() {
            TransformerType = typeof(FlowLink);
            ElementName = "flow";
        }

        // when writing the XML out, convert data (not an object) to be the String to be saved
        // The data being generated should be consistent with the value expected by ConsumeAttributes.
        public override void GenerateAttributes(Object obj) {
            base.GenerateAttributes(obj);
            FlowLink link = (FlowLink)obj;

            IGoPort port;
            port = link.FromPort as GoPort;
            if (port != null) {
                string id = Writer.FindShared(port);
                WriteAttrVal("from", id);
            }
            port = link.ToPort as GoPort;
            if (port != null) {
                string id = Writer.FindShared(port);
                WriteAttrVal("to", id);
            }
            // Route points are saved so a reloaded link keeps its drawn path instead of being
            // rerouted.
            WriteAttrVal("points", link.RealLink.CopyPointsArray());

            LinkLabel label = link.Label;
            if (label != null) {
                WriteAttrVal("label", label.Text);
                // An offset of (-99999, -99999) is treated as unset, so the attribute is left out
                // and the default applies on load.
                if (label.Offset != new System.Drawing.SizeF(-99999f, -99999f)) {
                    WriteAttrVal("labeloffset", label.Offset);
                }
                WriteAttrVal("labelsegment", label.Segment);
                WriteAttrVal("labelpercentage", label.SegmentPercentage);
            }
        }

        // when reading the XML in,
        // take the String saved and create the Go object and set up the data (not the object)
        public override void ConsumeAttributes(Object obj) {
            base.ConsumeAttributes(obj);
            FlowLink link = (FlowLink)obj;

            // A missing from or to id leaves that end unchanged; an id with no matching GoPort
            // sets the end to null.
            string fromid = StringAttr("from", null);
            if (fromid != null) {
                GoPort port = Reader.FindShared(fromid) as GoPort;
                link.FromPort = port;
            }
            string toid = StringAttr("to", null);
            if (toid != null) {
                GoPort port = Reader.FindShared(toid) as GoPort;
                link.ToPort = port;
            }
            if (IsAttrPresent("points")) 
                link.RealLink.SetPoints(PointFArrayAttr("points", null));

            LinkLabel label = link.Label;
            // Label attributes are read only when the saved link had a label and this link has one
            // too.
            if (IsAttrPresent("label") && label != null) {
                label.Text = StringAttr("label", label.Text);
                if (IsAttrPresent("labeloffset"))
                    label.Offset = SizeFAttr("labeloffset", label.Offset);
                // A missing segment or percentage falls back to 3 and 50, so older files still
                // place the label.
                label.Segment = Int32Attr("labelsegment", 3);
                label.SegmentPercentage = SingleAttr("labelpercentage", 50f);
                // Relayout after changing the label placement so the label moves to its new
                // position.
                link.LayoutChildren(null);
            }
        }
    }
}
