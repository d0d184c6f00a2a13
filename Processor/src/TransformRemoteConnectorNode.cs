/*
 * Reads and writes RemoteConnectorNode objects as "remoteconnector" XML elements, and defines that
 * node. Writing saves the location, the text, a reference to the partner node and a shared id for
 * the port. Reading restores these, but defers the partner reference until UpdateReference makes
 * the partner an observer of this node's label. The node finds its partner by scanning those
 * observers, and it copies any label text it observes changing.
 */
using System;
using System.Drawing;
using Northwoods.Go;
using Northwoods.Go.Xml;

namespace Processor {  // This is the assembly and Namespace the package resides in
    public class TransformRemoteConnectorNode : GoXmlTransformer {
        public TransformRemoteConnectorNode() {
            TransformerType = typeof(RemoteConnectorNode);
            ElementName = "remoteconnector";
            // Gives each node of this type an id in the XML, which is what another node's "other"
            // reference points to.
            IdAttributeUsedForSharedObjects = true;
        }

        public override void GenerateAttributes(Object obj) {
            base.GenerateAttributes (obj);

            RemoteConnectorNode node = (RemoteConnectorNode) obj;
            WriteAttrVal ("xy", node.Location);
            WriteAttrVal ("text", node.Text);
            WriteAttrRef ("other", node.Other);
            // Registers the port as shared and saves its id, so flow links that store "from" and
            // "to" ids can reconnect to it on load.
            WriteAttrVal ("portid", Writer.MakeShared (node.Port));
        }

        public override void ConsumeAttributes(Object obj) {
            base.ConsumeAttributes (obj);

            RemoteConnectorNode node = (RemoteConnectorNode) obj;
            node.Location = PointFAttr ("xy", new PointF(110, 110));
            node.Text = StringAttr ("text", "");
            if (IsAttrPresent ("other"))
                Reader.AddDelayedRef(node, "other", StringAttr("other", null));
            if (IsAttrPresent ("portid"))
                Reader.MakeShared(StringAttr("portid", null), node.Port);
        }

        public override void UpdateReference(Object obj, string prop, Object referred) {
            RemoteConnectorNode node = (RemoteConnectorNode) obj;
            if (prop == "other") {
                GoObject gobj = referred as GoObject;
                // This node's Other will now find the referred node, and the referred node
                // receives this label's text changes.
                node.Label.AddObserver(gobj);
            }
        }
    }

    // Remote Connector
    [Serializable()]
    public class RemoteConnectorNode : GoBasicNode {
        public RemoteConnectorNode()
            : base() {
            this.LabelSpot = GoObject.Middle;
            this.Text = "";
            this.Editable = true;
            this.Label.Editable = true;
            // No link is treated as valid to or from this port.
            Port.IsValidFrom = false;
            Port.IsValidTo = false;
        }

        public override GoObject CopyObject(GoCopyDictionary env) {
            RemoteConnectorNode rcn = (RemoteConnectorNode)base.CopyObject(env);
            // Clears the cached partner so the copy's Other searches the copy's own label
            // observers.
            if (rcn != null)
                rcn.myOther = null;
            return rcn;
        }

        [NonSerialized()]
        private RemoteConnectorNode myOther;

        public RemoteConnectorNode Other {
            get {
                // When no observer is a RemoteConnectorNode, myOther stays null and the scan
                // repeats on every access.
                if (myOther == null) {
                    GoCollectionEnumerator enm = this.Label.Observers;
                    while (enm.MoveNext()) {
                        GoObject obj = enm.Current;
                        myOther = obj as RemoteConnectorNode;
                        if (myOther != null) break;
                    }
                }
                return myOther;
            }
        }

        protected override void OnObservedChanged(GoObject observed, int subhint, int oldI, Object oldVal, RectangleF oldRect, int newI, Object newVal, RectangleF newRect) {
            GoText t = (observed as GoText);
            // Only text changes on a GoText are copied; every other change is ignored.
            if (t != null && subhint == GoText.ChangedText)
                this.Text = t.Text;
            return;
        }
    }
}
