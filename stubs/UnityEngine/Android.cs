// Stand-in for the Unity engine: the Android Java bridge. Method calls are recorded in Host.JavaCalls; the billing SDK's
// "pay(code, ...)" answers a frame later through UnitySendMessage: RailriderCamera.msg("-1" + code) (unpaid), or msg(code) when a test set Host.PayAnswersPaid.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal string className;

		/// <summary>
		/// The constructor arguments are ignored and no Java object is made.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public void Dispose() { }

		public void Call(string methodName, params object[] args)
		{
			Host.w.java.Add(className + "." + methodName + "(" + string.Join(", ", args) + ")");
			if (methodName != "pay" || args.Length == 0) return;
			string code = "" + args[0];
			Host.NextFrame(() =>
			{
				GameObject g = GameObject.Find("RailriderCamera");
				if (g) g.SendMessage("msg", (Host.PayAnswersPaid ? "" : "-1") + code, SendMessageOptions.DontRequireReceiver);
			});
		}

		// A static object field (e.g. UnityPlayer.currentActivity) is an object of that name; other fields read as default.
		public FieldType GetStatic<FieldType>(string fieldName) => typeof(FieldType) == typeof(AndroidJavaObject) ? (FieldType)(object)new AndroidJavaObject(fieldName) : default(FieldType);
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
