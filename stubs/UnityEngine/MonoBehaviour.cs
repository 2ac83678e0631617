// Stand-in for the Unity engine: MonoBehaviour (Invoke, coroutines) and the yield instructions.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;

		public void Invoke(string methodName, float time) => Host.w.invokes.Add(new Invocation { owner = this, name = methodName, at = Time.time + time });
		public void CancelInvoke() => Host.w.invokes.RemoveAll(i => (object)i.owner == this);
		public void CancelInvoke(string methodName) => Host.w.invokes.RemoveAll(i => (object)i.owner == this && i.name == methodName);
		public bool IsInvoking(string methodName) => Host.w.invokes.Exists(i => (object)i.owner == this && i.name == methodName);
		public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Host.Pick(GetType(), methodName, null, false);
			IEnumerator e = (object)m != null ? Host.Run(this, m, null, false) as IEnumerator : null;
			if (e == null) Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return Begin(e, methodName);
		}

		Coroutine Begin(IEnumerator e, string method)
		{
			if (e == null) return null;
			if (!go.live)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Routine r = new Routine { owner = this, e = e, method = method };
			Host.w.routines.Add(r);
			r.Step();
			return r.handle;
		}

		public void StopCoroutine(string methodName) => Host.Stop(r => (object)r.owner == this && r.method == methodName);
		public void StopAllCoroutines() => Host.Stop(r => (object)r.owner == this);
		public static void print(object message) => Debug.Log(message);
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal bool done;
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
	}

	sealed class Invocation
	{
		internal MonoBehaviour owner;
		internal string name;
		internal float at;
	}

	sealed class Routine
	{
		internal MonoBehaviour owner;
		internal IEnumerator e;
		internal string method;
		internal Coroutine handle = new Coroutine();
		internal object wait;
		internal int frame;
		internal float until;

		internal bool Ready => wait is Coroutine c ? c.done : wait is AsyncOperation a ? a.done : Time.frameCount > frame && Time.time >= until;

		internal void Step()
		{
			bool more;
			try { more = e.MoveNext(); }
			catch (Exception ex) { Debug.LogError(ex); more = false; }
			if (handle.done) return;
			if (!more)
			{
				Host.Stop(r => r == this);
				foreach (Routine r in Host.w.routines.ToArray()) if (r.wait == handle && !r.handle.done) r.Step();
				return;
			}
			wait = e.Current;
			frame = Time.frameCount;
			until = wait is WaitForSeconds s ? Time.time + s.seconds : 0f;
			if (wait is IEnumerator n) wait = (object)owner.StartCoroutine(n) ?? frame;
		}
	}
}
