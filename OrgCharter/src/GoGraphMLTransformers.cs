using System;
using System.Collections;
using System.Drawing;
using System.Xml;
using Northwoods.Go;
using Northwoods.Go.Xml;
using Northwoods.Go.Layout;

namespace OrgCharter
{
  public class GoGraphMLGraphTransformer : GoGraphMLTransformer {
    public GoGraphMLGraphTransformer() {
      TransformerType = typeof(GoGraphMLGraphObject);
      ElementName = "graph";
      IdAttributeUsedForSharedObjects = true;
      BodyConsumesChildElements = true;
    }

    // define all of the objects inside the graph,
    // along with any shared resource objects
    public override void GenerateDefinitions(Object obj) {
      GoGraphMLGraphObject graphobj = (GoGraphMLGraphObject)obj;
      foreach (Object o in graphobj.Objects) {
        Writer.DefineObject(o);
      }
    }

    // generate all of the objects inside the graph
    public override void GenerateBody(Object obj) {
      GoGraphMLGraphObject graphobj = (GoGraphMLGraphObject)obj;

      // there should only be one comment associated with a group,
      // so only write the data about the position of the first comment
      foreach (Object o in graphobj.Objects) {
        // Only the first comment found is written as desc and commentlocation. Other comments are
        // written later as ordinary objects.
        GoComment c = (o as GoComment);
        if (c != null) {
          WriteDesc(c.Text);
          WriteData("commentlocation", WriteAttrVal(null, c.Location));
          break;
        }
      }

      // first nodes
      foreach (Object o in graphobj.Objects) {
        // Nodes are written before links so that every node id already exists when an edge's
        // source and target are read back.
        if (o is IGoNode) {
          Writer.GenerateObject(o);
        }
      }
      // then links and anything else
      foreach (Object o in graphobj.Objects) {
        if (!(o is IGoNode)) {
          Writer.GenerateObject(o);
        }
      }
    }

    public override Object Allocate() {
      GoGraphMLGraphObject graphobj = new GoGraphMLGraphObject();
      // The edge default is taken from the context first, and an "edgedefault" attribute, if
      // present, overrides it in ConsumeAttributes.
      graphobj.DefaultEdgeDirected = FindDefaultEdgeDirected();
      return graphobj;
    }
    public override void ConsumeAttributes(Object obj) {
      base.ConsumeAttributes(obj);
      GoGraphMLGraphObject graphobj = (GoGraphMLGraphObject)obj;
      if (IsAttrPresent("edgedefault")) {
        String edgedefault = StringAttr("edgedefault", "directed");
        // Any value other than "directed", including "undirected", makes edges undirected by
        // default.
        graphobj.DefaultEdgeDirected = (edgedefault == "directed");
      }
    }

    public override void ReadDesc(Object obj, String desc) {
      GoGraphMLReader rdr = (GoGraphMLReader)Reader;  // for accessing PrototypeComment
      GoComment c;
      if (rdr.PrototypeComment == null) {
        // use default comment if no comment prototype object provided
        c = new GoComment();
        c.Text = desc;
        ConsumeChild(obj, c);
      } else {
        // use copy of provided comment prototype object
        GoCopyDictionary cd = rdr.Document.CreateCopyDictionary();
        // A full copy of the prototype comment keeps its appearance, and only the text changes.
        c = cd.CopyComplete(rdr.PrototypeComment) as GoComment;
        c.Text = desc;
        ConsumeChild(obj, c);
      }
    }

    public override void ReadData(Object obj, String keyname, String keyval) {
      if (keyname == "commentlocation") {
        IGoCollection parentcollection = null;
        // A comment belongs to the subgroup or document that holds the <graph>, not to the graph
        // object itself.
        Object gpobj = ((GoXmlReaderWriterBase)Reader).GrandParentObject;
        if (gpobj != null) {
          GoSubGraph sg = gpobj as GoSubGraph;
          if (sg != null) {
            parentcollection = sg;
          } else {
            GoDocument doc = gpobj as GoDocument;
            if (doc != null) {
              parentcollection = doc;
            }
          }
        }

        if (parentcollection != null) {
          // Every comment in that collection is moved, not just the one read from this graph's
          // desc. This matches the writer, which saves only the first comment's location.
          foreach (GoObject o in parentcollection) {
            GoComment c = o as GoComment;
            if (c != null) {
              c.Location = PointFFromString(keyval, new PointF(0, 0));
            }
          }
        }
      }
    }

