// Stand-in for the maker's forms library (KMain.KControls), which can't be had: a list of
// clickable rows.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace KMain.KControls
{
    /// <summary>
    /// A vertical list of Count rows, each with an index, an icon, a label and an info line.
    /// </summary>
    public class KPushLabelList : Panel
    {
        public delegate void selectedClickHandler(object sender, int index);
        public event selectedClickHandler selectedClick;

        public int Count { get; set; }
        public int HeightSpace { get; set; }
        public int ControlHeight { get; set; }

        private readonly List<Row> rows = new List<Row>();

        public KPushLabelList()
        {
            ControlHeight = 30;
        }

        /// <summary>
        /// Replaces the rows with Count empty ones and fits the list's height to them.
        /// </summary>
        public void createInputs()
        {
            SuspendLayout();
            foreach (Row row in rows)
                row.Dispose();
            rows.Clear();
            Controls.Clear();
            for (int i = 0; i < Count; i++)
            {
                Row row = new Row();
                row.Index = i;
                row.Location = new Point(0, i * (ControlHeight + HeightSpace));
                row.Size = new Size(Width, ControlHeight);
                row.Click += (sender, e) =>
                {
                    if (selectedClick != null)
                        selectedClick(this, ((Row)sender).Index);
                };
                rows.Add(row);
                Controls.Add(row);
            }
            Height = System.Math.Max(1, Count * (ControlHeight + HeightSpace));
            ResumeLayout();
        }

        public void setIndex(int i, string index) { rows[i].IndexText = index; rows[i].Invalidate(); }
        public void setIcon(int i, Image icon) { rows[i].Icon = icon; rows[i].Invalidate(); }
        public void setLabel(int i, string label) { rows[i].Label = label; rows[i].Invalidate(); }
        public void setLabelBold(int i, bool bold) { rows[i].Bold = bold; rows[i].Invalidate(); }
        public void setInfo(int i, string info) { rows[i].Info = info; rows[i].Invalidate(); }

        /// <summary>
        /// Null gives the row its normal border.
        /// </summary>
        public void setInputBorderColor(int i, Color? color) { rows[i].BorderColor = color; rows[i].Invalidate(); }

        public void selectInput(int index)
        {
            foreach (Row row in rows)
            {
                row.Selected = row.Index == index;
                row.Invalidate();
            }
        }

        private class Row : Control
        {
            public int Index;
            public string IndexText = "";
            public Image Icon;
            public string Label = "";
            public bool Bold;
            public string Info = "";
            public Color? BorderColor;
            public bool Selected;

            public Row()
            {
                SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
                Cursor = Cursors.Hand;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                Graphics g = e.Graphics;
                g.Clear(Selected ? Color.FromArgb(226, 236, 248) : Color.White);
                using (Pen border = new Pen(BorderColor ?? Color.LightGray, BorderColor.HasValue ? 2 : 1))
                    g.DrawRectangle(border, 1, 1, Width - 3, Height - 3);
                int x = 6;
                using (Font indexFont = new Font(Font.FontFamily, 10, FontStyle.Bold))
                    g.DrawString(IndexText, indexFont, Brushes.Gray, x, (Height - indexFont.Height) / 2);
                x += 24;
                if (Icon != null)
                {
                    g.DrawImage(Icon, x, (Height - Icon.Height) / 2);
                    x += Icon.Width + 4;
                }
                using (Font labelFont = new Font(Font, Bold ? FontStyle.Bold : FontStyle.Regular))
                    g.DrawString(Label, labelFont, Brushes.Black, x, 5);
                g.DrawString(Info, Font, Brushes.DimGray, x, Height / 2 + 2);
            }
        }
    }
}
