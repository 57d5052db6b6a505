// Stand-in for the maker's forms library (KAppearance), which can't be had: the About dialog.
using System.Windows.Forms;
using KMain;

namespace KAppearance
{
    /// <summary>
    /// Shows the program's name, version and release date from KStyle.
    /// </summary>
    public partial class About : Form
    {
        public About()
        {
            InitializeComponent();
            lblName.Text = KStyle.K_PORGRAM_NAME;
            lblVersion.Text = "Version " + KStyle.K_PORGRAM_VERSION;
            lblDate.Text = "Release date " + KStyle.K_PORGRAM_RELEASE_DATE;
        }
    }
}
