// Stand-in for the Parse SDK's ParseCloud (the SDK is not here): calls the game's cloud code, run by ParseServer.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
    public static class ParseCloud
    {
        /// <summary>
        /// The game has one function, "SignUp": it answers an empty result, or {"code": 202} when the
        /// user name is taken. Another name faults with ScriptFailed.
        /// </summary>
        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
        {
            Dictionary<string, object> copy = new Dictionary<string, object>(parameters);
            return ParseServer.Call(() => (T)(object)ParseServer.Run(name, copy));
        }
    }
}
