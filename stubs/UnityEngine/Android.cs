// Stand-in for Unity's engine: AndroidJNI and AndroidJavaObject, the bridge to Android's Java
// side. There is no Java here: the calls are only recorded and logged, for a run to read back.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class AndroidJNI
	{
		internal static int attached;

		public static int AttachCurrentThread()
		{
			attached++;
			Debug.Log("AndroidJNI.AttachCurrentThread");
			return 0;
		}
	}

	public class AndroidJavaObject
	{
		internal static List<string> calls = new List<string>();
		string javaClass;

		public AndroidJavaObject(string className, params object[] args)
		{
			javaClass = className;
			calls.Add("new " + className);
			Debug.Log("AndroidJavaObject " + className);
		}

		public void Call(string methodName, params object[] args)
		{
			calls.Add(javaClass + "." + methodName);
			Debug.Log("AndroidJavaObject.Call " + javaClass + "." + methodName);
		}
	}
}