    public override void ConsumeChild(Object parent, Object child) {
      // The children of a <graph> are added straight to its enclosing subgroup or document,
      // because the graph object only holds them while reading.
      Object gpobj = ((GoXmlReaderWriterBase)Reader).GrandParentObject;
      if (gpobj != null) {
        GoSubGraph sg = gpobj as GoSubGraph;
        if (sg != null) {
          sg.Add(child as GoObject);
          return;
        } else {
          GoDocument doc = gpobj as GoDocument;
          if (doc != null) {
            doc.Add(child as GoObject);
            return;
          }
        }
      }
      // A <graph> whose grandparent is neither a subgroup nor a document has nowhere to put its
      // children.
      throw new InvalidOperationException("<graph> not immediately inside root nor inside GoSubGraph");
    }
  }

  public class GoGraphMLNodeTransformer : GoGraphMLTransformer {
    public GoGraphMLNodeTransformer() {
      TransformerType = typeof(GoNode);
      ElementName = "node";
      IdAttributeUsedForSharedObjects = true;
      BodyConsumesChildElements = true;
    }

    // define all of the objects used as a node's shape and label,
    public override void GenerateDefinitions(Object obj) {
      base.GenerateDefinitions(obj);

      GoNode node = (GoNode)obj;
      GoSubGraph cluster = obj as GoSubGraph;
      if (cluster != null) {
        // iterate over all the objects and definitions inside the subgraph/cluster
        foreach (GoObject o in cluster) {
          if (o != cluster.Handle && o != cluster.Label && o != cluster.CollapsedObject) {
            Writer.DefineObject(o);
          }
        }
      } else {
        // iterate over all the GoPorts
        foreach (GoPort port in node.Ports) {
          Writer.DefineObject(port);
        }
      }
    }

    public override void GenerateAttributes(Object obj) {
      base.GenerateAttributes(obj);
      GoNode node = (GoNode)obj;

      GoShape shape = ShapeOfNode(node);
      if (shape != null) {
        WriteClassData(shape.GetType(), "shapeclass");
        WriteShapeData(shape);
      }
      GoBasicNode bn = node as GoBasicNode;
      if (bn != null) {
        // These values are written only when they differ from the defaults used on reading
        // (MiddleTop, 20x10, true), to keep the file small. Note that the reader falls back to
        // Middle, not MiddleTop, when a "labelspot" value fails to parse.
        if (bn.LabelSpot != GoObject.MiddleTop) {
          WriteData("labelspot", WriteAttrVal(null, bn.LabelSpot));
        }
        if (bn.MiddleLabelMargin != new SizeF(20, 10)) {
          WriteData("margin", WriteAttrVal(null, bn.MiddleLabelMargin));
        }
        if (bn.AutoResizes == false) {
          WriteData("autoresizes", WriteAttrVal(null, bn.AutoResizes));
        }
      } else {
        GoTextNode tn = node as GoTextNode;
        if (tn != null) {
          // The TextNode defaults are 4x2 for both margins and true for autoresizes, and the same
          // values are used as fallbacks in ReadData.
          if (tn.TopLeftMargin != new SizeF(4, 2)) {
            WriteData("margin", WriteAttrVal(null, tn.TopLeftMargin));
          }
          if (tn.BottomRightMargin != new SizeF(4, 2)) {
            WriteData("margin2", WriteAttrVal(null, tn.BottomRightMargin));
          }
          if (tn.AutoResizes == false) {
            WriteData("autoresizes", WriteAttrVal(null, tn.AutoResizes));
          }
        }
      }

      WriteImageData(ImageOfNode(node));
      WriteTextData(TextOfNode(node));

      WriteData("location", WriteAttrVal(null, node.Location));
      if (node.ToolTipText != null) {
        WriteData("tooltiptext", node.ToolTipText);
      }
    }

