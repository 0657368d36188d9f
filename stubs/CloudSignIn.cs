// Stand-in for the Cloud sign-in service, which is not rebuilt here: it accepts a filled user name
// and password, and refuses otherwise.
namespace TelemoteTray
{
    public static class CloudSignIn
    {
        public static bool login(string user, string password)
        {
            return !string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(password);
        }
    }
}
