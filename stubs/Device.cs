// Stand-in for the Android device behind Unity's Java bridge: nothing runs on a device here. Each call
// is recorded as text so the share intent can be seen; an object result is a new AndroidJavaObject
// named after the call, a string result is the name of what was asked.
using System.Collections.Generic;

namespace UnityEngine {

	public class AndroidJavaObject {
		public static readonly List<string> calls = new List<string>();
		readonly string description;

		public AndroidJavaObject(string className, params object[] args) {
			description = args.Length == 0 ? className : className + "(" + string.Join(", ", args) + ")";
		}

		public override string ToString() => description;

		public T Call<T>(string methodName, params object[] args) => Record<T>(Describe(methodName, args));
		public void Call(string methodName, params object[] args) { Record<object>(Describe(methodName, args)); }
		public T CallStatic<T>(string methodName, params object[] args) => Record<T>(Describe(methodName, args));
		public T GetStatic<T>(string fieldName) => Record<T>(description + "." + fieldName);

		string Describe(string methodName, object[] args) => description + "." + methodName + "(" + string.Join(", ", args) + ")";

		static T Record<T>(string what) {
			calls.Add(what);
			return typeof(T) == typeof(string) ? (T)(object)what : (T)(object)new AndroidJavaObject(what);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }
	}
}
