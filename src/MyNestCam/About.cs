/*
 * Fills the About dialog's label with FormMyNestCam.strAppName and strVersion, joined by a space.
 */
using System;
using System.Windows.Forms;


namespace MyNestCam
{
    public partial class About : Form
    {
        public About()
        {
            InitializeComponent();
            LblAbout.Text = FormMyNestCam.strAppName + " " + FormMyNestCam.strVersion;
        }
    }
}
