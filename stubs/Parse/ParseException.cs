// Stand-in for the Parse SDK's ParseException (the SDK is not here): the error a faulted Parse task holds.
using System;

namespace Parse
{
    public class ParseException : Exception
    {
        /// <summary>Parse's error numbers (only those used here; the game prints the names).</summary>
        public enum ErrorCode
        {
            ConnectionFailed = 100,
            ObjectNotFound = 101,
            ScriptFailed = 141,
            UsernameTaken = 202
        }

        internal ParseException(ErrorCode code, string message) : base(message)
        {
            Code = code;
        }

        public ErrorCode Code { get; private set; }
    }
}
