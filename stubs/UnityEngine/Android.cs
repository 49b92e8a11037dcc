// Stand-in for UnityEngine's Android bridge (Unity is not here): there is no Android device, so every use
// throws; the scripts reach it only when Application.isEditor is false, which it never is here.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw Absent();
        }

        public void Call(string methodName, params object[] args)
        {
            throw Absent();
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            throw Absent();
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            throw Absent();
        }

        public FieldType Get<FieldType>(string fieldName)
        {
            throw Absent();
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            throw Absent();
        }

        static Exception Absent()
        {
            return new InvalidOperationException("no Android device");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
