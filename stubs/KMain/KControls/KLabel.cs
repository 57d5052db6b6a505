// Stand-in for the maker's forms library (KMain.KControls), which can't be had: a text label.
using System.Drawing;
using System.Windows.Forms;

namespace KMain.KControls
{
    public class KLabel : Label
    {
        private bool vertical;

        public string LabelText
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>
        /// Draws the text turned a quarter to the left.
        /// </summary>
        public bool Vertical
        {
            get { return vertical; }
            set { vertical = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!vertical)
            {
                base.OnPaint(e);
                return;
            }
            e.Graphics.TranslateTransform(0, Height);
            e.Graphics.RotateTransform(-90);
            using (Brush brush = new SolidBrush(ForeColor))
                e.Graphics.DrawString(Text, Font, brush, 0, 0);
        }
    }
}
