// Stand-in for the game's Parse server (the hosted backend is not here): an in-memory store per run, plus the admin's side for hosts and tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
    /// <summary>
    /// The game's server. The SDK stand-in hands it each request in call order; requests run one at a
    /// time on the thread pool, so answers (and the continuations on them) arrive off the main thread.
    /// The public members are the server admin's side: hosts and tests call them, the game never does.
    /// </summary>
    public static class ParseServer
    {
        internal const string UserClass = "_User";

        static readonly object gate = new object();
        static Task queue = Task.CompletedTask;
        static Dictionary<string, List<Dictionary<string, object>>> classes = new Dictionary<string, List<Dictionary<string, object>>>();
        static Dictionary<string, object> parameters = new Dictionary<string, object>();
        static List<KeyValuePair<string, IDictionary<string, string>>> events = new List<KeyValuePair<string, IDictionary<string, string>>>();
        static ParseConfig currentConfig = new ParseConfig(new Dictionary<string, object>());
        static ParseUser currentUser;
        static int lastId;

        /// <summary>
        /// Admin: waits for requests in flight, then starts a fresh store: no rows, no current user,
        /// no config parameters, no analytics events.
        /// </summary>
        public static void Reset()
        {
            Task pending;
            lock (gate)
            {
                pending = queue;
            }
            Task.WaitAny(pending);
            lock (gate)
            {
                queue = Task.CompletedTask;
                classes.Clear();
                parameters.Clear();
                events.Clear();
                currentConfig = new ParseConfig(new Dictionary<string, object>());
                currentUser = null;
                lastId = 0;
            }
        }

        /// <summary>Admin: sets a config parameter; clients see it after their next ParseConfig.GetAsync.</summary>
        public static void SetConfig(string key, object value)
        {
            lock (gate)
            {
                parameters[key] = value;
            }
        }

        /// <summary>Admin: the analytics events received so far (name, dimensions), oldest first.</summary>
        public static IList<KeyValuePair<string, IDictionary<string, string>>> Events
        {
            get
            {
                lock (gate)
                {
                    return events.ToArray();
                }
            }
        }

        /// <summary>Admin: copies of the stored rows of a class ("_User" for users), in creation order.</summary>
        public static IList<ParseObject> Objects(string className)
        {
            lock (gate)
            {
                return Rows(className).ConvertAll(row => Load(className, row));
            }
        }

        /// <summary>Queues a request: it runs after every earlier one, on the thread pool, under the store's lock.</summary>
        internal static Task<T> Call<T>(Func<T> request)
        {
            lock (gate)
            {
                Task<T> answer = queue.ContinueWith(previous =>
                {
                    lock (gate)
                    {
                        return request();
                    }
                }, TaskScheduler.Default);
                queue = answer;
                return answer;
            }
        }

        internal static ParseUser CurrentUser
        {
            get
            {
                lock (gate)
                {
                    return currentUser;
                }
            }
            set
            {
                lock (gate)
                {
                    currentUser = value;
                }
            }
        }

        internal static ParseConfig CurrentConfig
        {
            get
            {
                lock (gate)
                {
                    return currentConfig;
                }
            }
        }

        // The requests below run inside Call, under the lock.

        internal static object Save(ParseObject obj, Dictionary<string, object> fields)
        {
            Dictionary<string, object> row = obj.ObjectId == null ? null : Find(obj.ClassName, obj.ObjectId);
            if (row == null)
            {
                if (obj.ObjectId != null)
                    throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found.");
                row = new Dictionary<string, object>();
                row["objectId"] = (++lastId).ToString("D10");
                Rows(obj.ClassName).Add(row);
                obj.ObjectId = (string)row["objectId"];
            }
            foreach (KeyValuePair<string, object> field in fields)
                row[field.Key] = field.Value;
            return null;
        }

        internal static object Delete(ParseObject obj)
        {
            Dictionary<string, object> row = Find(obj.ClassName, obj.ObjectId);
            if (row == null)
                throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found.");
            Rows(obj.ClassName).Remove(row);
            return null;
        }

        /// <summary>Rows whose fields equal every constraint, sorted ascending by orderKey when given (missing values first).</summary>
        internal static List<ParseObject> Query(string className, List<KeyValuePair<string, object>> constraints, string orderKey)
        {
            List<Dictionary<string, object>> found = Rows(className).FindAll(row => constraints.TrueForAll(c => Same(Field(row, c.Key), c.Value)));
            IEnumerable<Dictionary<string, object>> ordered = found;
            if (orderKey != null)
                ordered = found.OrderBy(row => Field(row, orderKey), Comparer<object>.Create(Compare));
            List<ParseObject> results = new List<ParseObject>();
            foreach (Dictionary<string, object> row in ordered)
                results.Add(Load(className, row));
            return results;
        }

        internal static ParseUser LogIn(string username, string password)
        {
            Dictionary<string, object> row = Rows(UserClass).Find(r => Same(Field(r, "username"), username));
            if (row == null || !Same(Field(row, "password"), password))
                throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Invalid username/password.");
            ParseUser user = (ParseUser)Load(UserClass, row);
            user.Forget("password");
            currentUser = user;
            return user;
        }

        /// <summary>The game's cloud code. SignUp creates a user from the fields sent (it does not log in).</summary>
        internal static Dictionary<string, object> Run(string function, IDictionary<string, object> fields)
        {
            if (function != "SignUp")
                throw new ParseException(ParseException.ErrorCode.ScriptFailed, "Invalid function: \"" + function + "\"");
            Dictionary<string, object> result = new Dictionary<string, object>();
            object username;
            fields.TryGetValue("username", out username);
            if (Rows(UserClass).Exists(r => Same(Field(r, "username"), username)))
            {
                result["code"] = (int)ParseException.ErrorCode.UsernameTaken;
                result["message"] = "Account already exists for this username.";
                return result;
            }
            Dictionary<string, object> row = new Dictionary<string, object>(fields);
            row["objectId"] = (++lastId).ToString("D10");
            Rows(UserClass).Add(row);
            return result;
        }

        internal static object Track(string name, IDictionary<string, string> dimensions)
        {
            events.Add(new KeyValuePair<string, IDictionary<string, string>>(name, dimensions ?? new Dictionary<string, string>()));
            return null;
        }

        internal static ParseConfig FetchConfig()
        {
            currentConfig = new ParseConfig(new Dictionary<string, object>(parameters));
            return currentConfig;
        }

        static List<Dictionary<string, object>> Rows(string className)
        {
            List<Dictionary<string, object>> rows;
            if (!classes.TryGetValue(className, out rows))
            {
                rows = new List<Dictionary<string, object>>();
                classes[className] = rows;
            }
            return rows;
        }

        static Dictionary<string, object> Find(string className, string objectId)
        {
            return Rows(className).Find(row => (string)row["objectId"] == objectId);
        }

        static object Field(Dictionary<string, object> row, string key)
        {
            object value;
            row.TryGetValue(key, out value);
            return value;
        }

        /// <summary>A client's copy of a row: a new object, so client edits stay local until saved.</summary>
        static ParseObject Load(string className, Dictionary<string, object> row)
        {
            ParseObject obj = className == UserClass ? new ParseUser() : new ParseObject(className);
            obj.ObjectId = (string)row["objectId"];
            foreach (KeyValuePair<string, object> field in row)
            {
                if (field.Key != "objectId")
                    obj[field.Key] = field.Value;
            }
            return obj;
        }

        // Numbers compare by value whatever their type (as in the server's JSON); other values by Equals.
        static bool Same(object a, object b)
        {
            if (IsNumber(a) && IsNumber(b))
                return Convert.ToDouble(a) == Convert.ToDouble(b);
            return Equals(a, b);
        }

        static int Compare(object a, object b)
        {
            if (a == null || b == null)
                return (a == null ? 0 : 1) - (b == null ? 0 : 1);
            if (IsNumber(a) && IsNumber(b))
                return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
            return string.CompareOrdinal(Convert.ToString(a), Convert.ToString(b));
        }

        static bool IsNumber(object value)
        {
            return value is int || value is long || value is float || value is double;
        }
    }
}
