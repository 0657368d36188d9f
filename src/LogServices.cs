namespace TelemoteTray
{
    using System;
    using System.IO;

    /// <summary>
    /// Appends dated lines to TelemoteTray.log, beside the program.
    /// </summary>
    public static class LogServices
    {
        public static void log(string message)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TelemoteTray.log");
            File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
        }
    }
}
