// Stand-in for Unity's JNI bridge (UnityEngine.AndroidJavaClass/AndroidJavaObject): a Java class name
// resolves to the C# class of that full name among the assemblies beside the program.
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal object target;

        static object Unwrap(object o) => o is AndroidJavaObject j ? j.target : o;

        static T Wrap<T>(object value) =>
            typeof(T) == typeof(AndroidJavaObject) && !(value is AndroidJavaObject) ? (T)(object)new AndroidJavaObject { target = value } : (T)value;

        internal Type type;

        protected object Call(string methodName, object[] args)
        {
            // Picks the first public static method with that name and argument count, whatever the
            // argument types; Unity's JNI bridge matches the Java method by a signature built from
            // the argument types.
            var m = type.GetMethods(BindingFlags.Public | BindingFlags.Static).First(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            return m.Invoke(null, args.Select(Unwrap).ToArray());
        }

        public void CallStatic(string methodName, params object[] args) => Call(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Wrap<T>(Call(methodName, args));

        public T GetStatic<T>(string fieldName)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
            var f = type.GetField(fieldName, flags);
            return Wrap<T>(f != null ? f.GetValue(null) : type.GetProperty(fieldName, flags).GetValue(null));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null)
                ?? Directory.GetFiles(AppContext.BaseDirectory, "*.dll").Select(Load).Select(a => a?.GetType(className)).FirstOrDefault(t => t != null)
                ?? throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        static Assembly Load(string path)
        {
            try { return Assembly.LoadFrom(path); } catch (Exception) { return null; }
        }
    }
}
