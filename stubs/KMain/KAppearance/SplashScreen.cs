// Stand-in for the maker's forms library (KAppearance), which can't be had: the start-up window.
using System;
using System.Windows.Forms;
using KMain;

namespace KAppearance
{
    /// <summary>
    /// Shows the program's name, version and release date from KStyle while the program starts.
    /// </summary>
    public partial class SplashScreen : Form
    {
        private const int SHOW_TIME_MS = 2000;
        private const int FADE_STEP_MS = 50;

        public bool CloseOnFinish { get; set; }
        public bool FadeOnOpen { get; set; }

        private int shownMs;

        public SplashScreen()
        {
            InitializeComponent();
            lblName.Text = KStyle.K_PORGRAM_NAME;
            lblVersion.Text = "Version " + KStyle.K_PORGRAM_VERSION;
            lblDate.Text = KStyle.K_PORGRAM_RELEASE_DATE;
        }

        /// <summary>
        /// Modal; returns when the window closes, by itself after a short while when CloseOnFinish
        /// is set.
        /// </summary>
        public DialogResult ShowKDialog()
        {
            Opacity = FadeOnOpen ? 0 : 1;
            timerShow.Interval = FADE_STEP_MS;
            timerShow.Start();
            return ShowDialog();
        }

        private void timerShow_Tick(object sender, EventArgs e)
        {
            shownMs += FADE_STEP_MS;
            if (Opacity < 1)
                Opacity = Math.Min(1.0, Opacity + 0.1);
            if (CloseOnFinish && shownMs >= SHOW_TIME_MS)
            {
                timerShow.Stop();
                Close();
            }
        }

        private void SplashScreen_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