    // generate all of the objects associated with the node
    public override void GenerateBody(Object obj) {
      base.GenerateBody(obj);
      GoNode node = (GoNode)obj;

      GoSubGraph cluster = obj as GoSubGraph;
      if (cluster != null) {
        // don't form a graph inside a graph, instead just contain the nodes inside this group
        // Create a GoGraphMLGraphObject to temporarily hold the child nodes so that they don't need to be wrapped in <graph> .. </graph>.

        GoGraphMLGraphObject graphObj = new GoGraphMLGraphObject();
        ArrayList objs = new ArrayList();
        graphObj.Objects = objs;

        // The port goes first so that it is defined before any link that refers to it.
        if (cluster.Port != null)
          objs.Add(cluster.Port);

        // iterate over all the objects and definitions inside the subgraph/cluster
        foreach (GoObject o in cluster) {
          // The handle, label and collapsed object are left out because the subgroup rebuilds them
          // from its prototype. The port is left out here because it was already added first.
          if (o != cluster.Handle && o != cluster.Label && o != cluster.CollapsedObject && o != cluster.Port && o is IGoNode) {
            objs.Add(o);
          }
        }
        // A second pass puts the non-node children after every node, matching the node-then-link
        // order that GenerateBody of the graph transformer relies on.
        foreach (GoObject o in cluster) {
          if (o != cluster.Handle && o != cluster.Label && o != cluster.CollapsedObject && o != cluster.Port && !(o is IGoNode)) {
            objs.Add(o);
          }
        }

        Writer.GenerateObject(graphObj);
      } else {
        // iterate over all the GoPorts
        foreach (GoPort port in node.Ports) {
          Writer.GenerateObject(port);
        }
      }
    }

    public override Object Allocate() {
      GoGraphMLReader rdr = (GoGraphMLReader)Reader;  // for accessing PrototypeSubGraph and PrototypeNode
      if (ReaderNode != null) {
        foreach (XmlNode n in ReaderNode.ChildNodes) {
          // A node element that contains a nested <graph> element becomes a subgroup. Otherwise it
          // becomes a plain node, even if it has <port> children.
          if (n.NodeType == XmlNodeType.Element && n.Name == "graph") {
            // the element is a <graph>:  a subgraph
            if (rdr.PrototypeSubGraph == null)
              throw new NotSupportedException("no GoGraphMLReader.PrototypeSubGraph provided for nested <graph>");
            GoCopyDictionary cd = rdr.Document.CreateCopyDictionary();
            GoNode sg = cd.CopyComplete(rdr.PrototypeSubGraph) as GoNode;
            // The id attribute is copied into the text, and the prototype's text is kept when the
            // id is missing.
            sg.Text = StringAttr("id", sg.Text);
            return sg;
          }
        }
      }
      // but normally just a node  (ignoring port children)
      if (rdr.PrototypeNode == null)
        throw new NotSupportedException("no GoGraphMLReader.PrototypeNode provided for <node>");
      GoCopyDictionary cd1 = rdr.Document.CreateCopyDictionary();
      GoNode nd = cd1.CopyComplete(rdr.PrototypeNode) as GoNode;
      nd.Text = StringAttr("id", nd.Text);
      return nd;
    }
    public override void ReadData(Object obj, String keyname, String keyval) {
      base.ReadData(obj, keyname, keyval);
      GoNode node = (GoNode)obj;

      if (IsTextData(keyname)) {
        ReadTextData(TextOfNode(node), keyname, keyval);
      } else if (keyname == "shapeclass") {
        ReplaceShapeOfNode(node, keyname, keyval);
      } else if (IsShapeData(keyname)) {
        ReadShapeData(ShapeOfNode(node), keyname, keyval);
      } else if (keyname == "labelspot") {
        GoBasicNode bn = obj as GoBasicNode;
        if (bn != null) {
          bn.LabelSpot = Int32FromString(keyval, GoObject.Middle);
        }
      } else if (keyname == "margin") {
        GoBasicNode bn = obj as GoBasicNode;
        if (bn != null) {
          bn.MiddleLabelMargin = SizeFFromString(keyval, new SizeF(20, 10));
        } else {
          GoTextNode tn = obj as GoTextNode;
          if (tn != null) {
            tn.TopLeftMargin = SizeFFromString(keyval, new SizeF(4, 2));
          }
        }
      } else if (keyname == "margin2") {
        GoTextNode tn = obj as GoTextNode;
        if (tn != null) {
          tn.BottomRightMargin = SizeFFromString(keyval, new SizeF(4, 2));
        }
      } else if (keyname == "autoresizes") {
        GoBasicNode bn = obj as GoBasicNode;
        if (bn != null) {
          bn.AutoResizes = BooleanFromString(keyval, true);
        } else {
          GoTextNode tn = obj as GoTextNode;
          if (tn != null) {
            tn.AutoResizes = BooleanFromString(keyval, true);
          }
        }
      } else if (IsImageData(keyname)) {
        ReadImageData(ImageOfNode(node), keyname, keyval);

      } else if (keyname == "location") {
        node.Location = PointFFromString(keyval, new PointF(0, 0));

      } else if (keyname == "tooltiptext") {
        node.ToolTipText = keyval;
      }
    }

