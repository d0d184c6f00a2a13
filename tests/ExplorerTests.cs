/*
 * Drives the explorer form against a throwaway folder tree. Each test builds documentation,
 * sample, project and tool files under the mapped root, points ProgramFiles at a fake browser,
 * then opens the form and clicks menu entries and icons in its view. Icons are the ActionNode
 * objects of the default layer, and their labels give their names. The tests check topic contents,
 * highlighting, wrapping, hover colors, launching programs and documents, error boxes and
 * scrolling.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Northwoods.Go;
using Xunit;
using GoDiagramEvaluation;

// form1.cs's default root C:\godiagram\ resolves, under MONO_IOMAP=all, to
// C:/godiagram/ below the working folder, so each test lays out that tree first and removes it after.
public class ExplorerTests : IDisposable {
  const string Root = "C:/godiagram/";
  /// <summary>
  /// Kept so that Dispose can restore the variable after the constructor repoints it.
  /// </summary>
  readonly string programFiles = Environment.GetEnvironmentVariable("ProgramFiles");
  readonly Form1 form;
  readonly GoView view;

  public ExplorerTests() {
    // A tree left behind by an earlier failed run is removed, so each test starts from the same
    // files.
    if (Directory.Exists(Root)) Directory.Delete(Root, true);
    foreach (string f in new[] { "docs/guide.pdf", "docs/notes.rtf", "Samples/Pipes.exe", "Samples/Clock.exe",
        "Samples/Evaluation.exe", "Samples/All.sln", "SamplesVB/AllVB.sln", "bin/Manager.exe" }) {
      Directory.CreateDirectory(Path.GetDirectoryName(Root + f));
      File.WriteAllText(Root + f, "");
    }
    // A browser for the web links' icon, where form1.cs looks when the registry names none.
    Directory.CreateDirectory(Root + "pf/Internet Explorer");
    File.WriteAllText(Root + "pf/Internet Explorer/iexplore.exe", "");
    Environment.SetEnvironmentVariable("ProgramFiles", Path.GetFullPath(Root + "pf"));
    form = Ui.Show(new Form1());
    view = Ui.Field<GoView>(form, "goView1");
  }

  public void Dispose() {
    form.Dispose();
    Environment.SetEnvironmentVariable("ProgramFiles", programFiles);
    Environment.SetEnvironmentVariable("XDG_OPEN_LOG", null);
    Directory.Delete(Root, true);
    // Deleting the root leaves its empty C: parent, which goes last; a non-recursive
    // Directory.Delete fails if anything else is still in it.
    Directory.Delete("C:");
  }

  /// <summary>
  /// Topic icons are the ActionNodes of the default layer, in document order.
  /// </summary>
  List<ActionNode> Icons() { return view.Document.Layers.Default.OfType<ActionNode>().ToList(); }
  List<string> Labels() { return Icons().Select(n => n.Label.Text).ToList(); }
  MenuItem Menu(string text) { return Ui.Field<GoListGroup>(form, "MenuGroup").OfType<MenuItem>().First(m => m.Label.Text == text); }

  [Fact]
  public void StartShowsMenuAndDocumentation() {
    Assert.EndsWith(" for evaluation in C:\\godiagram\\", form.Text);
    GoListGroup menu = Ui.Field<GoListGroup>(form, "MenuGroup");
    Assert.Equal(new[] { "Documentation", "Sample Projects", "Run Samples", "Support", "Buy" },
      menu.OfType<MenuItem>().Select(m => m.Label.Text));
    // Every menu button's first child has the same width.
    Assert.Single(menu.OfType<MenuItem>().Select(m => m[0].Width).Distinct());
    Assert.True(Menu("Documentation").Highlight);
    // Documentation is highlighted at start and lists the two files of docs/ first, then two web
    // links.
    Assert.Equal(new[] { "guide.pdf", "notes.rtf", "API Reference", "GoDiagram FAQ" }, Labels());
  }

  [Fact]
  public void TopicsListTheirFilesAndWrap() {
    Ui.Click(view, Menu("Run Samples").Label.Center);
    Assert.True(Menu("Run Samples").Highlight);
    Assert.False(Menu("Documentation").Highlight);
    // Of the three .exe files in Samples, only Clock and Pipes appear; their order is not fixed,
    // hence the sort.
    Assert.Equal(new[] { "Clock", "Pipes" }, Labels().OrderBy(s => s));
    Ui.Click(view, Menu("Sample Projects").Label.Center);
    // Sample Projects gathers the .sln files from both Samples and SamplesVB.
    Assert.Equal(new[] { "All.sln", "AllVB.sln" }, Labels());
    Ui.Click(view, Menu("Buy").Label.Center);
    // Manager comes from bin/Manager.exe and follows the two Buy links.
    Assert.Equal(new[] { "Buy Now", "Contact Sales", "Manager" }, Labels());
    Ui.Click(view, Menu("Support").Label.Center);
    Assert.Equal(4, Labels().Count);
    float menuRight = Ui.Field<GoListGroup>(form, "MenuGroup").Right;
    // Every icon sits to the right of the menu and within the view's visible width.
    Assert.All(Icons(), n => Assert.True(n.Left > menuRight && n.Right <= view.DocExtent.Right));
    // A 400-pixel form cannot hold the Support icons in one row, so reopening the topic must wrap
    // them onto more than one row.
    form.Width = 400;
    // Lets the form handle the resize before the topic is clicked again.
    Application_DoEvents();
    Ui.Click(view, Menu("Support").Label.Center);
    Assert.True(Icons().Select(n => n.Top).Distinct().Count() > 1);
  }

  static void Application_DoEvents() { System.Windows.Forms.Application.DoEvents(); }

  [Fact]
  public void HoverTurnsTextYellowThenWhite() {
    GoText label = Menu("Support").Label;
    Ui.Move(view, label.Center, false);
    Assert.Equal(Color.Yellow, label.TextColor);
    Ui.Move(view, new PointF(view.DocExtent.Right - 5, view.DocExtent.Bottom - 5), false);
    Assert.Equal(Color.White, label.TextColor);
  }

  // Mono runs a sample .exe itself; the sample here is a tiny program that leaves a mark.
  [Fact]
  public void ClickRunsTheSample() {
    string mark = Path.GetFullPath(Root + "started.txt");
    var cp = new Microsoft.CSharp.CSharpCodeProvider();
    var opts = new System.CodeDom.Compiler.CompilerParameters { GenerateExecutable = true, OutputAssembly = Root + "Samples/Hello.exe" };
    // The program writes the mark at its full path, so it works from whatever folder the sample
    // runs in.
    var res = cp.CompileAssemblyFromSource(opts, "class P { static void Main() { System.IO.File.WriteAllText(@\"" + mark + "\", \"x\"); } }");
    Assert.Empty(res.Errors);
    Ui.Click(view, Menu("Run Samples").Label.Center);
    // Hello.exe, compiled into Samples above, shows up as an icon named Hello.
    ActionNode hello = Icons().First(n => n.Label.Text == "Hello");
    Ui.Click(view, hello.Icon.Center);
    // The sample runs as its own process, so the test polls for up to ten seconds for its mark.
    for (int i = 0; i < 100 && !File.Exists(mark); i++) Thread.Sleep(100);
    Assert.True(File.Exists(mark));
  }

  // A document and a link go to the desktop's opener, the stand-in in stubs/ that logs them.
  [Fact]
  public void ClickHandsDocumentsAndLinksToTheOpener() {
    string log = Path.GetFullPath(Root + "opened.txt");
    Environment.SetEnvironmentVariable("XDG_OPEN_LOG", log);
    Ui.Click(view, Icons().First(n => n.Label.Text == "guide.pdf").Icon.Center);
    Ui.Click(view, Icons().First(n => n.Label.Text == "API Reference").Icon.Center);
    // A click must not leave the wait cursor on.
    Assert.False(view.UseWaitCursor);
    // Waits up to ten seconds for both opens to be logged; the lines are sorted because the two
    // may arrive in either order.
    for (int i = 0; i < 100 && (!File.Exists(log) || File.ReadAllLines(log).Length < 2); i++) Thread.Sleep(100);
    Assert.Equal(new[] { Path.GetFullPath(Root + "docs/guide.pdf"), "http://www.diagramvendor.example/documentation.html" },
      File.ReadAllLines(log).OrderBy(l => l));

    // with no opener on the PATH, the failure shows in a message box and the explorer goes on
    string path = Environment.GetEnvironmentVariable("PATH");
    Environment.SetEnvironmentVariable("PATH", "/nonexistent");
    int boxes = 0;
    // While the message box runs its modal loop, this UI timer keeps firing; it closes every open
    // form except the explorer and counts each one.
    var closer = new System.Windows.Forms.Timer { Interval = 200, Enabled = true };
    closer.Tick += delegate {
      foreach (var f in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f != form).ToList()) { boxes++; f.Close(); }
    };
    try {
      Ui.Click(view, Icons().First(n => n.Label.Text == "guide.pdf").Icon.Center);
    } finally {
      closer.Dispose();
      Environment.SetEnvironmentVariable("PATH", path);
    }
    // One failed open gives exactly one message box.
    Assert.Equal(1, boxes);
    Assert.False(view.UseWaitCursor);
  }

  [Fact]
  public void ManyIconsScrollAndTheMenuStays() {
    // Sixty extra samples make the icon grid taller than a 300-pixel form.
    for (int i = 0; i < 60; i++) File.WriteAllText(Root + "Samples/S" + i + ".exe", "");
    form.Height = 300;
    Ui.Click(view, Menu("Run Samples").Label.Center);
    Assert.True(view.Document.Bounds.Bottom > view.DocExtent.Bottom);
    // A wheel delta of -120 is one notch down.
    Ui.Call(view, "OnMouseWheel", new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.None, 0, 10, 10, -120));
    Assert.True(view.DocPosition.Y > 0);
    // The menu group moves to the view's scrolled position, so it stays on screen.
    Assert.Equal(view.DocPosition, Ui.Field<GoListGroup>(form, "MenuGroup").Position);
  }
}
