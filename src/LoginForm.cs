/*
 * Collects a user name and password and passes them to CloudSignIn.login. On success it sets
 * FormMain's static login flag, switches the main window's label to Cloud, logs the event and
 * closes. On refusal it shows a message and stays open for another try. Cancel closes without
 * touching the flag.
 */
namespace TelemoteTray
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Cloud login.
    /// </summary>
    public class LoginForm : Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label statuslabel;
        private System.Windows.Forms.TextBox tb_user;
        private System.Windows.Forms.TextBox tb_password;
        private System.Windows.Forms.Button loginbutton;
        private System.Windows.Forms.Button cancelbutton;

        public LoginForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Ask the Cloud sign-in service. On success switch to Cloud mode and close; otherwise stay open.
        /// </summary>
        private void loginbutton_Click(object sender, EventArgs e)
        {
            if (CloudSignIn.login(tb_user.Text, tb_password.Text))
            {
                FormMain.userLoggedIn = true;
                FormMain.setUIInCloudState();
                LogServices.log("Logged in to Cloud.");
                this.Close();
            }
            else
            {
                statuslabel.Text = "Login failed.";
            }
        }

        private void cancelbutton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// AcceptButton makes Enter press Login, and the password box hides what is typed.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.statuslabel = new System.Windows.Forms.Label();
            this.tb_user = new System.Windows.Forms.TextBox();
            this.tb_password = new System.Windows.Forms.TextBox();
            this.loginbutton = new System.Windows.Forms.Button();
            this.cancelbutton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 17);
            this.label1.Name = "label1";
            this.label1.Text = "User name";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(14, 47);
            this.label2.Name = "label2";
            this.label2.Text = "Password";
            // 
            // tb_user
            // 
            this.tb_user.Location = new System.Drawing.Point(90, 14);
            this.tb_user.Name = "tb_user";
            this.tb_user.Size = new System.Drawing.Size(140, 20);
            this.tb_user.TabIndex = 0;
            // 
            // tb_password
            // 
            this.tb_password.Location = new System.Drawing.Point(90, 44);
            this.tb_password.Name = "tb_password";
            this.tb_password.Size = new System.Drawing.Size(140, 20);
            this.tb_password.TabIndex = 1;
            this.tb_password.UseSystemPasswordChar = true;
            // 
            // statuslabel
            // 
            this.statuslabel.AutoSize = true;
            this.statuslabel.Location = new System.Drawing.Point(14, 75);
            this.statuslabel.Name = "statuslabel";
            // 
            // loginbutton
            // 
            this.loginbutton.Location = new System.Drawing.Point(90, 100);
            this.loginbutton.Name = "loginbutton";
            this.loginbutton.Size = new System.Drawing.Size(63, 23);
            this.loginbutton.TabIndex = 2;
            this.loginbutton.Text = "Login";
            this.loginbutton.UseVisualStyleBackColor = true;
            this.loginbutton.Click += new System.EventHandler(this.loginbutton_Click);
            // 
            // cancelbutton
            // 
            this.cancelbutton.Location = new System.Drawing.Point(167, 100);
            this.cancelbutton.Name = "cancelbutton";
            this.cancelbutton.Size = new System.Drawing.Size(63, 23);
            this.cancelbutton.TabIndex = 3;
            this.cancelbutton.Text = "Cancel";
            this.cancelbutton.UseVisualStyleBackColor = true;
            this.cancelbutton.Click += new System.EventHandler(this.cancelbutton_Click);
            // 
            // LoginForm
            // 
            this.AcceptButton = this.loginbutton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(250, 140);
            this.Controls.Add(this.cancelbutton);
            this.Controls.Add(this.loginbutton);
            this.Controls.Add(this.statuslabel);
            this.Controls.Add(this.tb_password);
            this.Controls.Add(this.tb_user);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.ShowInTaskbar = false;
            this.Text = "Cloud Login";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