    public override void ConsumeChild(Object parent, Object child) {
      base.ConsumeChild(parent, child);
      GoNode node = (GoNode)parent;
      GoObject gobj = child as GoObject;
      // Note that a failed cast on the previous line throws InvalidCastException, so this check
      // never sees a null from it.
      if (node != null) {
        node.Add(gobj);
      }
    }

    /// <summary>
    /// Dynamically determine the text value of this node.
    /// By default, returns the value of the <see cref="GoNode.Label"/> property.
    /// </summary>
    /// <param name="node">the GoNode</param>
    /// <returns>
    /// a GoText object
    /// </returns>
    public virtual GoText TextOfNode(GoNode node) {
      if (node != null)
        return node.Label;
      return null;
    }

    /// <summary>
    /// Dynamically determine the GoShape associated with this node.
    /// By default, returns the value of the <see cref="GoBasicNode.Shape"/> property.
    /// </summary>
    /// <param name="node">the GoNode</param>
    /// <returns>
    /// a GoShape object
    /// </returns>
    public virtual GoShape ShapeOfNode(GoNode node) {
      GoBasicNode bn = node as GoBasicNode;
      if (bn != null)
        return bn.Shape;
      GoTextNode tn = node as GoTextNode;
      if (tn != null)
        return tn.Background as GoShape;
      return null;
    }

    public virtual void ReplaceShapeOfNode(GoNode node, String keyname, String keyval) {
      GoShape oldshape = ShapeOfNode(node);
      GoShape newshape = AllocateFromClassData(keyname) as GoShape;
      // The old shape's pen, brush and bounds are carried over so that only the geometry class
      // changes. This works because "shapeclass" is written before the other shape data, which
      // then overrides these values.
      if (oldshape != null && newshape != null) {
        newshape.Pen = oldshape.Pen;
        newshape.Brush = oldshape.Brush;
        newshape.Bounds = oldshape.Bounds;
      }
      if (newshape != null) {
        GoBasicNode bn = node as GoBasicNode;
        if (bn != null) {
          bn.Shape = newshape;
        } else {
          GoTextNode tn = node as GoTextNode;
          if (tn != null) {
            tn.Background = newshape;
          }
        }
      }
    }

    /// <summary>
    /// Dynamically determine the GoImage associated with this node.
    /// By default, may return the value of the <see cref="GoIconicNode.Image"/>,
    /// <see cref="GoSimpleNode.Image"/>, or <see cref="GoGeneralNode.Image"/> properties.
    /// </summary>
    /// <param name="node">the GoNode</param>
    /// <returns>
    /// a GoImage object
    /// </returns>
    public virtual GoImage ImageOfNode(GoNode node) {
      GoIconicNode inode = node as GoIconicNode;
      if (inode != null)
        return inode.Image;
      GoSimpleNode snode = node as GoSimpleNode;
      if (snode != null)
        return snode.Image;
      GoGeneralNode gnode = node as GoGeneralNode;
      if (gnode != null)
        return gnode.Image;
      return null;
    }
  }

  public class GoGraphMLPortTransformer : GoGraphMLTransformer {
    public GoGraphMLPortTransformer() {
      TransformerType = typeof(GoPort);
      ElementName = "port";
    }

    public override void GenerateAttributes(Object obj) {
      base.GenerateAttributes(obj);

      GoPort port = (GoPort)obj;
      WriteAttrVal("name", PortName(port));
      WriteData("portstyle", WriteAttrVal(null, (int)port.Style));

      GoGeneralNodePort gnp = obj as GoGeneralNodePort;
      if (gnp != null) {
        WriteTextData(gnp.Label);
      }
      WriteShapeData(port);
    }

