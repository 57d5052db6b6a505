// Stand-in for the maker's forms library (KMain.KControls), which can't be had: the menu bar.
using System.Windows.Forms;

namespace KMain.KControls
{
    public class KMenuStrip : MenuStrip
    {
    }
}
