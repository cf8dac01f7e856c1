// Stand-in for the Android device bridge (UnityEngine.AndroidJavaClass and AndroidJavaObject). No Java
// runs: each object keeps the text of the calls made on it, and a call that returns nothing (such as
// startActivity) is logged with that text.
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        string text;

        public AndroidJavaObject(string className, params object[] args) { text = className + Args(args); }

        static string Args(object[] args) => args.Length == 0 ? "" : "(" + string.Join(", ", args.Select(a => "" + a)) + ")";

        static T Make<T>(string text) =>
            typeof(T) == typeof(string) ? (T)(object)text : (T)(object)new AndroidJavaObject(text);

        public T Call<T>(string methodName, params object[] args)
        {
            text += "." + methodName + Args(args);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)this : Make<T>(text);
        }

        public void Call(string methodName, params object[] args) => Debug.Log(text + "." + methodName + Args(args));
        public T GetStatic<T>(string fieldName) => Make<T>(text + "." + fieldName);
        public T CallStatic<T>(string methodName, params object[] args) => Make<T>(text + "." + methodName + Args(args));
        public override string ToString() => text;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