    public override Object Allocate() {
      // Find name of port
      String pname = StringAttr("name", null);
      GoNode parentnode = ((GoXmlReaderWriterBase)Reader).ParentObject as GoNode;

      // First see if the port exists in the parent node
      GoPort port = FindPort(parentnode, pname);
      // A port that already exists on the prototype copy is reused, keeping its appearance, rather
      // than creating a duplicate.
      if (port != null) {
        // Use whatever properties have been set
        return port;
      }

      // Otherwise create a new port
      port = CreateAndAddPort(parentnode, pname);

      if (parentnode != null) {
        // The port is registered under its name so that FindPort can find it later, for example
        // when an edge refers to it by "nodeid|portname".
        parentnode.AddChildName(pname, port);
      }
      return port;
    }

    /// <summary>
    /// Creates a <see cref="GoPort"/> and adds it to the node.
    /// By default this method adds a left or right port to a GoGeneralNode,
    /// else creates an invisible port that can be used as a link attachment point.
    /// <para />
    /// Subclasses can override this method to support other kinds of ports.
    /// </summary>
    /// <param name="n">the node that the port should be added to</param>
    /// <param name="pname">the name of the port</param>
    /// <returns>
    /// a GoPort that was added to the node
    /// </returns>
    public virtual GoPort CreateAndAddPort(GoNode n, String pname) {
      GoPort gp = null;
      if (n is GoGeneralNode) {
        GoGeneralNode gn = (GoGeneralNode)n;
        GoGeneralNodePort gnp = new GoGeneralNodePort();
        // Only the first character is checked: a name starting with 'L' becomes a left-side port
        // that accepts incoming links only, any other name a right-side port that starts links
        // only. An empty name throws IndexOutOfRangeException and a null name throws
        // NullReferenceException.
        bool leftSide = pname[0] == 'L';
        gnp.LeftSide = leftSide;
        gnp.IsValidFrom = !leftSide;
        gnp.IsValidTo = leftSide;
        if (leftSide) {
          gn.AddLeftPort(gnp);
        } else {
          gn.AddRightPort(gnp);
        }

        GoGeneralNodePortLabel label = new GoGeneralNodePortLabel();
        gnp.Label = label;
        label.Port = gnp;
        label.Text = pname;

        gp = gnp;
      } else {
        // For nodes other than GoGeneralNodes just create an invisible port that is
        // the full size of the node to be used as a link attachment point.
        gp = new GoPort();
        // NoSpot makes links attach to the edge of the node, since PortObject is the node itself.
        gp.FromSpot = GoObject.NoSpot;
        gp.ToSpot = GoObject.NoSpot;
        gp.Brush = null;
        gp.PortObject = n;
        if (n != null) {
          gp.Bounds = n.Bounds;
          n.Add(gp);
        }
      }

      return gp;
    }

    public override void ReadData(object obj, string keyname, string keyval) {
      base.ReadData(obj, keyname, keyval);
      GoPort port = (GoPort)obj;

      if (keyname == "portstyle") {
        port.Style = (GoPortStyle)Int32FromString(keyval, (int)GoPortStyle.Ellipse);
      } else if (IsTextData(keyname)) {
        GoGeneralNodePort gnp = obj as GoGeneralNodePort;
        if (gnp != null) {
          GoGeneralNodePortLabel label = gnp.Label;
          ReadTextData(label, keyname, keyval);
        }
      } else if (IsShapeData(keyname)) {
        ReadShapeData(port, keyname, keyval);
      }
    }
  }

  public class GoGraphMLEdgeTransformer : GoGraphMLTransformer {

    public GoGraphMLEdgeTransformer() {
      TransformerType = typeof(IGoLink);
      this.ElementName = "edge";
      IdAttributeUsedForSharedObjects = true;
    }

