// Stand-in for the maker's forms library (KMain), which can't be had: the message and question
// dialogs.
using System.Drawing;
using System.Windows.Forms;

namespace KMain
{
    public partial class ConfirmDialog : Form
    {
        public enum DIALOG_ICON { QUESTION, ERROR, INFORMATION };

        private DIALOG_ICON dialogIcon = DIALOG_ICON.INFORMATION;

        public ConfirmDialog()
        {
            InitializeComponent();
            Dialog_icon = DIALOG_ICON.INFORMATION;
        }

        public DIALOG_ICON Dialog_icon
        {
            get { return dialogIcon; }
            set
            {
                dialogIcon = value;
                if (value == DIALOG_ICON.QUESTION)
                    picIcon.Image = SystemIcons.Question.ToBitmap();
                else if (value == DIALOG_ICON.ERROR)
                    picIcon.Image = SystemIcons.Error.ToBitmap();
                else
                    picIcon.Image = SystemIcons.Information.ToBitmap();
            }
        }

        public void showCancelButton(bool show)
        {
            btnCancel.Visible = show;
        }

        public void setText(string title, string text)
        {
            Text = title;
            lblText.Text = text;
        }
    }

    public static class ErrorDialog
    {
        /// <param name="topMost">Keeps the dialog above every other window.</param>
        public static DialogResult ShowDialog(IWin32Window owner, string text, bool topMost)
        {
            using (ConfirmDialog dialog = new ConfirmDialog())
            {
                dialog.showCancelButton(false);
                dialog.Dialog_icon = ConfirmDialog.DIALOG_ICON.ERROR;
                dialog.setText("Error", text);
                dialog.TopMost = topMost;
                return dialog.ShowDialog(owner);
            }
        }
    }
}
