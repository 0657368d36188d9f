/*
 * Lets an administrator turn the display, SSH, SFTP and cloud services on or off and set access,
 * PIN and logon options, loading the current values from the registry in the constructor. Each
 * On/Off pair keeps one button enabled. The service handlers flip a per-service bit in
 * optionChnaged and applyChanged, and Save and Apply are enabled from those masks. The access, PIN
 * and user-box handlers enable the buttons directly instead. Save and Apply both go through
 * SaveConfig; Apply then closes the form, logs out or shows the login dialog when the cloud choice
 * and login state disagree, and may restart the service. Add and Remove write or delete user
 * entries at once, apart from Save.
 */
namespace TelemoteTray
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Windows.Forms;
    using System.IO;
    using Microsoft.Win32;

    /// <summary>
    /// Screen to configure SSH, SFTP and Display services.
    /// </summary>
    public class FromService : Form
    {
        #region Variables

        /// <summary>
        /// Flag to indicate options changed.
        /// </summary>
        private int optionChnaged = 0;

        /// <summary>
        /// Flag to indicate settings changed.
        /// </summary>
        private int applyChanged = 0;

        /// <summary>
        /// Flag to indicate restart Telemote Service.
        /// </summary>
        private int restartFlag = 0;

        /// <summary>
        /// Flag to indicate SSH service state.
        /// </summary>
        private bool _ssh;

        /// <summary>
        /// Flag to indicate SFTP service state.
        /// </summary>
        private bool _sftp;

        /// <summary>
        /// Flag to indicate Display service state.
        /// </summary>
        private bool _display;

        /// <summary>
        /// Flag to indicate Cloud(Was Broker) service state.
        /// </summary>
        private bool _cloud;

        /// <summary>
        /// Raw access value from the registry; a missing or empty value, or "adminonly" in any
        /// case, checks Admin Only.
        /// </summary>
        private string telemote_access;
        /// <summary>
        /// Current PIN mode text, matching a cb_pin_mode item; a missing value becomes "No Pin",
        /// and cb_pin_mode_SelectedIndexChanged keeps it in step with the combo box.
        /// </summary>
        private string pin_mode;
        /// <summary>
        /// PIN as loaded in the constructor, decrypted with FendezoDP when the stored value is
        /// non-empty.
        /// </summary>
        private string Pin;
        /// <summary>
        /// Either "Limit to Users" or "Windows AD"; any other stored value is loaded as "Windows
        /// AD".
        /// </summary>
        private string db_mode;
        /// <summary>
        /// db_u and db_p hold the name and password of the user most recently added with Add; they
        /// are null until then and are copied back into the boxes when "Limit to Users" is chosen.
        /// </summary>
        private string db_u;
        private string db_p;

        #endregion Variables

        #region GUI Components

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button sshonbutton;
        private System.Windows.Forms.Button sshoffbutton;
        private System.Windows.Forms.Button sftpoffbutton;
        private System.Windows.Forms.Button sftponbutton;
        private System.Windows.Forms.Button displayoffbutton;
        private System.Windows.Forms.Button displayonbutton;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button cloudonbutton;
        private System.Windows.Forms.Button cloudoffbutton;
        private System.Windows.Forms.Button applybutton;
        private System.Windows.Forms.Button cancelbutton;
        private System.Windows.Forms.Button Savebutton;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox cb_telemote_adminonly;
        private System.Windows.Forms.TextBox tb_pin;
        private System.Windows.Forms.ComboBox cb_pin_mode;
        private System.Windows.Forms.Button b_genpin;
        private System.Windows.Forms.TextBox tb_u1;
        private System.Windows.Forms.TextBox tb_p1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox cb_db;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ListBox lb_access_u;
        private System.Windows.Forms.Button b_lb_add;
        private System.Windows.Forms.Button b_lb_del;

        #endregion

        #region Constructor

        /// <summary>
        /// Intializes screen by checking already configured values.
        /// </summary>
        public FromService()
        {
            InitializeComponent();
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Savebutton.Enabled = false;
            this.applybutton.Enabled = false;
            string sshstatus = RegistryServices.read(RegistryServices.TELEMOTE_KEY, "ssh");
            string sftpstatus = RegistryServices.read(RegistryServices.TELEMOTE_KEY, "sftp");
            string displaystatus = RegistryServices.read(RegistryServices.TELEMOTE_KEY, "display");
            string cloud = RegistryServices.read(RegistryServices.TELEMOTE_KEY, "cloud");
            telemote_access = RegistryServices.read(RegistryServices.TELEMOTE_KEY, "telemote_access");

            db_mode = RegistryServices.read(RegistryServices.TELEMOTE_KEY, "logonaccess");
            // Only "Limit to Users" loads the user list; empty, missing and unknown values all
            // fall back to "Windows AD".
            if (db_mode == null || db_mode == "")
            {
                db_mode = "Windows AD";
            }
            else
            {
                if (db_mode != "Limit to Users")
                {
                    db_mode = "Windows AD";
                }
                else
                {
                    string[] users;
                    int usersize = 0;
                    // Each subkey name under the users key is one allowed user; a null result
                    // leaves the list empty.
                    users = RegistryServices.readsubkeys(RegistryServices.TELEMOTE_KEY_USERS);
                    if (users != null)
                    {
                        usersize = users.Length;
                    }
                    for (int i = 0; i < usersize; i++)
                    {
                        lb_access_u.Items.Add(users[i]);
                    }
                }
            }
            pin_mode = RegistryServices.read(RegistryServices.TELEMOTE_KEY, "pin_mode");
            if(pin_mode == null || pin_mode == "")
            {
                pin_mode = "No Pin";
            }
            Pin = RegistryServices.read(RegistryServices.TELEMOTE_KEY, "Pin");
            if(Pin != null && Pin != "")
            {
                // The PIN is stored encrypted and decrypted here so the box shows plain text.
                Pin = FendezoDP.FendezoDecrypt(Pin);
            }
            // A missing or empty value, or "yes" in any case, counts as on; the On button is then
            // disabled so only the button that changes the state can be pressed.
            if (sshstatus == null || sshstatus.Length == 0 || sshstatus.ToUpper() == "YES")
            {
                this.sshonbutton.Enabled = false;
                this.sshoffbutton.Enabled = true;
                _ssh = true;
            }
            else
            {
                this.sshonbutton.Enabled = true;
                this.sshoffbutton.Enabled = false;
            }

            if (sftpstatus == null || sftpstatus.Length == 0 || sftpstatus.ToUpper() == "YES")
            {
                this.sftponbutton.Enabled = false;
                this.sftpoffbutton.Enabled = true;
                _sftp = true;
            }
            else
            {
                this.sftponbutton.Enabled = true;
                this.sftpoffbutton.Enabled = false;
            }

            if (displaystatus == null || displaystatus.Length == 0 || displaystatus.ToUpper() == "YES")
            {
                this.displayonbutton.Enabled = false;
                this.displayoffbutton.Enabled = true;
                _display = true;
            }
            else
            {
                this.displayonbutton.Enabled = true;
                this.displayoffbutton.Enabled = false;
            }

            // Unlike the others, a missing or empty cloud value counts as off, so a new install
            // starts in LAN mode.
            if (cloud != null && cloud.ToUpper() == "YES")
            {
                this.cloudonbutton.Enabled = false;
                this.cloudoffbutton.Enabled = true;
                _cloud = true;
            }
            else
            {
                this.cloudonbutton.Enabled = true;
                this.cloudoffbutton.Enabled = false;
            }
            // Admin Only is the default when nothing has been stored.
            if (telemote_access == null || telemote_access == ""  || telemote_access.ToLower() == "adminonly")
            {
                cb_telemote_adminonly.Checked = true;
            }
            else
            {
                cb_telemote_adminonly.Checked = false;
            }
            // Both PIN controls are enabled first and disabled again below only in "No Pin" mode.
            this.tb_pin.Enabled = true;
            this.b_genpin.Enabled = true;
            tb_pin.Text = Pin;
            cb_pin_mode.SelectedItem = pin_mode;
            if (pin_mode == "No Pin")
            {
                this.tb_pin.Enabled = false;
                this.b_genpin.Enabled = false;
            }
            this.tb_u1.Enabled = true;
            this.tb_p1.Enabled = true;
            this.tb_u1.Text = db_u;
            this.tb_p1.Text = db_p;
            cb_db.SelectedItem = db_mode;

            // Add and Remove start disabled. They are enabled by choosing a mode, selecting a user
            // or typing in the user or password box; Add only while the user box holds a name.
            b_lb_del.Enabled = false;
            // These two lines come after the cb_db assignment because that assignment raises
            // cb_telemotedb_SelectedIndexChanged, which enables Add and Remove in "Limit to Users"
            // mode.
            b_lb_add.Enabled = false;
            if (db_mode == "Windows AD")
            {
                this.tb_u1.Enabled = false;
                this.tb_p1.Enabled = false;
            }

            // Focus starts on Cancel rather than on an editable box.
            cancelbutton.Select();
        }

        #endregion Constructor

        #region GUI Events

        /// <summary>
        /// Mark SSH On.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event Aggrument.</param>
        private void button1_Click(object sender, EventArgs e)
        {
            // Bit 1 marks SSH as changed. Only the button that changes state is enabled, so each
            // press flips _ssh, and XOR keeps the bit set exactly while _ssh differs from its
            // loaded value. For example, starting on, Off sets the mask to 1 and a later On sets
            // it to 0; with no other bits set, Save and Apply become disabled again.
            this._ssh = true;
            LogServices.log("Mark SSH On.");
            this.sshonbutton.Enabled = false;
            this.sshoffbutton.Enabled = true;
            this.optionChnaged ^= 1;
            this.applyChanged ^= 1;
            this.Savebutton.Enabled = this.optionChnaged > 0;
            this.applybutton.Enabled = this.applyChanged > 0;
        }

        /// <summary>
        /// Mark SSH Off.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event Aggrument.</param>
        private void button2_Click(object sender, EventArgs e)
        {
            this._ssh = false;
            LogServices.log("Mark SSH Off.");
            this.sshonbutton.Enabled = true;
            this.sshoffbutton.Enabled = false;
            this.optionChnaged ^= 1;
            this.applyChanged ^= 1;
            this.Savebutton.Enabled = this.optionChnaged > 0;
            this.applybutton.Enabled = this.applyChanged > 0;
        }

        /// <summary>
        /// Mark SFTP On.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event Aggrument.</param>
        private void button4_Click(object sender, EventArgs e)
        {
            this._sftp = true;
            LogServices.log("Mark SFTP On.");
            this.sftponbutton.Enabled = false;
            this.sftpoffbutton.Enabled = true;
            // SFTP uses bit 2 in both masks, the same way SSH uses bit 1.
            this.optionChnaged ^= 2;
            this.applyChanged ^= 2;
            this.Savebutton.Enabled = this.optionChnaged > 0;
            this.applybutton.Enabled = this.applyChanged > 0;
        }

        /// <summary>
        /// Mark SFTP Off.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event Aggrument.</param>
        private void button3_Click(object sender, EventArgs e)
        {
            this._sftp = false;
            LogServices.log("Mark SFTP Off.");
            this.sftponbutton.Enabled = true;
            this.sftpoffbutton.Enabled = false;
            this.optionChnaged ^= 2;
            this.applyChanged ^= 2;
            this.Savebutton.Enabled = this.optionChnaged > 0;
            this.applybutton.Enabled = this.applyChanged > 0;
        }

        /// <summary>
        /// Mark Display On.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event Aggrument.</param>
        private void button6_Click(object sender, EventArgs e)
        {
            this._display = true;
            LogServices.log("Mark Display On.");
            this.displayonbutton.Enabled = false;
            this.displayoffbutton.Enabled = true;
            // Display uses bit 8. restartFlag is XORed with 3, so it is nonzero only while the
            // display state differs from the loaded one; okbutton_Click restarts the service in
            // that case.
            this.optionChnaged ^= 8;
            this.applyChanged ^= 8;
            this.restartFlag ^= 3;
            this.Savebutton.Enabled = this.optionChnaged > 0;
            this.applybutton.Enabled = this.applyChanged > 0;
        }

        /// <summary>
        /// Mark Display Off.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event Aggrument.</param>
        private void button5_Click(object sender, EventArgs e)
        {
            this._display = false;
            LogServices.log("Mark Display Off.");
            this.displayonbutton.Enabled = true;
            this.displayoffbutton.Enabled = false;
            this.optionChnaged ^= 8;
            this.applyChanged ^= 8;
            this.restartFlag ^= 3;
            this.Savebutton.Enabled = this.optionChnaged > 0;
            this.applybutton.Enabled = this.applyChanged > 0;
        }

        /// <summary>
        /// Mark Cloud On.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event Aggrument.</param>
        private void button8_Click(object sender, EventArgs e)
        {
            this._cloud = true;
            LogServices.log("Mark Cloud On.");
            this.cloudonbutton.Enabled = false;
            this.cloudoffbutton.Enabled = true;
            // Cloud uses bit 4 and leaves restartFlag alone; okbutton_Click decides on a restart
            // from the login state instead.
            this.optionChnaged ^= 4;
            this.applyChanged ^= 4;
            this.Savebutton.Enabled = this.optionChnaged > 0;
            this.applybutton.Enabled = this.applyChanged > 0;
        }

        /// <summary>
        /// Mark Cloud Off.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event Aggrument.</param>
        private void button7_Click(object sender, EventArgs e)
        {
            this._cloud = false;
            LogServices.log("Mark Cloud Off.");
            this.cloudonbutton.Enabled = true;
            this.cloudoffbutton.Enabled = false;
            this.optionChnaged ^= 4;
            this.applyChanged ^= 4;
            this.Savebutton.Enabled = this.optionChnaged > 0;
            this.applybutton.Enabled = this.applyChanged > 0;
        }

        /// <summary>
        /// On Ok: Close window, persist settings and Restart Telemote Services if configuration changed.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event Aggrument.</param>
        private void okbutton_Click(object sender, EventArgs e)
        {
            // Settings are stored before the form closes and before any logout, login or restart
            // below.
            this.SaveConfig();
            this.Close();
            Boolean isLoginSceneRequired = false;
            // Cloud off while logged in means a logout to LAN mode. Cloud on while logged out
            // shows the login dialog. In every other case no mode switch happens.
            if (!this._cloud && FormMain.userLoggedIn)
            {
                LogServices.log("Switching to LAN Mode.");
                TelemoteServices.onSuccessfullLogout();
                FormMain.setUIInLANState();
                isLoginSceneRequired = true;
            }
            else if (this._cloud && !FormMain.userLoggedIn)
            {
                LogServices.log("Switching to Cloud Mode.");
                LoginForm loginScreen = new LoginForm();
                // ShowDialog blocks until the login form closes; userLoggedIn is read afterwards
                // to tell whether the login succeeded.
                loginScreen.ShowDialog();
                if (!FormMain.userLoggedIn)
                {
                    isLoginSceneRequired = false;
                }
                else
                {
                    isLoginSceneRequired = true;
                }
            }

            // A restart happens when the display was toggled since load or a mode switch
            // completed; a cancelled login with restartFlag at 0 leaves the service running as is.
            if (this.restartFlag > 0 || isLoginSceneRequired)
            {
                TelemoteServices.restartTelemoteService();
            }
        }

        /// <summary>
        /// Close this window.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event Aggrument.</param>
        private void cancelbutton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Save SSH, SFTP and Display Services state.
        /// </summary>
        private void SaveConfig()
        {
            // Service states go to TRAY_KEY as YES/NO and to SSHD_KEY as lower-case yes/no; the
            // single SFTP flag drives both the SFTP and SCP entries.
            RegistryServices.write(RegistryServices.TRAY_KEY, "ssh", this._ssh ? "YES" : "NO");
            RegistryServices.write(RegistryServices.TRAY_KEY, "sftp", this._sftp ? "YES" : "NO");
            RegistryServices.write(RegistryServices.TRAY_KEY, "display", this._display ? "YES" : "NO");
            RegistryServices.write(RegistryServices.TRAY_KEY, "cloud", this._cloud ? "YES" : "NO");
            RegistryServices.write(RegistryServices.SSHD_KEY, "AllowShellAccess", this._ssh ? "yes" : "no");
            RegistryServices.write(RegistryServices.SSHD_KEY, "AllowSFTPSubSystems", this._sftp ? "yes" : "no");
            RegistryServices.write(RegistryServices.SSHD_KEY, "AllowSCPSubSystems", this._sftp ? "yes" : "no");

            RegistryServices.write(RegistryServices.TELEMOTE_KEY, "telemote_access", cb_telemote_adminonly.Checked ? "adminonly" : "users");
            RegistryServices.write(RegistryServices.TELEMOTE_KEY, "pin_mode", pin_mode);
            // "No Pin" stores an empty string; every other mode stores the encrypted box text,
            // even when the box is empty.
            RegistryServices.write(RegistryServices.TELEMOTE_KEY, "Pin", pin_mode == "No Pin" ? "" : FendezoDP.FendezoEncrypt(tb_pin.Text));
            if (db_mode == "Limit to Users")
            {
                RegistryServices.write(RegistryServices.TELEMOTE_KEY, "logonaccess", db_mode);
            }
            else
            {
                RegistryServices.write(RegistryServices.TELEMOTE_KEY, "logonaccess", db_mode);
            }

            // Only optionChnaged is cleared, so applyChanged and restartFlag still hold and a
            // later Apply can still restart the service.
            this.optionChnaged = 0;
        }

        /// <summary>
        /// Persist all configuration.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event Aggrument.</param>
        private void Savebutton_Click(object sender, EventArgs e)
        {
            this.SaveConfig();
            // Save stays disabled until another change enables it.
            this.Savebutton.Enabled = false;
        }


        /// <summary>
        /// Access, PIN and user-box changes enable the buttons directly and set no bits in the
        /// masks.
        /// </summary>
        private void cb_telemote_adminonly_CheckedChanged(object sender, EventArgs e)
        {
            this.Savebutton.Enabled = true;
            this.applybutton.Enabled = true;
        }

        private void tb_pin_TextChanged(object sender, EventArgs e)
        {
            this.Savebutton.Enabled = true;
        }

        private void cb_pin_mode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any mode other than "No Pin" enables the PIN box and Gen Pin and moves focus to the
            // box; "No Pin" disables both but keeps their text.
            pin_mode = cb_pin_mode.SelectedItem.ToString();
            if (pin_mode != "No Pin")
            {
                this.tb_pin.Enabled = true;
                this.b_genpin.Enabled = true;
                this.tb_pin.Focus();
            }
            else
            {
                this.tb_pin.Enabled = false;
                this.b_genpin.Enabled = false;
            }
            this.Savebutton.Enabled = true;
            this.applybutton.Enabled = true;
        }

        private void b_genpin_Click(object sender, EventArgs e)
        {
            uint value;
            // A cryptographic generator is used instead of System.Random.
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                byte[] bytes = new byte[4];
                do
                {
                    rng.GetBytes(bytes);
                    value = BitConverter.ToUInt32(bytes, 0);
                }
                while (value >= 4294000000u);
            }
            // "D6" pads with leading zeros, so a remainder of 42 becomes "000042".
            tb_pin.Text = (value % 1000000u).ToString("D6");
            tb_pin.Focus();
        }

        private void cb_telemotedb_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing "Limit to Users" enables the user boxes and list and refills the boxes with
            // the last added user. Choosing "Windows AD" clears and disables them.
            db_mode = cb_db.SelectedItem.ToString();
            if (db_mode != "Windows AD")
            {
                this.tb_u1.Enabled = true;
                this.tb_p1.Enabled = true;
                this.tb_u1.Text = db_u;
                this.tb_p1.Text = db_p;

                this.lb_access_u.Enabled = true;
                enableAddUser();
                // Remove is enabled here even when no list entry is selected.
                b_lb_del.Enabled = true;

                tb_u1.Focus();
            }
            else
            {
                this.tb_u1.Enabled = false;
                this.tb_p1.Enabled = false;
                // Clearing the boxes raises their TextChanged handlers, which call enableAddUser,
                // so Add is disabled only afterwards.
                this.tb_u1.Text = "";
                this.tb_p1.Text = "";

                this.lb_access_u.Enabled = false;
                b_lb_add.Enabled = false;
                b_lb_del.Enabled = false;
            }
            this.Savebutton.Enabled = true;
            this.applybutton.Enabled = true;
        }

        private void tb_u1_TextChanged(object sender, EventArgs e)
        {
            this.Savebutton.Enabled = true;
            enableAddUser();
        }

        /// <summary>
        /// A password change re-checks Add too, but Add depends only on the user box being
        /// non-empty.
        /// </summary>
        private void tb_p1_TextChanged(object sender, EventArgs e)
        {
            this.Savebutton.Enabled = true;
            enableAddUser();
        }

        private void lb_access_u_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is null when the selection is cleared, for example by SelectedIndex =
            // -1 in b_lb_add_Click; the boxes are then left as they are.
            if (lb_access_u.SelectedItem != null)
            {
                tb_u1.Text = lb_access_u.SelectedItem.ToString();
                // The stored password is read back so the user can be re-added with the same or an
                // edited password.
                tb_p1.Text = RegistryServices.readPassword(RegistryServices.TELEMOTE_KEY_USERS, tb_u1.Text);
                b_lb_del.Enabled = true;
            }
            // Add is disabled after the boxes are filled, because filling them raises TextChanged,
            // which would have enabled it.
            b_lb_add.Enabled = false;
        }

        private void b_lb_add_Click(object sender, EventArgs e)
        {
            // The user entry is written at once, keyed by the name, so adding an existing name
            // replaces its password.
            RegistryServices.write(RegistryServices.TELEMOTE_KEY_USERS, tb_u1.Text, FendezoDP.FendezoEncrypt(tb_p1.Text));
            db_u = tb_u1.Text;
            // Removing before adding avoids duplicates and moves the name to the end; adding "a"
            // to [a, b] gives [b, a].
            lb_access_u.Items.Remove(db_u);
            lb_access_u.Items.Add(db_u);
            db_p = tb_p1.Text;
            tb_u1.Text = "";
            tb_p1.Text = "";
            // Disabled only after the boxes are cleared, since clearing them fires TextChanged,
            // which sets Add.
            b_lb_add.Enabled = false;
            b_lb_del.Enabled = false;
            // Clearing the selection raises lb_access_u_SelectedIndexChanged with a null item,
            // which only disables Add again.
            lb_access_u.SelectedIndex = -1;
            cancelbutton.Select();
        }

        void enableAddUser()
        {
            // Add needs a user name; an empty password is allowed.
            b_lb_add.Enabled = tb_u1.Text != "";
        }

        private void b_lb_del_Click(object sender, EventArgs e)
        {
            // The index is taken before deletion, since RemoveAt needs the position of the
            // selected entry.
            int index = lb_access_u.SelectedIndex;
            try
            {
                // With nothing selected, SelectedItem is null, and the resulting exception is
                // swallowed by the empty catch, so nothing is removed. If delkey throws, the list
                // entry stays. In both cases the boxes are still cleared below.
                RegistryServices.delkey(RegistryServices.TELEMOTE_KEY_USERS, lb_access_u.SelectedItem.ToString());
                lb_access_u.Items.RemoveAt(index);
            }
            catch { }

            tb_u1.Text = "";
            tb_p1.Text = "";
            // Disabled after the boxes are cleared, since clearing them fires TextChanged, which
            // sets Add.
            b_lb_del.Enabled = false;
            b_lb_add.Enabled = false;
            cancelbutton.Select();
        }

        #endregion GUI Events

        #region Housekeeping

        /// <summary>
        /// Dispose GUI identifiers.
        /// </summary>
        /// <param name="disposing">True to dispose managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed parts are released only on an explicit dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Housekeeping

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout and event wiring. The Apply button's Click runs okbutton_Click, and
        /// cb_db's selection change runs cb_telemotedb_SelectedIndexChanged. The password box masks
        /// its input. The PIN box holds at most 32 characters, and the user and password boxes at
        /// most 128 each.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.sshonbutton = new System.Windows.Forms.Button();
            this.sshoffbutton = new System.Windows.Forms.Button();
            this.sftpoffbutton = new System.Windows.Forms.Button();
            this.sftponbutton = new System.Windows.Forms.Button();
            this.displayoffbutton = new System.Windows.Forms.Button();
            this.displayonbutton = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.cloudonbutton = new System.Windows.Forms.Button();
            this.cloudoffbutton = new System.Windows.Forms.Button();
            this.applybutton = new System.Windows.Forms.Button();
            this.cancelbutton = new System.Windows.Forms.Button();
            this.Savebutton = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.cb_telemote_adminonly = new System.Windows.Forms.CheckBox();
            this.tb_pin = new System.Windows.Forms.TextBox();
            this.cb_pin_mode = new System.Windows.Forms.ComboBox();
            this.b_genpin = new System.Windows.Forms.Button();
            this.tb_u1 = new System.Windows.Forms.TextBox();
            this.tb_p1 = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.cb_db = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.lb_access_u = new System.Windows.Forms.ListBox();
            this.b_lb_add = new System.Windows.Forms.Button();
            this.b_lb_del = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(19, 221);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "SSH";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(19, 254);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(34, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "SFTP";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(19, 194);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Display";
            // 
            // sshonbutton
            // 
            this.sshonbutton.Location = new System.Drawing.Point(72, 216);
            this.sshonbutton.Name = "sshonbutton";
            this.sshonbutton.Size = new System.Drawing.Size(44, 23);
            this.sshonbutton.TabIndex = 4;
            this.sshonbutton.Text = "On";
            this.sshonbutton.UseVisualStyleBackColor = true;
            this.sshonbutton.Click += new System.EventHandler(this.button1_Click);
            // 
            // sshoffbutton
            // 
            this.sshoffbutton.Location = new System.Drawing.Point(129, 216);
            this.sshoffbutton.Name = "sshoffbutton";
            this.sshoffbutton.Size = new System.Drawing.Size(44, 23);
            this.sshoffbutton.TabIndex = 5;
            this.sshoffbutton.Text = "Off";
            this.sshoffbutton.UseVisualStyleBackColor = true;
            this.sshoffbutton.Click += new System.EventHandler(this.button2_Click);
            // 
            // sftpoffbutton
            // 
            this.sftpoffbutton.Location = new System.Drawing.Point(129, 249);
            this.sftpoffbutton.Name = "sftpoffbutton";
            this.sftpoffbutton.Size = new System.Drawing.Size(44, 23);
            this.sftpoffbutton.TabIndex = 7;
            this.sftpoffbutton.Text = "Off";
            this.sftpoffbutton.UseVisualStyleBackColor = true;
            this.sftpoffbutton.Click += new System.EventHandler(this.button3_Click);
            // 
            // sftponbutton
            // 
            this.sftponbutton.Location = new System.Drawing.Point(72, 252);
            this.sftponbutton.Name = "sftponbutton";
            this.sftponbutton.Size = new System.Drawing.Size(44, 23);
            this.sftponbutton.TabIndex = 6;
            this.sftponbutton.Text = "On";
            this.sftponbutton.UseVisualStyleBackColor = true;
            this.sftponbutton.Click += new System.EventHandler(this.button4_Click);
            // 
            // displayoffbutton
            // 
            this.displayoffbutton.Location = new System.Drawing.Point(129, 189);
            this.displayoffbutton.Name = "displayoffbutton";
            this.displayoffbutton.Size = new System.Drawing.Size(44, 23);
            this.displayoffbutton.TabIndex = 9;
            this.displayoffbutton.Text = "Off";
            this.displayoffbutton.UseVisualStyleBackColor = true;
            this.displayoffbutton.Click += new System.EventHandler(this.button5_Click);
            // 
            // displayonbutton
            // 
            this.displayonbutton.Location = new System.Drawing.Point(72, 187);
            this.displayonbutton.Name = "displayonbutton";
            this.displayonbutton.Size = new System.Drawing.Size(44, 23);
            this.displayonbutton.TabIndex = 8;
            this.displayonbutton.Text = "On";
            this.displayonbutton.UseVisualStyleBackColor = true;
            this.displayonbutton.Click += new System.EventHandler(this.button6_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(19, 287);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(34, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "Cloud";
            // 
            // cloudonbutton
            // 
            this.cloudonbutton.Location = new System.Drawing.Point(72, 282);
            this.cloudonbutton.Name = "cloudonbutton";
            this.cloudonbutton.Size = new System.Drawing.Size(44, 23);
            this.cloudonbutton.TabIndex = 10;
            this.cloudonbutton.Text = "On";
            this.cloudonbutton.UseVisualStyleBackColor = true;
            this.cloudonbutton.Click += new System.EventHandler(this.button8_Click);
            // 
            // cloudoffbutton
            // 
            this.cloudoffbutton.Location = new System.Drawing.Point(129, 282);
            this.cloudoffbutton.Name = "cloudoffbutton";
            this.cloudoffbutton.Size = new System.Drawing.Size(44, 23);
            this.cloudoffbutton.TabIndex = 11;
            this.cloudoffbutton.Text = "Off";
            this.cloudoffbutton.UseVisualStyleBackColor = true;
            this.cloudoffbutton.Click += new System.EventHandler(this.button7_Click);
            // 
            // applybutton
            // 
            this.applybutton.Location = new System.Drawing.Point(15, 320);
            this.applybutton.Name = "applybutton";
            this.applybutton.Size = new System.Drawing.Size(63, 23);
            this.applybutton.TabIndex = 12;
            this.applybutton.Text = "Apply";
            this.applybutton.UseVisualStyleBackColor = true;
            this.applybutton.Click += new System.EventHandler(this.okbutton_Click);
            // 
            // cancelbutton
            // 
            this.cancelbutton.Location = new System.Drawing.Point(189, 320);
            this.cancelbutton.Name = "cancelbutton";
            this.cancelbutton.Size = new System.Drawing.Size(58, 23);
            this.cancelbutton.TabIndex = 13;
            this.cancelbutton.Text = "Cancel";
            this.cancelbutton.UseVisualStyleBackColor = true;
            this.cancelbutton.Click += new System.EventHandler(this.cancelbutton_Click);
            // 
            // Savebutton
            // 
            this.Savebutton.Location = new System.Drawing.Point(94, 320);
            this.Savebutton.Name = "Savebutton";
            this.Savebutton.Size = new System.Drawing.Size(63, 23);
            this.Savebutton.TabIndex = 14;
            this.Savebutton.Text = "Save";
            this.Savebutton.UseVisualStyleBackColor = true;
            this.Savebutton.Click += new System.EventHandler(this.Savebutton_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(14, 12);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(89, 13);
            this.label5.TabIndex = 16;
            this.label5.Text = "Telemote Access";
            // 
            // cb_telemote_adminonly
            // 
            this.cb_telemote_adminonly.AutoSize = true;
            this.cb_telemote_adminonly.Location = new System.Drawing.Point(135, 11);
            this.cb_telemote_adminonly.Name = "cb_telemote_adminonly";
            this.cb_telemote_adminonly.Size = new System.Drawing.Size(79, 17);
            this.cb_telemote_adminonly.TabIndex = 17;
            this.cb_telemote_adminonly.Text = "Admin Only";
            this.cb_telemote_adminonly.UseVisualStyleBackColor = true;
            this.cb_telemote_adminonly.CheckedChanged += new System.EventHandler(this.cb_telemote_adminonly_CheckedChanged);
            // 
            // tb_pin
            // 
            this.tb_pin.Location = new System.Drawing.Point(129, 145);
            this.tb_pin.MaxLength = 32;
            this.tb_pin.Name = "tb_pin";
            this.tb_pin.Size = new System.Drawing.Size(81, 20);
            this.tb_pin.TabIndex = 19;
            this.tb_pin.TextChanged += new System.EventHandler(this.tb_pin_TextChanged);
            // 
            // cb_pin_mode
            // 
            this.cb_pin_mode.FormattingEnabled = true;
            this.cb_pin_mode.Items.AddRange(new object[] {
            "No Pin",
            "Pin",
            "Pin Only",
            "Pin 2Factor"});
            this.cb_pin_mode.Location = new System.Drawing.Point(17, 143);
            this.cb_pin_mode.Name = "cb_pin_mode";
            this.cb_pin_mode.Size = new System.Drawing.Size(101, 21);
            this.cb_pin_mode.TabIndex = 20;
            this.cb_pin_mode.SelectedIndexChanged += new System.EventHandler(this.cb_pin_mode_SelectedIndexChanged);
            // 
            // b_genpin
            // 
            this.b_genpin.Location = new System.Drawing.Point(216, 142);
            this.b_genpin.Name = "b_genpin";
            this.b_genpin.Size = new System.Drawing.Size(53, 23);
            this.b_genpin.TabIndex = 21;
            this.b_genpin.Text = "Gen Pin";
            this.b_genpin.UseVisualStyleBackColor = true;
            this.b_genpin.Click += new System.EventHandler(this.b_genpin_Click);
            // 
            // tb_u1
            // 
            this.tb_u1.Location = new System.Drawing.Point(72, 103);
            this.tb_u1.MaxLength = 128;
            this.tb_u1.Name = "tb_u1";
            this.tb_u1.Size = new System.Drawing.Size(100, 20);
            this.tb_u1.TabIndex = 22;
            this.tb_u1.TextChanged += new System.EventHandler(this.tb_u1_TextChanged);
            // 
            // tb_p1
            // 
            this.tb_p1.Location = new System.Drawing.Point(184, 103);
            this.tb_p1.MaxLength = 128;
            this.tb_p1.Name = "tb_p1";
            this.tb_p1.PasswordChar = '*';
            this.tb_p1.Size = new System.Drawing.Size(100, 20);
            this.tb_p1.TabIndex = 23;
            this.tb_p1.UseSystemPasswordChar = true;
            this.tb_p1.TextChanged += new System.EventHandler(this.tb_p1_TextChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(72, 123);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(53, 13);
            this.label6.TabIndex = 24;
            this.label6.Text = "username";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(182, 123);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(52, 13);
            this.label7.TabIndex = 25;
            this.label7.Text = "password";
            // 
            // cb_db
            // 
            this.cb_db.FormattingEnabled = true;
            this.cb_db.Items.AddRange(new object[] {
            "Windows AD",
            "Limit to Users"});
            this.cb_db.Location = new System.Drawing.Point(17, 53);
            this.cb_db.Name = "cb_db";
            this.cb_db.Size = new System.Drawing.Size(101, 21);
            this.cb_db.TabIndex = 26;
            this.cb_db.SelectedIndexChanged += new System.EventHandler(this.cb_telemotedb_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(14, 37);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(74, 13);
            this.label8.TabIndex = 27;
            this.label8.Text = "Users Allowed";
            // 
            // lb_access_u
            // 
            this.lb_access_u.FormattingEnabled = true;
            this.lb_access_u.Location = new System.Drawing.Point(125, 41);
            this.lb_access_u.Name = "lb_access_u";
            this.lb_access_u.Size = new System.Drawing.Size(144, 56);
            this.lb_access_u.TabIndex = 28;
            this.lb_access_u.SelectedIndexChanged += new System.EventHandler(this.lb_access_u_SelectedIndexChanged);
            // 
            // b_lb_add
            // 
            this.b_lb_add.Location = new System.Drawing.Point(290, 103);
            this.b_lb_add.Name = "b_lb_add";
            this.b_lb_add.Size = new System.Drawing.Size(44, 23);
            this.b_lb_add.TabIndex = 29;
            this.b_lb_add.Text = "Add";
            this.b_lb_add.UseVisualStyleBackColor = true;
            this.b_lb_add.Click += new System.EventHandler(this.b_lb_add_Click);
            // 
            // b_lb_del
            // 
            this.b_lb_del.Location = new System.Drawing.Point(275, 43);
            this.b_lb_del.Name = "b_lb_del";
            this.b_lb_del.Size = new System.Drawing.Size(55, 23);
            this.b_lb_del.TabIndex = 30;
            this.b_lb_del.Text = "Remove";
            this.b_lb_del.UseVisualStyleBackColor = true;
            this.b_lb_del.Click += new System.EventHandler(this.b_lb_del_Click);
            // 
            // FromService
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(347, 369);
            this.Controls.Add(this.b_lb_del);
            this.Controls.Add(this.b_lb_add);
            this.Controls.Add(this.lb_access_u);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.cb_db);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.tb_p1);
            this.Controls.Add(this.tb_u1);
            this.Controls.Add(this.b_genpin);
            this.Controls.Add(this.cb_pin_mode);
            this.Controls.Add(this.tb_pin);
            this.Controls.Add(this.cb_telemote_adminonly);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.Savebutton);
            this.Controls.Add(this.cancelbutton);
            this.Controls.Add(this.applybutton);
            this.Controls.Add(this.cloudoffbutton);
            this.Controls.Add(this.cloudonbutton);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.displayoffbutton);
            this.Controls.Add(this.displayonbutton);
            this.Controls.Add(this.sftpoffbutton);
            this.Controls.Add(this.sftponbutton);
            this.Controls.Add(this.sshoffbutton);
            this.Controls.Add(this.sshonbutton);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FromService";
            this.ShowInTaskbar = false;
            this.Text = "Configure Telemote Services";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