    public override void GenerateAttributes(object obj) {
      base.GenerateAttributes(obj);

      IGoLink ilink = (IGoLink)obj;

      GoPort fromport = ilink.FromPort as GoPort;
      if (fromport != null) {
        String fromid = Writer.FindShared(fromport.ParentNode);
        WriteAttrVal("source", fromid);
        WriteAttrVal("sourceport", PortName(fromport));
      }

      GoPort toport = ilink.ToPort as GoPort;
      if (toport != null) {
        String toid = Writer.FindShared(toport.ParentNode);
        WriteAttrVal("target", toid);
        WriteAttrVal("targetport", PortName(toport));
      }

      // all shared/standard strokes
      GoStroke s = RealLinkOfLink(ilink);
      if (s != null) {
        WriteAttrVal("directed", s.ToArrow);
        WriteShapeData(s);
        if (s.Style != GoStrokeStyle.Line) {
          WriteData("strokestyle", WriteAttrVal(null, (int)s.Style));
        }
        // Only explicit routes with more than the two end points are saved.
        if (s.PointsCount > 2) {
          WriteData("strokepoints", WriteAttrVal(null, s.CopyPointsArray()));
        }
        // Curviness is saved only when it differs from 10, the same default the reader uses.
        if (s.Curviness != 10) {
          WriteData("strokecurviness", WriteAttrVal(null, s.Curviness));
        }
      }
      // only GoLink strokes
      GoLink plink = s as GoLink;
      if (plink != null) {
        if (plink.AdjustingStyle != GoLinkAdjustingStyle.Calculate) {
          WriteData("linkadjustingstyle", WriteAttrVal(null, (int)plink.AdjustingStyle));
        }
        // The avoids-nodes flag is written only for orthogonal links, so it is never restored on
        // its own.
        if (plink.Orthogonal) {
          WriteData("linkorthogonal", WriteAttrVal(null, plink.Orthogonal));
          WriteData("linkavoidsnodes", WriteAttrVal(null, plink.AvoidsNodes));
        }
      }

      // only with label links
      WriteTextData(LabelOfLink(ilink));
    }

    public override Object Allocate() {
      GoGraphMLReader rdr = (GoGraphMLReader)Reader;
      if (rdr.PrototypeLink == null)
        throw new NotSupportedException("no GoGraphMLReader.PrototypeLink provided for <edge>");
      GoCopyDictionary cd = rdr.Document.CreateCopyDictionary();
      return cd.CopyComplete(rdr.PrototypeLink as GoObject);
    }

    public override void ConsumeAttributes(object obj) {
      base.ConsumeAttributes(obj);
      IGoLink ilink = (IGoLink)obj;

      String sourceid = StringAttr("source", null);
      String sourcepname = StringAttr("sourceport", null);
      GoNode fromnode = null;
      if (sourceid != null) {
        fromnode = Reader.FindShared(sourceid) as GoNode;
      }
      GoPort fromport = FindPort(fromnode, sourcepname);
      if (fromport != null) {
        ilink.FromPort = fromport;
      } else {
        if (sourcepname != null) {
          // The target node may appear later in the file than this edge, so the lookup is retried
          // after reading finishes. The key is "nodeid|portname", which ResolvePort splits on the
          // first '|'.
          Reader.AddDelayedRef(obj, "sourceport", sourceid + "|" + sourcepname);
        } else {
          // don't require the use of GoPort to connect links
          Reader.AddDelayedRef(obj, "source", sourceid);
        }
      }

      String targetid = StringAttr("target", null);
      String targetpname = StringAttr("targetport", null);
      GoNode tonode = null;
      if (targetid != null) {
        tonode = Reader.FindShared(targetid) as GoNode;
      }
      GoPort toport = FindPort(tonode, targetpname);
      if (toport != null) {
        ilink.ToPort = toport;
      } else {
        if (targetpname != null) {
          Reader.AddDelayedRef(obj, "targetport", targetid + "|" + targetpname);
        } else {
          // don't require the use of GoPort to connect links
          Reader.AddDelayedRef(obj, "target", targetid);
        }
      }

      GoStroke stroke = RealLinkOfLink(ilink);
      if (stroke != null) {
        // An explicit "directed" attribute overrides the edgedefault of the enclosing graph.
        bool directed = BooleanAttr("directed", FindDefaultEdgeDirected());
        stroke.ToArrow = directed;
      }
    }

