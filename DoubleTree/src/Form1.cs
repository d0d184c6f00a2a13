using System;
using System.Windows.Forms;
using System.IO;

using Northwoods.Go;
using Northwoods.Go.Layout;
using Northwoods.Go.Xml;

namespace DoubleTree
{
    public class Form1 : Form
    {
        // Required designer variable.
        private System.ComponentModel.IContainer components = null;

        public Form1()
        {
            InitializeComponent();
        }

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            this.goView1.UseWaitCursor = true;

            // Read the data from the embedded resource.
            GoDocument doc = this.goView1.Document;
            // The resource name is the default namespace followed by the file name.
            using (Stream stream = typeof(Form1).Assembly.GetManifestResourceStream("DoubleTree.data.xml")) {
                // The node template.
                GoBasicNode prototype = new GoBasicNode();
                prototype.Shape = new GoRoundedRectangle();
                prototype.LabelSpot = GoObject.Middle;
                prototype.Text = "";
                prototype.Label.Multiline = true;
                prototype.Port.EndSegmentLength = 18f;
                
                // Add bindings.
                GoXmlBindingTransformer binding = new GoXmlBindingTransformer("node", prototype);
                binding.AddBinding("text", "Text");
                // The layout passes read bits 1 and 2 of this value.
                binding.AddBinding("dir", "UserFlags");
                binding.AddBinding("color", "Shape.BrushColor");
                // Nested node elements become child nodes, joined to their parent by a copy of the
                // link template.
                binding.TreeStructured = true;

                // The link template.
                GoLink link = new GoLink();
                link.ToArrow = true;
                binding.TreeLinkPrototype = link;

                // Set up a reader with the transformer.
                GoXmlReader reader = new GoXmlReader();
                reader.AddTransformer(binding);
                reader.RootObject = doc;

                // read it all in
                reader.Consume(stream);
            }

            // Now perform the layout.
            {
                // Lay out the left side to the left growing to the left. We delete all nodes in the right side
                // before performing each layout pass.
                GoLayoutTree layoutTree = new GoLayoutTree();
                // Each pass builds a fresh network from the whole document, so nodes removed in
                // the first pass are back in the second.
                GoLayoutTreeNetwork network = new GoLayoutTreeNetwork(doc);
                foreach (GoObject obj in doc) {
                    IGoNode rootNode = obj as IGoNode;
                    // Bit 1 of the "dir" flags marks a subtree to leave out of this leftward pass;
                    // the node and all its descendants are removed from this network only.
                    if (rootNode != null && (rootNode.UserFlags & 1) == 1) // All nodes of the right side.
                        DeleteNetworkChildren(rootNode, network); // Delete any child nodes in the right side.
                }
                layoutTree.Document = doc;
                layoutTree.Network = network;
                layoutTree.Angle = 180f; // Layout children growing to the left side.
                layoutTree.SetsPortSpot = false; // Don't change the port spots the links use to make this happen.
                layoutTree.PerformLayout();
            }
            {
                // Lay out the right side to the right growing to the right. We delete all nodes in the left side
                // before performing each layout pass.
                GoLayoutTree layoutTree = new GoLayoutTree();
                GoLayoutTreeNetwork network = new GoLayoutTreeNetwork(doc);
                foreach (GoObject obj in doc) {
                    IGoNode rootNode = obj as IGoNode;
                    // Bit 2 marks the subtrees that the leftward pass already placed, so they are
                    // left out here.
                    if (rootNode != null && (rootNode.UserFlags & 2) == 2) // All nodes of the left side.
                        DeleteNetworkChildren(rootNode, network); // Delete any child nodes in the left side.
                }
                layoutTree.Document = doc;
                layoutTree.Network = network;
                layoutTree.Angle = 0f; // Layout children growing to the right side.
                layoutTree.SetsPortSpot = false; // Don't change the port spots the links use to make this happen.
                // Without fixed roots this pass could move the roots again and pull the left half
                // out of place.
                layoutTree.Arrangement = GoLayoutTreeArrangement.FixedRoots; // Keep the roots where the first pass put them.
                layoutTree.PerformLayout();
            }
            // Sizes are truncated before the 10-pixel margin is added, e.g. 600.7 x 850.2 gives a
            // 610 x 860 client area.
            ClientSize = new System.Drawing.Size(((int)goView1.DocumentSize.Width) + 10, ((int)goView1.DocumentSize.Height) + 10);
            goView1.DocPosition = goView1.DocumentTopLeft; // scroll to the top-left corner

            this.goView1.UseWaitCursor = false;
        }

        // Delete a node and all its descendant nodes from the layout network.
        private void DeleteNetworkChildren(IGoNode parent, GoLayoutTreeNetwork net)
        {
            if (parent == null)
                return;
            // Children are removed before their parent, so each subtree is removed bottom-up.
            foreach (IGoNode child in parent.Destinations)
                DeleteNetworkChildren(child, net); // depth first recursion
            // Only the layout network loses the node; it stays in the document and on screen.
            net.DeleteNode(parent.GoObject); // delete the node from the layout network
        }

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.goView1 = new Northwoods.Go.GoView();
            this.SuspendLayout();
            // 
            // goView1
            // 
            this.goView1.ArrowMoveLarge = 10F;
            this.goView1.ArrowMoveSmall = 1F;
            this.goView1.BackColor = System.Drawing.Color.White;
            this.goView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.goView1.Location = new System.Drawing.Point(0, 0);
            this.goView1.Name = "goView1";
            this.goView1.Size = new System.Drawing.Size(611, 856);
            this.goView1.TabIndex = 0;
            this.goView1.Text = "goView1";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(611, 856);
            this.Controls.Add(this.goView1);
            this.Name = "Form1";
            this.Text = "Double Tree - Northwoods Software GoDiagram";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);

        }

        private Northwoods.Go.GoView goView1;
    }
}
