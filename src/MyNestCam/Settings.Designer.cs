namespace MyNestCam
{
    partial class Settings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.TxtURL = new System.Windows.Forms.TextBox();
            this.TxtPassword = new System.Windows.Forms.TextBox();
            this.ChkRestoreSizePos = new System.Windows.Forms.CheckBox();
            this.ChkTopMost = new System.Windows.Forms.CheckBox();
            this.ChkReLogin = new System.Windows.Forms.CheckBox();
            this.ChkAllowScreenSavers = new System.Windows.Forms.CheckBox();
            this.ChkLogging = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.ChkHideFromTaskbar = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "URL:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(13, 50);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(83, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Login Password:";
            // 
            // TxtURL
            // 
            this.TxtURL.Location = new System.Drawing.Point(16, 25);
            this.TxtURL.Name = "TxtURL";
            this.TxtURL.Size = new System.Drawing.Size(415, 20);
            this.TxtURL.TabIndex = 2;
            // 
            // TxtPassword
            // 
            this.TxtPassword.Location = new System.Drawing.Point(16, 66);
            this.TxtPassword.Name = "TxtPassword";
            this.TxtPassword.Size = new System.Drawing.Size(415, 20);
            this.TxtPassword.TabIndex = 3;
            // 
            // ChkRestoreSizePos
            // 
            this.ChkRestoreSizePos.AutoSize = true;
            this.ChkRestoreSizePos.Location = new System.Drawing.Point(16, 123);
            this.ChkRestoreSizePos.Name = "ChkRestoreSizePos";
            this.ChkRestoreSizePos.Size = new System.Drawing.Size(331, 17);
            this.ChkRestoreSizePos.TabIndex = 6;
            this.ChkRestoreSizePos.Text = "Restore the last window size and position on next app load";
            this.ChkRestoreSizePos.UseVisualStyleBackColor = true;
            // 
            // ChkTopMost
            // 
            this.ChkTopMost.AutoSize = true;
            this.ChkTopMost.Location = new System.Drawing.Point(16, 146);
            this.ChkTopMost.Name = "ChkTopMost";
            this.ChkTopMost.Size = new System.Drawing.Size(238, 17);
            this.ChkTopMost.TabIndex = 7;
            this.ChkTopMost.Text = "Always keep the app on top of other windows";
            this.ChkTopMost.UseVisualStyleBackColor = true;
            // 
            // ChkReLogin
            // 
            this.ChkReLogin.AutoSize = true;
            this.ChkReLogin.Location = new System.Drawing.Point(16, 192);
            this.ChkReLogin.Name = "ChkReLogin";
            this.ChkReLogin.Size = new System.Drawing.Size(408, 17);
            this.ChkReLogin.TabIndex = 9;
            this.ChkReLogin.Text = "If webpage logs out then automatically login again (works for nest.com based urls" +
    " only)";
            this.ChkReLogin.UseVisualStyleBackColor = true;
            // 
            // ChkAllowScreenSavers
            // 
            this.ChkAllowScreenSavers.AutoSize = true;
            this.ChkAllowScreenSavers.Location = new System.Drawing.Point(16, 215);
            this.ChkAllowScreenSavers.Name = "ChkAllowScreenSavers";
            this.ChkAllowScreenSavers.Size = new System.Drawing.Size(319, 17);
            this.ChkAllowScreenSavers.TabIndex = 10;
            this.ChkAllowScreenSavers.Text = "Allow PC to turn off the display and start screen savers (uses powercfg)";
            this.ChkAllowScreenSavers.UseVisualStyleBackColor = true;
            // 
            // ChkLogging
            // 
            this.ChkLogging.AutoSize = true;
            this.ChkLogging.Location = new System.Drawing.Point(16, 238);
            this.ChkLogging.Name = "ChkLogging";
            this.ChkLogging.Size = new System.Drawing.Size(94, 17);
            this.ChkLogging.TabIndex = 11;
            this.ChkLogging.Text = "Debug Logging";
            this.ChkLogging.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(315, 269);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(50, 23);
            this.button1.TabIndex = 10;
            this.button1.Text = "Ok";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(381, 269);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(50, 23);
            this.button2.TabIndex = 11;
            this.button2.Text = "Cancel";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // ChkHideFromTaskbar
            // 
            this.ChkHideFromTaskbar.AutoSize = true;
            this.ChkHideFromTaskbar.Location = new System.Drawing.Point(16, 169);
            this.ChkHideFromTaskbar.Name = "ChkHideFromTaskbar";
            this.ChkHideFromTaskbar.Size = new System.Drawing.Size(313, 17);
            this.ChkHideFromTaskbar.TabIndex = 8;
            this.ChkHideFromTaskbar.Text = "Hide the app from the taskbar (ctrl+esc and left-click to show)";
            this.ChkHideFromTaskbar.UseVisualStyleBackColor = true;
            // 
            // Settings
            // 
            this.AcceptButton = this.button1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button2;
            this.ClientSize = new System.Drawing.Size(443, 304);
            this.Controls.Add(this.ChkHideFromTaskbar);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.ChkLogging);
            this.Controls.Add(this.ChkAllowScreenSavers);
            this.Controls.Add(this.ChkReLogin);
            this.Controls.Add(this.ChkTopMost);
            this.Controls.Add(this.ChkRestoreSizePos);
            this.Controls.Add(this.TxtPassword);
            this.Controls.Add(this.TxtURL);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "Settings";
            this.Text = "Settings";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox TxtURL;
        private System.Windows.Forms.TextBox TxtPassword;
        private System.Windows.Forms.CheckBox ChkRestoreSizePos;
        private System.Windows.Forms.CheckBox ChkTopMost;
        private System.Windows.Forms.CheckBox ChkReLogin;
        private System.Windows.Forms.CheckBox ChkAllowScreenSavers;
        private System.Windows.Forms.CheckBox ChkLogging;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.CheckBox ChkHideFromTaskbar;
    }
}
