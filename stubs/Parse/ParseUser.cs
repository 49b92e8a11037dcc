// Stand-in for the Parse SDK's ParseUser (the SDK is not here): the logged-in user, a row of ParseServer's "_User" class.
using System.Threading.Tasks;

namespace Parse
{
    public class ParseUser : ParseObject
    {
        internal ParseUser() : base(ParseServer.UserClass)
        {
        }

        /// <summary>The user of the last successful LogInAsync; null when logged out.</summary>
        public static ParseUser CurrentUser
        {
            get { return ParseServer.CurrentUser; }
        }

        /// <summary>Faults with ParseException ObjectNotFound for an unknown user or a wrong password.</summary>
        public static Task<ParseUser> LogInAsync(string username, string password)
        {
            return ParseServer.Call(() => ParseServer.LogIn(username, password));
        }

        public static void LogOut()
        {
            ParseServer.CurrentUser = null;
        }
    }
}
