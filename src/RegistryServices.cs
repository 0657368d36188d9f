namespace TelemoteTray
{
    using Microsoft.Win32;

    /// <summary>
    /// Reads and writes the settings that the Telemote service reads, under HKEY_LOCAL_MACHINE.
    /// </summary>
    public static class RegistryServices
    {
        /// <summary>
        /// Telemote settings, the tray's On/Off values among them.
        /// </summary>
        public const string TELEMOTE_KEY = @"SOFTWARE\Telemote";

        /// <summary>
        /// Users allowed in "Limit to Users" mode: one value a user, holding its encrypted password.
        /// </summary>
        public const string TELEMOTE_KEY_USERS = @"SOFTWARE\Telemote\Users";

        /// <summary>
        /// The tray's On/Off values live with the other Telemote settings, where the dialog reads them.
        /// </summary>
        public const string TRAY_KEY = TELEMOTE_KEY;

        /// <summary>
        /// Settings of the SSH server.
        /// </summary>
        public const string SSHD_KEY = @"SOFTWARE\Telemote\sshd";

        /// <summary>
        /// Stored string, or null when the key or the value is missing.
        /// </summary>
        public static string read(string key, string name)
        {
            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(key))
            {
                return rk == null ? null : rk.GetValue(name) as string;
            }
        }

        /// <summary>
        /// Store a string, creating the key when it is missing.
        /// </summary>
        public static void write(string key, string name, string value)
        {
            using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(key))
            {
                rk.SetValue(name, value);
            }
        }

        /// <summary>
        /// Names of the users stored under the key, or null when the key does not exist.
        /// </summary>
        public static string[] readsubkeys(string key)
        {
            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(key))
            {
                return rk == null ? null : rk.GetValueNames();
            }
        }

        /// <summary>
        /// Decrypted password of a stored user.
        /// </summary>
        public static string readPassword(string key, string name)
        {
            return FendezoDP.FendezoDecrypt(read(key, name));
        }

        /// <summary>
        /// Remove a stored user. Throws when the key or the user is missing.
        /// </summary>
        public static void delkey(string key, string name)
        {
            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(key, true))
            {
                rk.DeleteValue(name);
            }
        }
    }
}
