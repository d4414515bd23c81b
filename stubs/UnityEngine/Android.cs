// Stand-in for the Unity engine: Android Java bridge (no JVM here; every call is only printed).
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected string className;
        internal AndroidJavaObject() { }
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Debug.Log($"AndroidJavaObject: new {className}({Args(args)})");
        }
        protected static string Args(object[] args) => args == null ? "" : string.Join(", ", args);
        protected T Value<T>(string what)
        {
            Debug.Log("AndroidJava: " + what);
            // Every value read here is the default (null, 0, false) except AndroidJavaObject, a
            // placeholder named after the call; Unity reads them through JNI.
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject { className = what } : default(T);
        }
        public T GetStatic<T>(string fieldName) => Value<T>($"{className}.{fieldName}");
        public void CallStatic(string methodName, params object[] args) => Value<object>($"{className}.{methodName}({Args(args)})");
        public void Call(string methodName, params object[] args) => Value<object>($"{className}.{methodName}({Args(args)})");
        public override string ToString() => className;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            this.className = className;
            Debug.Log("AndroidJavaClass: " + className);
        }
    }
}
