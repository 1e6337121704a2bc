/*
 * Settings dialog whose properties read and write its text boxes and check boxes directly, so the
 * caller sets them before ShowDialog and reads them back after OK. The Ok and Cancel buttons close
 * it through their DialogResult values, and Enter and Esc trigger them.
 */
using System;
using System.Windows.Forms;


namespace MyNestCam
{
    public partial class Settings : Form
    {
        public Settings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the box's current text, so whatever the user typed is what the caller reads.
        /// </summary>
        public String TextURL
        {
            set { TxtURL.Text = value; }
            get { return TxtURL.Text; }
        }

        public String TextPassword
        {
            set { TxtPassword.Text = value; }
            get { return TxtPassword.Text; }
        }

        public Boolean bRestoreSizePos
        {
            set { ChkRestoreSizePos.Checked = value; }
            get { return ChkRestoreSizePos.Checked; }
        }
        public Boolean bTopMost
        {
            set { ChkTopMost.Checked = value; }
            get { return ChkTopMost.Checked; }
        }
        public Boolean bHideFromTaskbar
        {
            set { ChkHideFromTaskbar.Checked = value; }
            get { return ChkHideFromTaskbar.Checked; }
        }
        public Boolean bReLogin
        {
            set { ChkReLogin.Checked = value; }
            get { return ChkReLogin.Checked; }
        }

        /// <summary>
        /// Holds the override state the caller passes in, and the caller compares the result with
        /// its own value to decide whether to run powercfg.
        /// </summary>
        public Boolean bAllowScreenSavers
        {
            set { ChkAllowScreenSavers.Checked = value; }
            get { return ChkAllowScreenSavers.Checked; }
        }

        public Boolean bLogging
        {
            set { ChkLogging.Checked = value; }
            get { return ChkLogging.Checked; }
        }

    }
}
