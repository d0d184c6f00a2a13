/*
 * Shows one flow diagram in a view and starts with the copy embedded in the program. Open and Save
 * As pass streams to LoadDocument and SaveDocument. Both register the same three transformers
 * through AddTransformers, so files that are written can be read back. Loading builds a new
 * document and swaps it into the view only after reading finishes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Xml;

namespace Processor {
    /// <summary>
    /// The main window: a view on one flow diagram, read from and written to XML files.
    /// </summary>
    public class Form1 : Form {
        private GoView goView1;
        private MenuStrip menuStrip1;

        public Form1() {
            InitializeComponent();
            // The program starts with the flow diagram it carries as a resource.
            using (Stream s = typeof(Form1).Assembly.GetManifestResourceStream("Processor.flow.xml")) {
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
            this.ClientSize = new Size(800, 600);
            this.Text = "Processor";
        }

        // Comments, remote connectors and flows are the three kinds of element in a file.
        private static void AddTransformers(GoXmlReaderWriterBase rw) {
            // The reader and the writer share this list, so an element kind added here is handled
            // in both directions.
            rw.AddTransformer(new TransformComment());
            rw.AddTransformer(new TransformRemoteConnectorNode());
            rw.AddTransformer(new TransformFlowLink());
        }

        private void LoadDocument(Stream stream) {
            GoDocument doc = new GoDocument();
            GoXmlReader reader = new GoXmlReader();
            AddTransformers(reader);
            // The elements that are read go into a new, empty document rather than the one on
            // screen.
            reader.RootObject = doc;
            reader.Consume(stream);
            // Reached only if Consume returns normally, so a failed read leaves the current
            // diagram in place.
            goView1.Document = doc;
        }

        private void SaveDocument(Stream stream) {
            GoXmlWriter writer = new GoXmlWriter();
            AddTransformers(writer);
            writer.RootObject = goView1.Document;
            writer.Generate(stream);
        }

        private void openMenuItem_Click(object sender, EventArgs e) {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Flow diagrams (*.xml)|*.xml|All files (*.*)|*.*";
            // A cancelled dialog does nothing.
            if (dlg.ShowDialog(this) == DialogResult.OK) {
                try {
                    using (Stream s = dlg.OpenFile()) {
                        LoadDocument(s);
                    }
                }
                catch (Exception ex) {
                    // Read errors are reported here, and the view keeps its old document.
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void saveAsMenuItem_Click(object sender, EventArgs e) {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Flow diagrams (*.xml)|*.xml|All files (*.*)|*.*";
            if (dlg.ShowDialog(this) == DialogResult.OK) {
                // No exception is caught here, unlike in Open, so a write failure propagates out
                // of the handler.
                using (Stream s = dlg.OpenFile()) {
                    SaveDocument(s);
                }
            }
        }
    }
}
