// Stand-in for the maker's forms library (KMain), which can't be had: the base form and the style.
using System.Windows.Forms;

namespace KMain
{
    public class KForm : Form
    {
        private bool resizable = true;
        private bool showMaximize = true;

        /// <summary>
        /// False gives a fixed-size border.
        /// </summary>
        public bool Resizable
        {
            get { return resizable; }
            set
            {
                resizable = value;
                FormBorderStyle = value ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle;
            }
        }

        public bool ShowMaximize
        {
            get { return showMaximize; }
            set
            {
                showMaximize = value;
                MaximizeBox = value;
            }
        }
    }

    /// <summary>
    /// The program's name, version and release date that the splash screen and About show.
    /// </summary>
    public static class KStyle
    {
        public enum K_STYLES { STYLE3 };
        public enum K_CATEGORY { UC };

        public static string K_PORGRAM_NAME = "";
        public static string K_PORGRAM_VERSION = "";
        public static string K_PORGRAM_RELEASE_DATE = "";

        /// <summary>
        /// The stand-in draws one look only, so the chosen style is not kept.
        /// </summary>
        public static void SetStyle(K_STYLES newStyle, K_CATEGORY newCategory)
        {
        }
    }
}
