namespace TelemoteTray
{
    using System.Diagnostics;

    /// <summary>
    /// Controls the Telemote service and the Cloud login state.
    /// </summary>
    public static class TelemoteServices
    {
        /// <summary>
        /// Name of the Windows service.
        /// </summary>
        public const string SERVICE_NAME = "Telemote";

        /// <summary>
        /// Restart the service with Windows' net command, waiting for each step.
        /// </summary>
        public static void restartTelemoteService()
        {
            LogServices.log("Restarting Telemote Service.");
            runNet("stop " + SERVICE_NAME);
            runNet("start " + SERVICE_NAME);
        }

        private static void runNet(string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("net", arguments);
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            using (Process process = Process.Start(info))
            {
                process.WaitForExit();
            }
        }

        /// <summary>
        /// End the Cloud login.
        /// </summary>
        public static void onSuccessfullLogout()
        {
            FormMain.userLoggedIn = false;
            LogServices.log("Logged out of Cloud.");
        }
    }
}
