namespace TelemoteTray
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Encrypts the stored PIN and passwords with the machine's data protection, as Base64 text.
    /// </summary>
    public static class FendezoDP
    {
        public static string FendezoEncrypt(string text)
        {
            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, DataProtectionScope.LocalMachine);
            return Convert.ToBase64String(data);
        }

        public static string FendezoDecrypt(string text)
        {
            byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(text), null, DataProtectionScope.LocalMachine);
            return Encoding.UTF8.GetString(data);
        }
    }
}