    public override void ReadData(object obj, string keyname, string keyval) {
      base.ReadData(obj, keyname, keyval);
      IGoLink ilink = (IGoLink)obj;

      if (IsShapeData(keyname)) {
        GoStroke s = RealLinkOfLink(ilink);
        ReadShapeData(s, keyname, keyval);
      } else if (keyname == "strokestyle") {
        GoStroke s = RealLinkOfLink(ilink);
        s.Style = (GoStrokeStyle)Int32FromString(keyval, (int)GoStrokeStyle.Line);
      } else if (keyname == "strokepoints") {
        GoStroke s = RealLinkOfLink(ilink);
        s.SetPoints(PointFArrayFromString(keyval, new PointF[] { }));
      } else if (keyname == "strokecurviness") {
        GoStroke s = RealLinkOfLink(ilink);
        s.Curviness = SingleFromString(keyval, 10);
      } else if (keyname == "linkadjustingstyle") {
        GoLink plink = RealLinkOfLink(ilink);
        plink.AdjustingStyle = (GoLinkAdjustingStyle)Int32FromString(keyval, (int)GoLinkAdjustingStyle.Calculate);
      } else if (keyname == "linkorthogonal") {
        GoLink plink = RealLinkOfLink(ilink);
        plink.Orthogonal = BooleanFromString(keyval, false);
      } else if (keyname == "linkavoidsnodes") {
        GoLink plink = RealLinkOfLink(ilink);
        plink.AvoidsNodes = BooleanFromString(keyval, false);
      } else if (IsTextData(keyname)) {
        GoText label = LabelOfLink(ilink);
        ReadTextData(label, keyname, keyval);
      }
    }

    /// <summary>
    /// Dynamically attempt to resolve a string or other reference to be a GoPort object.
    /// By default, a string reference of the form "nodeid|portname" is resolved.
    /// This method may be overridden to permit other reference forms.
    /// </summary>
    /// <param name="referred">a reference, e.g. a string or GoPort</param>
    /// <returns>
    /// a GoPort object, null if nothing could be found for the port
    /// </returns>
    public virtual GoPort ResolvePort(Object referred) {
      GoPort gp = referred as GoPort;
      if (gp == null) {
        String s = referred as String;
        if (s != null) {
          // Both parts are required: a string without '|' leaves ids with one element and ids[1]
          // throws. Only the first two parts are used, so for "n1|L|x" the port name is "L", not
          // "L|x".
          String[] ids = s.Split('|');
          String nodeid = ids[0];
          String portname = ids[1];
          GoNode gn = Reader.FindShared(nodeid) as GoNode;
          gp = FindPort(gn, portname);
        }
      }
      return gp;
    }

    public override void UpdateReference(Object obj, String prop, Object referred) {
      IGoLink ilink = (IGoLink)obj;
      if (prop == "sourceport") {
        ilink.FromPort = ResolvePort(referred);
      } else if (prop == "targetport") {
        ilink.ToPort = ResolvePort(referred);
      } else if (prop == "source") {
        GoNode gn = referred as GoNode;
        ilink.FromPort = FindPort(gn, null);
      } else if (prop == "target") {
        GoNode gn = referred as GoNode;
        ilink.ToPort = FindPort(gn, null);
      } else {
        base.UpdateReference(obj, prop, referred);
      }
    }

    /// <summary>
    /// Dynamically determine the GoLink object that actually has the link Stroke.
    /// By default, returns the value of the <see cref="GoLabeledLink.RealLink"/>,
    /// if the link is a GoLabeledLink, returns the ilink if it is a GoLink,
    /// else it returns null.
    /// </summary>
    /// <param name="ilink">the IGoLink</param>
    /// <returns>
    /// a GoLink object
    /// </returns>
    public virtual GoLink RealLinkOfLink(IGoLink ilink) {
      // GoLink is tested first, so a link that is a GoLink is returned as is.
      GoLink rlink = ilink as GoLink;
      if (rlink != null)
        return rlink;
      GoLabeledLink llink = ilink as GoLabeledLink;
      if (llink != null)
        return llink.RealLink;
      return null;
    }

    /// <summary>
    /// Dynamically determine the text label of this link.
    /// By default, returns the value of the <see cref="GoLabeledLink.MidLabel"/> property.
    /// </summary>
    /// <param name="ilink">the IGoLink</param>
    /// <returns>
    /// a GoText object
    /// </returns>
    public virtual GoText LabelOfLink(IGoLink ilink) {
      GoLabeledLink llink = ilink as GoLabeledLink;
      if (llink != null)
        return llink.MidLabel as GoText;
      return null;
    }
  }
}
