/*
 * These tests open, save and reload org charts through Form1, checking that people, a department
 * subgraph, a comment and reporting links survive GraphML. Each test gets its own form, disposed
 * afterwards, and Doc reads the view's document on every access rather than caching it. People and
 * Links gather items at the top level and inside the single department subgraph. Describe flattens
 * everything a file should keep into strings, so a reload can be compared whole.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Northwoods.Go;
using Xunit;
using OrgCharter;

// Form1 opens its shipped GraphML chart at start; files go through its own
// LoadDocument and SaveDocument, which the Open and Save As commands call.
public class OrgCharterTests : IDisposable {
  readonly Form1 form = Ui.Show(new Form1());
  GoDocument Doc { get { return Ui.Field<GoView>(form, "goView1").Document; } }
  GoSubGraph Dept { get { return Doc.OfType<GoSubGraph>().Single(); } }
  List<GoTextNode> People() { return Doc.OfType<GoTextNode>().Concat(Dept.OfType<GoTextNode>()).ToList(); }
  List<GoLink> Links() { return Doc.OfType<GoLink>().Concat(Dept.OfType<GoLink>()).ToList(); }
  GoTextNode Person(string first) { return People().Single(n => n.Text.StartsWith(first)); }
  /// <summary>
  /// Names a port's node by the first word of its text and uses "-" for a missing port, so a
  /// dangling link can still be described.
  /// </summary>
  static string Name(IGoPort p) { return p == null ? "-" : ((GoNode)p.Node).Text.Split(' ')[0]; }

  public void Dispose() { form.Dispose(); }

  /// <summary>
  /// One string per comment, department, person and link; equal lists mean text, location,
  /// background shape and colour, boldness, department membership, arrows, pen colour and link end
  /// points all came back.
  /// </summary>
  List<string> Describe() {
    GoComment c = Doc.OfType<GoComment>().Single();
    var d = new List<string> { c.Text + " " + c.Location, Dept.Text + " " + Dept.Bounds };
    d.AddRange(People().Select(n => n.Text + " " + n.Location + " " + n.Background.GetType().Name + " "
      + ((GoShape)n.Background).BrushColor + " " + n.Label.Bold + " " + (n.Parent == Dept)));
    d.AddRange(Links().Select(l => Name(l.FromPort) + ">" + Name(l.ToPort) + " " + l.ToArrow + " " + l.PenColor
      + " " + l.GetPoint(0) + " " + l.GetPoint(l.PointsCount - 1)));
    return d;
  }

  [Fact]
  public void StartOpensTheShippedChart() {
    Assert.Equal(8, People().Count);
    GoTextNode ceo = Person("Ada Park");
    Assert.Equal("Ada Park\nChief Executive", ceo.Text);
    Assert.Equal(new PointF(380, 80), ceo.Location);
    Assert.IsType<GoRoundedRectangle>(ceo.Background);
    Assert.Equal(ColorTranslator.FromHtml("#FFD580"), ((GoShape)ceo.Background).BrushColor);
    // Links lists top-level links before department ones, so Finn's two links inside Engineering
    // come last.
    Assert.Equal(new[] { "Ada>Ben", "Ada>Cleo", "Ben>Dan", "Cleo>Eva", "Ada>Finn", "Finn>Gus", "Finn>Hana" },
      Links().Select(l => Name(l.FromPort) + ">" + Name(l.ToPort)));
    Assert.True(Links().All(l => l.ToArrow));
    GoComment c = Doc.OfType<GoComment>().Single();
    Assert.Equal("Acme Trading: who reports to whom", c.Text);
    Assert.Equal(new PointF(20, 20), c.Location);
    Assert.Equal("Engineering", Dept.Text);
    Assert.Equal(3, Dept.OfType<GoTextNode>().Count());
  }

  [Fact]
  public void SaveWritesOneGraphNodesBeforeEdges() {
    XmlDocument x = new XmlDocument();
    x.LoadXml(Ui.Save(form));
    Assert.Equal("graphml", x.DocumentElement.Name);
    XmlElement g = (XmlElement)x.DocumentElement.SelectSingleNode("graph");
    Assert.Single(x.DocumentElement.ChildNodes);
    Assert.Equal("Acme Trading: who reports to whom", g["desc"].InnerText);
    List<string> kinds = g.ChildNodes.OfType<XmlElement>().Select(e => e.Name).Where(n => n == "node" || n == "edge").ToList();
    // The six nodes are the five top-level people plus the department, and the five edges are the
    // top-level links; the department's two edges sit in its nested graph.
    Assert.Equal(Enumerable.Repeat("node", 6).Concat(Enumerable.Repeat("edge", 5)), kinds);
    Assert.Equal(2, g.SelectNodes(".//node/graph/edge").Count);
  }

  // The shipped chart with one more person whose link leaves from a named <port> of hers.
  [Fact]
  public void SavedChartOpensTheSame() {
    // Reads the chart shipped as a manifest resource and adds Ivy after its desc element, with an
    // edge from her port named down to the node with id ceo.
    string ship = new StreamReader(typeof(Form1).Assembly.GetManifestResourceStream("OrgCharter.orgchart.graphml")).ReadToEnd();
    Ui.Load(form, ship.Replace("</desc>", "</desc><node id='ivy'><data key='text'>Ivy Moss\nAssistant</data>"
      + "<data key='location'>160 80</data><port name='down' /></node><edge source='ivy' sourceport='down' target='ceo' />"));
    // These edits to location, text and boldness can only come back if they were written, since
    // the shipped file lacks them.
    Person("Dan").Location = new PointF(60, 420);
    Person("Eva").Text = "Eva Holm\nShipping";
    Person("Gus").Label.Bold = true;
    List<string> before = Describe();
    Ui.Load(form, Ui.Save(form));
    Assert.Equal(before, Describe());
    Assert.Equal(new PointF(160, 80), Person("Ivy").Location);
    // The link from Ivy's named port starts at the x of her right edge, to three decimal places.
    Assert.Equal(Person("Ivy").Bounds.Right, Links().Single(l => Name(l.FromPort) == "Ivy").GetPoint(0).X, 3);
  }

  /// <summary>
  /// Edges appear before the nodes they name, one edge leaves through a named port, and s holds a
  /// nested graph whose edge reaches out to b.
  /// </summary>
  const string Later = "<graphml><graph edgedefault='undirected'>"
    + "<edge source='a' target='b' /><edge source='a' sourceport='out' target='b' directed='true' />"
    + "<node id='a'><port name='out' /></node><node id='b' />"
    + "<node id='s'><graph><node id='c' /><edge source='c' target='b' /></graph></node></graph></graphml>";

  [Fact]
  public void EdgesFindNodesAndNamedPortsDefinedLater() {
    Ui.Load(form, Later);
    GoTextNode a = Doc.OfType<GoTextNode>().Single(n => n.Text == "a");
    List<GoLink> links = Links();
    // The plain edge uses a's first port, and the sourceport edge uses the different child named
    // out.
    Assert.Same(a.Ports.First(), links[0].FromPort);
    Assert.Same(a.FindChild("out"), links[1].FromPort);
    Assert.NotSame(a.Ports.First(), links[1].FromPort);
    Assert.True(links.All(l => Name(l.ToPort) == "b"));
  }

  [Fact]
  public void EdgeDefaultAndDirectedSetArrows() {
    Ui.Load(form, Later);
    // With edgedefault undirected, only the edge marked directed='true' gets an arrow; the nested
    // edge has none.
    Assert.Equal(new[] { false, true, false }, Links().Select(l => l.ToArrow));
  }

  [Fact]
  public void NestedGraphWithoutPrototypeSubGraphIsNotSupported() {
    // The reader has a document and node and link prototypes but no subgraph prototype, so Consume
    // cannot build the nested graph under s.
    GoGraphMLReader r = new GoGraphMLReader();
    r.Document = new GoDocument();
    r.PrototypeNode = new GoTextNode();
    r.PrototypeLink = new GoLink();
    Assert.Throws<NotSupportedException>(() => r.Consume(new MemoryStream(Encoding.UTF8.GetBytes(Later))));
  }
}
