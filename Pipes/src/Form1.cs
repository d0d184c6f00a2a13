/*
 * Builds a window with a toolbar of pipe-piece buttons above a diagram view that snaps to a
 * 25-unit grid and uses StickyDraggingTool. Each piece button passes its index to AddPiece, which
 * takes the icon from builders and the port layout from ends at that same index. RotateSelection
 * turns every selected StickyNode inside one transaction. The static DragAll flag is the only
 * state shared with the dragging tool, and every button hands keyboard focus back to the view
 * after its action.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;

namespace Pipes
{
    public class Form1 : Form
    {
        /// <summary>
        /// Set by the "Drag all" box; StickyDraggingTool reads it once per drag.
        /// </summary>
        public static bool DragAll = false;

        /// <summary>
        /// pieceNames, builders and ends are parallel arrays: index i labels a button, builds its
        /// icon and lists its ports, so all three must keep the same order and length.
        /// </summary>
        private static readonly string[] pieceNames = { "T up", "T down", "T left", "T right", "Cross", "Horizontal", "Vertical", "Top left", "Top right", "Bottom left", "Bottom right" };
        private static readonly Func<GoDrawing>[] builders = { PipeBuilder.BuildTUp, PipeBuilder.BuildTDown, PipeBuilder.BuildTLeft, PipeBuilder.BuildTRight, PipeBuilder.BuildCross, PipeBuilder.BuildHorizontal, PipeBuilder.BuildVertical, PipeBuilder.BuildTLCorner, PipeBuilder.BuildTRCorner, PipeBuilder.BuildBLCorner, PipeBuilder.BuildBRCorner };

        /// <summary>
        /// The open ends of each piece: x and y from the icon's top-left corner, then the spot
        /// facing out of that end.
        /// </summary>
        private static readonly float[][] ends = {
            new float[] { 37.5f, 0, GoObject.MiddleTop, 0, 37.5f, GoObject.MiddleLeft, 75, 37.5f, GoObject.MiddleRight },
            new float[] { 0, 12.5f, GoObject.MiddleLeft, 75, 12.5f, GoObject.MiddleRight, 37.5f, 50, GoObject.MiddleBottom },
            new float[] { 0, 37.5f, GoObject.MiddleLeft, 37.5f, 0, GoObject.MiddleTop, 37.5f, 75, GoObject.MiddleBottom },
            new float[] { 12.5f, 0, GoObject.MiddleTop, 12.5f, 75, GoObject.MiddleBottom, 50, 37.5f, GoObject.MiddleRight },
            new float[] { 37.5f, 0, GoObject.MiddleTop, 75, 37.5f, GoObject.MiddleRight, 37.5f, 75, GoObject.MiddleBottom, 0, 37.5f, GoObject.MiddleLeft },
            new float[] { 0, 12.5f, GoObject.MiddleLeft, 100, 12.5f, GoObject.MiddleRight },
            new float[] { 12.5f, 0, GoObject.MiddleTop, 12.5f, 100, GoObject.MiddleBottom },
            new float[] { 50, 12.5f, GoObject.MiddleRight, 12.5f, 50, GoObject.MiddleBottom },
            new float[] { 0, 12.5f, GoObject.MiddleLeft, 37.5f, 50, GoObject.MiddleBottom },
            new float[] { 12.5f, 0, GoObject.MiddleTop, 50, 37.5f, GoObject.MiddleRight },
            new float[] { 37.5f, 0, GoObject.MiddleTop, 0, 37.5f, GoObject.MiddleLeft },
        };

        private GoView goView1;
        private FlowLayoutPanel toolPanel;
        private CheckBox dragAllBox;
        /// <summary>
        /// Counts every piece ever added and is never decremented, so it sets where the next piece
        /// goes rather than how many pieces are on screen.
        /// </summary>
        private int added = 0;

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

        /// <summary>
        /// Adds the piece PipeBuilder makes at the given index, with a StickyPort at each open
        /// end, in rows of six with its icon's corner on the grid, and selects it.
        /// </summary>
        public StickyNode AddPiece(int kind)
        {
            StickyNode n = new StickyNode();
            n.Icon = builders[kind]();
            n.Resizable = n.Icon.Resizable;
            // Every three floats make one port, with id i / 3. The Cross's 12 floats give ports 0
            // to 3, and the spot is stored as a float and cast back to int.
            float[] e = ends[kind];
            for (int i = 0; i < e.Length; i += 3)
                n.AddPort(i / 3, new SizeF(e[i], e[i + 1]), (int)e[i + 2]);
            // Six columns and six rows, 125 units apart and starting at 25. For added = 7 the
            // column is 7 % 6 = 1 and the row is 7 / 6 % 6 = 1, giving 150 plus half the icon's
            // width or height. At added = 36 the placement wraps back to the first cell.
            n.Location = new PointF(25 + 125 * (added % 6) + n.Icon.Width / 2, 25 + 125 * (added / 6 % 6) + n.Icon.Height / 2);
            added++;
            goView1.Document.Add(n);
            goView1.Selection.Select(n);
            return n;
        }

        /// <summary>
        /// Turns the selected pieces; joins that no longer line up are broken and the handles
        /// follow the new ends.
        /// </summary>
        public void RotateSelection(bool clockwise)
        {
            // Groups every turned node into one undoable step named "Rotate".
            goView1.Document.StartTransaction();
            foreach (GoObject o in goView1.Selection)
            {
                StickyNode n = o as StickyNode;
                if (n != null)
                {
                    // Connections are checked only after the turn, so they are tested against the
                    // new ends, and the handles are rebuilt last to fit the turned icon.
                    n.Rotate(clockwise);
                    n.CheckConnections();
                    n.Icon.AddSelectionHandles(goView1.Selection, n);
                }
            }
            goView1.Document.FinishTransaction("Rotate");
        }

        private Button AddButton(string text, EventHandler click)
        {
            Button b = new Button();
            b.Text = text;
            b.AutoSize = true;
            // This handler is added first, so the button's action runs before focus moves back to
            // the view.
            b.Click += click;
            // The view keeps the keys, so Ctrl+C, Ctrl+V and Ctrl+Z work after a button.
            b.Click += delegate { goView1.Focus(); };
            this.toolPanel.Controls.Add(b);
            return b;
        }

        /// <summary>
        /// Copying i into kind gives each button delegate its own index. Without it, all of them
        /// would share the loop variable. The 25-unit cell size matches the 25 offset and 125
        /// spacing in AddPiece.
        /// </summary>
        private void InitializeComponent()
        {
            this.goView1 = new GoView();
            this.toolPanel = new FlowLayoutPanel();
            this.dragAllBox = new CheckBox();
            this.SuspendLayout();
            // 
            // goView1
            // 
            this.goView1.BackColor = Color.White;
            this.goView1.Dock = DockStyle.Fill;
            this.goView1.Name = "goView1";
            this.goView1.Grid = new MyGrid();
            this.goView1.Grid.CellSize = new SizeF(25, 25);
            this.goView1.DraggingTool = new StickyDraggingTool(this.goView1);
            // 
            // toolPanel
            // 
            this.toolPanel.Dock = DockStyle.Top;
            this.toolPanel.AutoSize = true;
            for (int i = 0; i < pieceNames.Length; i++)
            {
                int kind = i;
                AddButton(pieceNames[i], delegate { AddPiece(kind); });
            }
            AddButton("Turn left", delegate { RotateSelection(false); });
            AddButton("Turn right", delegate { RotateSelection(true); });
            this.dragAllBox.Text = "Drag all";
            this.dragAllBox.AutoSize = true;
            this.dragAllBox.CheckedChanged += delegate { DragAll = this.dragAllBox.Checked; };
            this.toolPanel.Controls.Add(this.dragAllBox);
            // 
            // Form1
            // 
            this.ClientSize = new Size(900, 700);
            this.Controls.Add(this.goView1);
            this.Controls.Add(this.toolPanel);
            this.Name = "Form1";
            this.Text = "Pipes";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
