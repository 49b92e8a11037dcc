// Stand-in for the Parse SDK's ParseQuery<T> (the SDK is not here): equality constraints and one sort key, run on ParseServer.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
    /// <summary>Immutable as in the SDK: each Where/OrderBy returns a new query.</summary>
    public class ParseQuery<T> where T : ParseObject
    {
        readonly string className;
        readonly List<KeyValuePair<string, object>> constraints;
        readonly string orderKey;

        internal ParseQuery(string className) : this(className, new List<KeyValuePair<string, object>>(), null)
        {
        }

        ParseQuery(string className, List<KeyValuePair<string, object>> constraints, string orderKey)
        {
            this.className = className;
            this.constraints = constraints;
            this.orderKey = orderKey;
        }

        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            List<KeyValuePair<string, object>> more = new List<KeyValuePair<string, object>>(constraints);
            more.Add(new KeyValuePair<string, object>(key, value));
            return new ParseQuery<T>(className, more, orderKey);
        }

        /// <summary>Ascending by key (numbers by value, missing values first); replaces an earlier order.</summary>
        public ParseQuery<T> OrderBy(string key)
        {
            return new ParseQuery<T>(className, constraints, key);
        }

        public Task<IEnumerable<T>> FindAsync()
        {
            return ParseServer.Call(() => (IEnumerable<T>)ParseServer.Query(className, constraints, orderKey).ConvertAll(row => (T)row));
        }

        /// <summary>Faults with ParseException ObjectNotFound when nothing matches, as the SDK does.</summary>
        public Task<T> FirstAsync()
        {
            return ParseServer.Call(() =>
            {
                List<ParseObject> found = ParseServer.Query(className, constraints, orderKey);
                if (found.Count == 0)
                    throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No results matched the query.");
                return (T)found[0];
            });
        }
    }
}
