// Stand-in for the maker's forms library (KMain.KControls), which can't be had: a drawn button.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace KMain.KControls
{
    /// <summary>
    /// Draws its image and text inside a rounded border. While ButtonEnabled is off it is greyed
    /// and ignores clicks.
    /// </summary>
    public class KButton : Control
    {
        private string buttonText = "";
        private bool buttonEnabled = true;
        private bool mouseOver;

        public KButton()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            ActualColor = Color.Gray;
            ButtonBorderColor = Color.Gray;
            FontSize = 9;
            TextHorizontalAnlignment = StringAlignment.Center;
        }

        public string ButtonText
        {
            get { return buttonText; }
            set { buttonText = value ?? ""; Invalidate(); }
        }

        public bool ButtonEnabled
        {
            get { return buttonEnabled; }
            set { buttonEnabled = value; Invalidate(); }
        }

        /// <summary>
        /// The colour of the text.
        /// </summary>
        public Color ActualColor { get; set; }
        public int BorderRadius { get; set; }
        public Color ButtonBorderColor { get; set; }
        public Image Image { get; set; }
        public Image DisabledImage { get; set; }
        public Image OverImage { get; set; }
        public Image SelecetedImage { get; set; }
        public bool DrawImage { get; set; }
        public Point ImagePosition { get; set; }
        public int FontSize { get; set; }
        public bool Seleceted { get; set; }
        /// <summary>
        /// A click turns Seleceted on and off.
        /// </summary>
        public bool SelectOnClick { get; set; }
        public StringAlignment TextHorizontalAnlignment { get; set; }

        protected override void OnClick(EventArgs e)
        {
            if (!buttonEnabled)
                return;
            Focus();
            if (SelectOnClick)
                Seleceted = !Seleceted;
            Invalidate();
            base.OnClick(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            mouseOver = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            mouseOver = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle bounds = new Rectangle(0, 0, Width - 1, Height - 1);
            using (GraphicsPath path = roundedRectangle(bounds, Math.Min(BorderRadius, Math.Min(Width, Height) / 2)))
            {
                using (Brush back = new SolidBrush(BackColor))
                    g.FillPath(back, path);
                using (Pen border = new Pen(mouseOver && buttonEnabled ? ActualColor : ButtonBorderColor))
                    g.DrawPath(border, path);
            }

            Image image = Image;
            if (!buttonEnabled && DisabledImage != null)
                image = DisabledImage;
            else if (Seleceted && SelecetedImage != null)
                image = SelecetedImage;
            else if (mouseOver && OverImage != null)
                image = OverImage;
            if (DrawImage && image != null)
            {
                if (buttonEnabled)
                    g.DrawImage(image, ImagePosition);
                else
                    ControlPaint.DrawImageDisabled(g, image, ImagePosition.X, ImagePosition.Y, BackColor);
            }

            using (Font font = new Font(Font.FontFamily, FontSize))
            using (Brush text = new SolidBrush(buttonEnabled ? ActualColor : SystemColors.GrayText))
            using (StringFormat format = new StringFormat { Alignment = TextHorizontalAnlignment, LineAlignment = StringAlignment.Center })
                g.DrawString(buttonText, font, text, new RectangleF(2, 0, Width - 4, Height), format);
        }

        private static GraphicsPath roundedRectangle(Rectangle bounds, int radius)
        {
            GraphicsPath path = new GraphicsPath();
            if (radius <= 0)
            {
                path.AddRectangle(bounds);
                return path;
            }
            int diameter = radius * 2;
            path.AddArc(bounds.Left, bounds.Top, diameter, diameter, 180, 90);
            path.AddArc(bounds.Right - diameter, bounds.Top, diameter, diameter, 270, 90);
            path.AddArc(bounds.Right - diameter, bounds.Bottom - diameter, diameter, diameter, 0, 90);
            path.AddArc(bounds.Left, bounds.Bottom - diameter, diameter, diameter, 90, 90);
            path.CloseFigure();
            return path;
        }
    }
}
