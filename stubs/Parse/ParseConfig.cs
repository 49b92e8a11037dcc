// Stand-in for the Parse SDK's ParseConfig (the SDK is not here): the parameters set on ParseServer, as last fetched.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseConfig
    {
        readonly Dictionary<string, object> parameters;

        internal ParseConfig(Dictionary<string, object> parameters)
        {
            this.parameters = parameters;
        }

        /// <summary>The config of the last GetAsync; empty before one.</summary>
        public static ParseConfig CurrentConfig
        {
            get { return ParseServer.CurrentConfig; }
        }

        public static Task<ParseConfig> GetAsync()
        {
            return ParseServer.Call(() => ParseServer.FetchConfig());
        }

        /// <summary>False when the key is not set or its value is not a T.</summary>
        public bool TryGetValue<T>(string key, out T result)
        {
            object value;
            if (parameters.TryGetValue(key, out value) && value is T)
            {
                result = (T)value;
                return true;
            }
            result = default(T);
            return false;
        }
    }
}
