// Stand-in for the engine's Android bridge (AndroidJavaClass/AndroidJavaObject): there is no Java side here,
// so each call is logged and does nothing; an asked-for Java object is a bridge object like this one, any other answer the default.
using System;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		readonly string m_className;
		public AndroidJavaObject(string className, params object[] args) { m_className = className; }

		public void Call(string methodName, params object[] args) { Answer<object>(methodName); }
		public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName); }
		public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName); }
		public void Dispose() { }

		T Answer<T>(string member)
		{
			Debug.Log("Android bridge: " + m_className + "." + member + " (no Java runtime here)");
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(m_className + "." + member) : default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
