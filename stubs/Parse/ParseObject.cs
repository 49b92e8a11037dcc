// Stand-in for the Parse SDK's ParseObject (the SDK is not here): a client-side row of a class, saved to ParseServer.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseObject
    {
        readonly Dictionary<string, object> fields = new Dictionary<string, object>();
        volatile string objectId;

        public ParseObject(string className)
        {
            ClassName = className;
        }

        public string ClassName { get; private set; }

        /// <summary>Null until the first save completes.</summary>
        public string ObjectId
        {
            get { return objectId; }
            internal set { objectId = value; }
        }

        /// <summary>As in the SDK, reading a key that is not set throws KeyNotFoundException.</summary>
        public object this[string key]
        {
            get
            {
                lock (fields)
                {
                    return fields[key];
                }
            }
            set
            {
                lock (fields)
                {
                    fields[key] = value;
                }
            }
        }

        /// <summary>Sends the fields as they are now; the server creates the row or updates it.</summary>
        public Task SaveAsync()
        {
            Dictionary<string, object> copy;
            lock (fields)
            {
                copy = new Dictionary<string, object>(fields);
            }
            return ParseServer.Call(() => ParseServer.Save(this, copy));
        }

        public Task DeleteAsync()
        {
            return ParseServer.Call(() => ParseServer.Delete(this));
        }

        public static ParseQuery<ParseObject> GetQuery(string className)
        {
            return new ParseQuery<ParseObject>(className);
        }

        internal void Forget(string key)
        {
            lock (fields)
            {
                fields.Remove(key);
            }
        }
    }
}
