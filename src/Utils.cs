/*
 * Converts between strings and byte arrays one char per byte, and shows a message box through
 * ConfirmDialog with showCancelButton(false), using the information icon unless another is given.
 */
using KMain;
using System.Windows.Forms;

namespace LanConfiguratorControlApplication
{
    public static class Utils
    {
        /// <summary>
        /// One char per byte, so a reply prefix compares as text.
        /// </summary>
        public static string ByteArrayToString(byte[] bytes)
        {
            char[] chars = new char[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
                chars[i] = (char)bytes[i];
            return new string(chars);
        }

        /// <summary>
        /// One byte per char, so "wda " goes out as those four bytes.
        /// </summary>
        public static byte[] StringToByteArray(string str)
        {
            byte[] bytes = new byte[str.Length];
            for (int i = 0; i < str.Length; i++)
                bytes[i] = (byte)str[i];
            return bytes;
        }

        public static DialogResult ShowMessageBox(IWin32Window owner, string title, string text)
        {
            return ShowMessageBox(owner, title, text, ConfirmDialog.DIALOG_ICON.INFORMATION);
        }

        public static DialogResult ShowMessageBox(IWin32Window owner, string title, string text, ConfirmDialog.DIALOG_ICON icon)
        {
            // The using block disposes the dialog after ShowDialog returns, because a form shown
            // modally is only hidden when it closes, not disposed.
            using (ConfirmDialog dialog = new ConfirmDialog())
            {
                dialog.showCancelButton(false);
                dialog.Dialog_icon = icon;
                dialog.setText(title, text);
                return dialog.ShowDialog(owner);
            }
        }
    }
}
