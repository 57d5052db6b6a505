// Stand-in for the maker's forms library (KMain.KControls), which can't be had: the text boxes.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace KMain.KControls
{
    public class KEdit : TextBox
    {
        public delegate void LeaveFocusHandler(object sender, EventArgs e);
        /// <summary>
        /// Raised when the box loses the focus.
        /// </summary>
        public event LeaveFocusHandler LeaveFocus;

        public virtual string EditText
        {
            get { return Text; }
            set { Text = value; }
        }

        public bool ControlEnable
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        /// <summary>
        /// Where the text starts inside the box.
        /// </summary>
        public Point EditTextLocation { get; set; }

        /// <summary>
        /// Colours the box while its text differs from OldString.
        /// </summary>
        public bool MarkOnEdit { get; set; }

        public bool MultiLine
        {
            get { return Multiline; }
            set { Multiline = value; }
        }

        /// <summary>
        /// Only digits can be typed.
        /// </summary>
        public bool NumericOnly { get; set; }

        public string OldString { get; set; }

        public HorizontalAlignment TextAligemet
        {
            get { return TextAlign; }
            set { TextAlign = value; }
        }

        public bool TextWasChanged { get; set; }

        protected override void OnTextChanged(EventArgs e)
        {
            TextWasChanged = Text != (OldString ?? "");
            if (MarkOnEdit)
                BackColor = TextWasChanged ? Color.LightYellow : SystemColors.Window;
            base.OnTextChanged(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (NumericOnly && !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
                e.Handled = true;
            base.OnKeyPress(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            if (LeaveFocus != null)
                LeaveFocus(this, e);
        }
    }

    /// <summary>
    /// An address box: it takes text such as "192.168.1.39" and shows every part with three
    /// digits, "192.168.001.039".
    /// </summary>
    public class KEditIp : KEdit
    {
        public override string EditText
        {
            get { return Text; }
            set
            {
                string[] parts = (value ?? "").Split('.');
                int number;
                bool isAddress = parts.Length == 4 && Array.TrueForAll(parts, p => int.TryParse(p, out number));
                Text = isAddress ? string.Join(".", Array.ConvertAll(parts, p => int.Parse(p).ToString("D3"))) : value;
            }
        }
    }

    /// <summary>
    /// A MAC box; its text is typed as six pairs separated by '-'.
    /// </summary>
    public class KMacEdit : KEdit
    {
    }
}
