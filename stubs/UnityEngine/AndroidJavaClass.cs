// Stand-in for Unity's UnityEngine.AndroidJavaClass (engine stand-in): calls the C# class in the Stubs assembly named as the Java class.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaClass
    {
        private readonly string m_className;
        private readonly Type m_type;

        public AndroidJavaClass(string className)
        {
            m_className = className;
            m_type = FindType(className);
        }

        private static Type FindType(string fullName)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = asm.GetType(fullName, false);
                if (t != null) return t;
            }
            try { return Assembly.Load(new AssemblyName("Stubs")).GetType(fullName, false); }
            catch (Exception) { return null; }
        }

        public void CallStatic(string methodName, params object[] args) => Invoke(methodName, args);

        public T CallStatic<T>(string methodName, params object[] args)
        {
            object r = Invoke(methodName, args);
            if (r == null) return default;
            if (r is T t) return t;
            try { return (T)Convert.ChangeType(r, typeof(T), System.Globalization.CultureInfo.InvariantCulture); }
            catch (Exception)
            {
                Debug.LogError($"AndroidJavaClass: {m_className}.{methodName} returned {r.GetType().Name}, not {typeof(T).Name}");
                return default;
            }
        }

        private object Invoke(string methodName, object[] args)
        {
            args ??= Array.Empty<object>();
            // A class or static method that cannot be found is only logged here, and the call then
            // yields null (default for CallStatic<T>), whereas Unity on Android throws an
            // AndroidJavaException, for a missing class already in the constructor.
            if (m_type == null)
            {
                Debug.LogError($"AndroidJavaClass: class not found: {m_className} (calling {methodName})");
                return null;
            }
            var candidates = m_type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .Where(m => m.Name == methodName && m.GetParameters().Length == args.Length).ToArray();
            if (candidates.Length == 0)
            {
                Debug.LogError($"AndroidJavaClass: no static method {m_className}.{methodName} taking {args.Length} argument(s)");
                return null;
            }
            MethodInfo method = candidates.FirstOrDefault(m => m.GetParameters().Select((p, i) => Fits(args[i], p.ParameterType)).All(ok => ok))
                ?? candidates[0];
            var ps = method.GetParameters();
            var converted = new object[args.Length];
            for (int i = 0; i < args.Length; i++) converted[i] = ConvertArg(args[i], ps[i].ParameterType);
            try { return method.Invoke(null, converted); }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private static bool Fits(object a, Type t) => a == null ? !t.IsValueType : t.IsInstanceOfType(a);

        private static object ConvertArg(object a, Type t)
        {
            if (a == null || t.IsInstanceOfType(a)) return a;
            if (t.IsArray && a is Array src)
            {
                var et = t.GetElementType();
                var dst = Array.CreateInstance(et, src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(ConvertArg(src.GetValue(i), et), i);
                return dst;
            }
            if (t == typeof(string)) return Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture);
            if (t.IsEnum) return Enum.ToObject(t, a);
            return Convert.ChangeType(a, t, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
