/*
 * Shows one org chart in a view. At start it is read from a GraphML resource embedded in the
 * assembly, and the File menu reads and writes GraphML files. Every load goes through
 * LoadDocument, which builds a fresh document and then swaps it into the view. Saving hands the
 * view's current document to the writer.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Northwoods.Go;

namespace OrgCharter
{
  /// <summary>
  /// The main window: a view on one org chart, read from and written to GraphML files.
  /// </summary>
  public class Form1 : Form {
    private GoView goView1;
    private MenuStrip menuStrip1;

    public Form1() {
      InitializeComponent();
      // The program starts with the org chart it carries as a resource.
      using (Stream s = typeof(Form1).Assembly.GetManifestResourceStream("OrgCharter.orgchart.graphml")) {
        LoadDocument(s);
      }
    }

    private void InitializeComponent() {
      this.goView1 = new GoView();
      this.menuStrip1 = new MenuStrip();
      ToolStripMenuItem file = new ToolStripMenuItem("&File");
      file.DropDownItems.Add("&Open...", null, new EventHandler(this.openMenuItem_Click));
      file.DropDownItems.Add("Save &As...", null, new EventHandler(this.saveAsMenuItem_Click));
      this.menuStrip1.Items.Add(file);
      this.goView1.Dock = DockStyle.Fill;
      this.goView1.BackColor = Color.White;
      this.Controls.Add(this.goView1);
      this.Controls.Add(this.menuStrip1);
      this.MainMenuStrip = this.menuStrip1;
      this.ClientSize = new Size(900, 600);
      this.Text = "Org Charter";
    }

    // People are text nodes joined by plain links; a department is a subgraph.
    private void LoadDocument(Stream stream) {
      GoGraphMLReader reader = new GoGraphMLReader();
      // Each load fills a new document, so charts are never merged. If Consume throws, the view
      // keeps its previous chart, and the Open handler shows the message.
      reader.Document = new GoDocument();
      reader.PrototypeNode = new GoTextNode();
      reader.PrototypeLink = new GoLink();
      reader.PrototypeSubGraph = new GoSubGraph();
      reader.Consume(stream);
      goView1.Document = reader.Document;
    }

    private void SaveDocument(Stream stream) {
      GoGraphMLWriter writer = new GoGraphMLWriter();
      // The writer wraps the document's top-level objects in one graph element.
      writer.Document = goView1.Document;
      writer.Generate(stream);
    }

    private void openMenuItem_Click(object sender, EventArgs e) {
      OpenFileDialog dlg = new OpenFileDialog();
      dlg.Filter = "GraphML files (*.graphml)|*.graphml|All files (*.*)|*.*";
      // Cancelling the dialog leaves the current chart untouched.
      if (dlg.ShowDialog(this) == DialogResult.OK) {
        try {
          using (Stream s = dlg.OpenFile()) {
            LoadDocument(s);
          }
        }
        catch (Exception ex) {
          MessageBox.Show(ex.Message);
        }
      }
    }

    private void saveAsMenuItem_Click(object sender, EventArgs e) {
      SaveFileDialog dlg = new SaveFileDialog();
      dlg.Filter = "GraphML files (*.graphml)|*.graphml|All files (*.*)|*.*";
      if (dlg.ShowDialog(this) == DialogResult.OK) {
        // OpenFile creates or overwrites the chosen file, and the using block closes it after
        // Generate.
        using (Stream s = dlg.OpenFile()) {
          SaveDocument(s);
        }
      }
    }
  }
}
