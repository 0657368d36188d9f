/*
 * Holds the one main window in a static field so that the static setUIInLANState and
 * setUIInCloudState calls, such as the one the login dialog makes, can rewrite its mode label.
 * Before any window exists those calls do nothing. The window always starts showing LAN mode, and
 * its button opens the services dialog modally.
 */
namespace TelemoteTray
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Main window: shows the mode (LAN or Cloud) and opens the services dialog.
    /// </summary>
    public class FormMain : Form
    {
        /// <summary>
        /// Flag to indicate the Cloud login.
        /// </summary>
        public static bool userLoggedIn = false;

        /// <summary>
        /// The open main window, which the mode changes show on.
        /// </summary>
        private static FormMain mainForm;

        private System.Windows.Forms.Label modelabel;
        private System.Windows.Forms.Button servicesbutton;

        public FormMain()
        {
            InitializeComponent();
            // Set before the first mode change so that change reaches this window; a second
            // FormMain would take the field over.
            mainForm = this;
            setUIInLANState();
        }

        /// <summary>
        /// Show LAN mode.
        /// </summary>
        public static void setUIInLANState()
        {
            if (mainForm != null)
            {
                mainForm.modelabel.Text = "Mode: LAN";
            }
        }

        /// <summary>
        /// Show Cloud mode.
        /// </summary>
        public static void setUIInCloudState()
        {
            if (mainForm != null)
            {
                mainForm.modelabel.Text = "Mode: Cloud";
            }
        }

        private void servicesbutton_Click(object sender, EventArgs e)
        {
            new FromService().ShowDialog();
        }

        private void InitializeComponent()
        {
            this.modelabel = new System.Windows.Forms.Label();
            this.servicesbutton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // modelabel
            // 
            this.modelabel.AutoSize = true;
            this.modelabel.Location = new System.Drawing.Point(14, 15);
            this.modelabel.Name = "modelabel";
            this.modelabel.TabIndex = 0;
            // 
            // servicesbutton
            // 
            this.servicesbutton.Location = new System.Drawing.Point(14, 40);
            this.servicesbutton.Name = "servicesbutton";
            this.servicesbutton.Size = new System.Drawing.Size(130, 23);
            this.servicesbutton.TabIndex = 1;
            this.servicesbutton.Text = "Configure Services";
            this.servicesbutton.UseVisualStyleBackColor = true;
            this.servicesbutton.Click += new System.EventHandler(this.servicesbutton_Click);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(220, 80);
            this.Controls.Add(this.servicesbutton);
            this.Controls.Add(this.modelabel);
            this.Name = "FormMain";
            this.Text = "Telemote";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
