/*
 * Each test opens the services dialog and presses its buttons and edits its fields by control
 * name. It then checks what the dialog stored in the registry, what it logged, how it changed the
 * main window's mode and the login flag, and which net calls it made. The static constructor
 * points the registry and the net log at temporary paths once. Each test's constructor clears them
 * and shows a new main window, so every test starts with no Telemote settings, no net calls and no
 * Cloud login. Login dialogs are answered from a timer while the click on Apply is still running.
 */
namespace TelemoteTray.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using Xunit;

    /// <summary>
    /// Drives the services dialog through its controls, on a registry of its own and with the
    /// stand-in net command of stubs/ first on PATH.
    /// </summary>
    public class FromServiceTests
    {
        /// <summary>
        /// The tests expect one line per net call here, with its arguments, such as stop Telemote;
        /// the path is passed on through NET_LOG.
        /// </summary>
        static readonly string netLog = Path.Combine(Path.GetTempPath(), "telemote-tests-net.log");

        static FromServiceTests()
        {
            // A new Guid names the directory, so separate runs do not share registry contents.
            string registry = Path.Combine(Path.GetTempPath(), "telemote-tests-" + Guid.NewGuid());
            // Mono keeps its registry under this path, and it is set before any instance
            // constructor touches Registry.LocalMachine.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
            Environment.SetEnvironmentVariable("NET_LOG", netLog);
            // Resolved four directories up from the test output directory.
            string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
            // Prepended so that the command net is found in stubs before the system one.
            Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        FormMain main;

        public FromServiceTests()
        {
            // Passing false means no exception when the key is absent, and the tree delete also
            // removes the Users and sshd keys beneath it.
            Registry.LocalMachine.DeleteSubKeyTree(RegistryServices.TELEMOTE_KEY, false);
            File.Delete(netLog);
            // The flag is static and would otherwise carry over from the previous test.
            FormMain.userLoggedIn = false;
            // The new window takes FormMain's static window field, so mode changes show on the
            // label that Mode reads.
            main = new FormMain();
            main.Show();
        }

        static FromService Open()
        {
            FromService form = new FromService();
            // PerformClick raises Click only when the button can be selected, which needs a
            // visible, enabled control. That is why the forms are shown, and why a click on a
            // disabled button does nothing.
            form.Show();
            return form;
        }

        static T Get<T>(Form form, string name) where T : Control
        {
            // Controls[name] searches direct children only and gives null for an unknown name, so
            // a wrong name fails at first use.
            return (T)form.Controls[name];
        }

        static void Click(Form form, string name)
        {
            Get<Button>(form, name).PerformClick();
        }

        static string Read(string name)
        {
            return RegistryServices.read(RegistryServices.TELEMOTE_KEY, name);
        }

        static string NetCalls()
        {
            // No file means no net call, giving an empty string; Trim drops the final line break
            // so the expected text needs none.
            return File.Exists(netLog) ? File.ReadAllText(netLog).Trim() : "";
        }

        string Mode()
        {
            // Reads the label that setUIInLANState and setUIInCloudState rewrite.
            return main.Controls["modelabel"].Text;
        }

        /// <summary>
        /// Runs act on the login form once Apply has opened it.
        /// </summary>
        static void OnLogin(Action<Form> act)
        {
            // A Windows Forms timer ticks on the UI thread only while messages are pumped, so act
            // can only run during the click on Apply if that click waits in a message loop, as a
            // modal login dialog does.
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += (s, e) =>
            {
                // Waits for a login form that is actually shown.
                Form login = Application.OpenForms.OfType<LoginForm>().FirstOrDefault(f => f.Visible);
                if (login != null)
                {
                    // Stopped before act so that act runs once, even if act itself pumps messages
                    // while further ticks fall due.
                    timer.Stop();
                    act(login);
                }
            };
            timer.Start();
        }

        [Fact]
        public void OpensShowingStoredSettings()
        {
            // The stored ssh is NO and display is lower-case yes; the expected buttons below show
            // that the dialog reads them regardless of case. Unset sftp counts as on and unset
            // cloud as off.
            RegistryServices.write(RegistryServices.TELEMOTE_KEY, "ssh", "NO");
            RegistryServices.write(RegistryServices.TELEMOTE_KEY, "display", "yes");
            RegistryServices.write(RegistryServices.TELEMOTE_KEY, "telemote_access", "users");
            RegistryServices.write(RegistryServices.TELEMOTE_KEY, "pin_mode", "Pin Only");
            // The PIN is stored encrypted, and the text box is expected to show it decrypted as
            // 4711.
            RegistryServices.write(RegistryServices.TELEMOTE_KEY, "Pin", FendezoDP.FendezoEncrypt("4711"));
            RegistryServices.write(RegistryServices.TELEMOTE_KEY, "logonaccess", "Limit to Users");
            RegistryServices.write(RegistryServices.TELEMOTE_KEY_USERS, "bob", FendezoDP.FendezoEncrypt("secret"));

            FromService form = Open();
            // In each pair, the enabled button is the one that switches away from the stored
            // state.
            Assert.True(Get<Button>(form, "sshonbutton").Enabled);
            Assert.False(Get<Button>(form, "sshoffbutton").Enabled);
            Assert.True(Get<Button>(form, "sftpoffbutton").Enabled);
            Assert.True(Get<Button>(form, "displayoffbutton").Enabled);
            Assert.True(Get<Button>(form, "cloudonbutton").Enabled);
            Assert.False(Get<CheckBox>(form, "cb_telemote_adminonly").Checked);
            Assert.Equal("Pin Only", Get<ComboBox>(form, "cb_pin_mode").SelectedItem);
            Assert.Equal("4711", Get<TextBox>(form, "tb_pin").Text);
            Assert.Equal("Limit to Users", Get<ComboBox>(form, "cb_db").SelectedItem);
            Assert.Equal(new object[] { "bob" }, Get<ListBox>(form, "lb_access_u").Items.Cast<object>());
            form.Close();
        }

        [Fact]
        public void SaveStoresServiceStatesAndCancelStoresNothing()
        {
            FromService form = Open();
            Click(form, "sshoffbutton");
            Click(form, "sftpoffbutton");
            Click(form, "Savebutton");
            form.Close();
            Assert.Equal("NO", Read("ssh"));
            Assert.Equal("NO", Read("sftp"));
            // Display was never touched but is still expected as YES, so Save writes unchanged
            // pairs too, in upper case.
            Assert.Equal("YES", Read("display"));
            // The sshd values are lower-case; with SSH and SFTP both off, all three are expected
            // to be no.
            Assert.Equal("no", RegistryServices.read(RegistryServices.SSHD_KEY, "AllowShellAccess"));
            Assert.Equal("no", RegistryServices.read(RegistryServices.SSHD_KEY, "AllowSFTPSubSystems"));
            Assert.Equal("no", RegistryServices.read(RegistryServices.SSHD_KEY, "AllowSCPSubSystems"));
            // The program log sits beside the program and is not cleared between tests, so only
            // containment is checked.
            Assert.Contains("Mark SSH Off.", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TelemoteTray.log")));

            form = Open();
            Assert.True(Get<Button>(form, "sshonbutton").Enabled);
            Assert.True(Get<Button>(form, "sftponbutton").Enabled);
            Click(form, "sshonbutton");
            Click(form, "displayoffbutton");
            // Cancel must leave the registry as the first Save left it, despite the two clicks.
            Click(form, "cancelbutton");
            Assert.Equal("NO", Read("ssh"));
            Assert.Equal("YES", Read("display"));
        }

        [Fact]
        public void PinAndAdminOnlyAreSavedWithThePinEncrypted()
        {
            FromService form = Open();
            Get<CheckBox>(form, "cb_telemote_adminonly").Checked = false;
            Get<ComboBox>(form, "cb_pin_mode").SelectedItem = "Pin";
            Click(form, "b_genpin");
            string pin = Get<TextBox>(form, "tb_pin").Text;
            Assert.Matches("^[0-9]{6}$", pin);
            Click(form, "Savebutton");
            form.Close();
            Assert.Equal("users", Read("telemote_access"));
            // The stored PIN must differ from the plain six digits because it is kept encrypted.
            Assert.NotEqual(pin, Read("Pin"));

            form = Open();
            Assert.False(Get<CheckBox>(form, "cb_telemote_adminonly").Checked);
            Assert.Equal(pin, Get<TextBox>(form, "tb_pin").Text);
            Get<ComboBox>(form, "cb_pin_mode").SelectedItem = "No Pin";
            Click(form, "Savebutton");
            form.Close();
            // Saving in No Pin mode stores an empty PIN rather than removing the value.
            Assert.Equal("", Read("Pin"));
        }

        [Fact]
        public void UsersAreAddedShownAndRemoved()
        {
            FromService form = Open();
            Get<ComboBox>(form, "cb_db").SelectedItem = "Limit to Users";
            ListBox users = Get<ListBox>(form, "lb_access_u");
            foreach (string name in new[] { "ann", "bob" })
            {
                Get<TextBox>(form, "tb_u1").Text = name;
                Get<TextBox>(form, "tb_p1").Text = name + "-pw";
                Click(form, "b_lb_add");
            }
            // Checked before Save: the stored value for bob, if there is one, is not the plain
            // password.
            Assert.NotEqual("bob-pw", RegistryServices.read(RegistryServices.TELEMOTE_KEY_USERS, "bob"));
            Click(form, "Savebutton");
            form.Close();

            form = Open();
            users = Get<ListBox>(form, "lb_access_u");
            Assert.Equal(new object[] { "ann", "bob" }, users.Items.Cast<object>());
            // Choosing the mode again enables Remove with no user selected; it changes nothing.
            Get<ComboBox>(form, "cb_db").SelectedItem = "Windows AD";
            Get<ComboBox>(form, "cb_db").SelectedItem = "Limit to Users";
            Click(form, "b_lb_del");
            Assert.Equal(2, users.Items.Count);
            Assert.NotNull(RegistryServices.read(RegistryServices.TELEMOTE_KEY_USERS, "ann"));

            users.SelectedItem = "ann";
            // Selecting a user is expected to fill the password box with that user's decrypted
            // password.
            Assert.Equal("ann-pw", Get<TextBox>(form, "tb_p1").Text);
            Click(form, "b_lb_del");
            Click(form, "Savebutton");
            form.Close();
            // After Remove and Save, the user's value is gone from the Users key.
            Assert.Null(RegistryServices.read(RegistryServices.TELEMOTE_KEY_USERS, "ann"));

            form = Open();
            Assert.Equal(new object[] { "bob" }, Get<ListBox>(form, "lb_access_u").Items.Cast<object>());
            form.Close();
        }

        [Fact]
        public void ApplyRestartsTheServiceOnlyWhenDisplayChanged()
        {
            FromService form = Open();
            Click(form, "sshoffbutton");
            Click(form, "applybutton");
            // Apply saves and closes the dialog; an SSH change alone makes no net call.
            Assert.True(form.IsDisposed);
            Assert.Equal("NO", Read("ssh"));
            Assert.Equal("", NetCalls());

            form = Open();
            Click(form, "displayoffbutton");
            Click(form, "applybutton");
            Assert.Equal("NO", Read("display"));
            // A display change makes Apply restart the service, stop first, then start.
            Assert.Equal("stop Telemote\nstart Telemote", NetCalls());
        }

        [Fact]
        public void CloudOnLogsInAndRestarts()
        {
            FromService form = Open();
            Click(form, "cloudonbutton");
            // Registered before the click, since the click on Apply does not return until the
            // login dialog has closed.
            OnLogin(login =>
            {
                Get<TextBox>(login, "tb_user").Text = "ann";
                Get<TextBox>(login, "tb_password").Text = "pw";
                Click(login, "loginbutton");
            });
            Click(form, "applybutton");
            Assert.True(FormMain.userLoggedIn);
            Assert.Equal("Mode: Cloud", Mode());
            Assert.Equal("YES", Read("cloud"));
            Assert.Equal("stop Telemote\nstart Telemote", NetCalls());
        }

        [Fact]
        public void RefusedLoginThenCancelStaysInLANMode()
        {
            FromService form = Open();
            Click(form, "cloudonbutton");
            string status = null;
            bool openAfterRefusal = false;
            OnLogin(login =>
            {
                Get<TextBox>(login, "tb_user").Text = "ann";
                Click(login, "loginbutton");
                // The password stays empty, so CloudSignIn.login refuses. The status and
                // visibility are captured here and asserted after Apply returns.
                status = login.Controls["statuslabel"].Text;
                openAfterRefusal = login.Visible;
                Click(login, "cancelbutton");
            });
            Click(form, "applybutton");
            Assert.Equal("Login failed.", status);
            Assert.True(openAfterRefusal);
            Assert.False(FormMain.userLoggedIn);
            Assert.Equal("Mode: LAN", Mode());
            // A cancelled login must not switch modes or restart the service.
            Assert.Equal("", NetCalls());
        }

        [Fact]
        public void ApplyKeepsTheCloudLoginAndCloudOffLogsOutAndRestarts()
        {
            // Starts as if already logged in to Cloud, with the label showing Cloud.
            RegistryServices.write(RegistryServices.TELEMOTE_KEY, "cloud", "YES");
            FormMain.userLoggedIn = true;
            FormMain.setUIInCloudState();
            FromService form = Open();
            Click(form, "applybutton");
            Assert.True(FormMain.userLoggedIn);
            Assert.Equal("Mode: Cloud", Mode());
            // Apply with no change keeps the login and makes no net call, so the net log later
            // holds only the restart caused by Cloud off.
            Assert.Equal("", NetCalls());

            form = Open();
            Assert.True(Get<Button>(form, "cloudoffbutton").Enabled);
            Click(form, "cloudoffbutton");
            Click(form, "applybutton");
            Assert.False(FormMain.userLoggedIn);
            Assert.Equal("Mode: LAN", Mode());
            Assert.Equal("NO", Read("cloud"));
            Assert.Equal("stop Telemote\nstart Telemote", NetCalls());
        }

        [Fact]
        public void EachOnOffPairHasItsOwnChangeBit()
        {
            FromService form = Open();
            Click(form, "displayoffbutton");
            // Switching back clears that pair's change, so nothing is pending and both Save and
            // Apply stay disabled.
            Click(form, "displayonbutton");
            Assert.False(Get<Button>(form, "Savebutton").Enabled);
            Assert.False(Get<Button>(form, "applybutton").Enabled);

            Click(form, "sshoffbutton");
            Click(form, "sftpoffbutton");
            Click(form, "displayoffbutton");
            // Three separate changes, each tracked on its own, enable Save and Apply, and all
            // three are saved.
            Assert.True(Get<Button>(form, "Savebutton").Enabled);
            Assert.True(Get<Button>(form, "applybutton").Enabled);
            Click(form, "Savebutton");
            form.Close();
            Assert.Equal("NO", Read("ssh"));
            Assert.Equal("NO", Read("sftp"));
            Assert.Equal("NO", Read("display"));
        }
    }
}
