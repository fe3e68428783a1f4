// Stand-in for UnityEngine's AndroidJavaClass / AndroidJavaObject: no Java here, so each call prints
// "[Android] class.method(args)" and returns a value that lets the caller go on. Written from this
// project's callers (installNormal, callPhone, currentActivity).
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : System.IDisposable
	{
		internal readonly string className;

		public AndroidJavaObject (string className, params object[] args)
		{
			this.className = className;
			log ("<init>", args);
		}
		internal AndroidJavaObject (string className, bool quiet) => this.className = className;

		protected void log (string member, object[] args) =>
			Player.Log ("[Android] " + className + "." + member + (args == null ? "" : "(" + string.Join (", ", args.Select (format)) + ")"));
		static string format (object a) => a is string s ? "\"" + s + "\"" : a is AndroidJavaObject o ? o.className : a?.ToString () ?? "null";

		// 取回 Java 对象时给一个以 "类.成员" 为名的替身，其余类型给默认值
		protected T result<T> (string member) => typeof (T) == typeof (AndroidJavaObject) ? (T)(object)new AndroidJavaObject (className + "." + member, true)
			: typeof (T) == typeof (string) ? (T)(object)"" : default (T);

		public void Call (string method, params object[] args) => log (method, args);
		public T Call<T> (string method, params object[] args)
		{
			log (method, args);
			return result<T> (method);
		}
		public void CallStatic (string method, params object[] args) => log (method, args);
		public T CallStatic<T> (string method, params object[] args)
		{
			log (method, args);
			return result<T> (method);
		}
		public T GetStatic<T> (string field)
		{
			log (field, null);
			return result<T> (field);
		}
		public void Dispose () { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass (string className) : base (className, true) { }
	}
}
