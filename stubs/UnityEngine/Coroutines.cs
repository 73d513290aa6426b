// Stand-in for the Unity engine (UnityEngine): MonoBehaviour and its coroutines (Coroutine, WaitForSeconds). Plain, no drawing/sound/physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	/// <summary>Resumes once Time.time has advanced by seconds (so never while timeScale is 0).</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string name;
		internal IEnumerator body;
		internal double until;
		internal int frame;
		internal bool done;

		/// <summary>Runs the body up to its next yield; anything but WaitForSeconds waits for the next frame.</summary>
		internal void Advance()
		{
			frame = Engine.frame;
			try { done = !body.MoveNext(); }
			catch (Exception e) { Engine.Report(e); done = true; }
			until = !done && body.Current is WaitForSeconds w ? Time.now + w.seconds - 1e-5 : Time.now;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		/// <summary>The method is found by name, private too; StopCoroutine(methodName) stops it.</summary>
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = null;
			for (var t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length <= 1 && typeof(IEnumerator).IsAssignableFrom(x.ReturnType));
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			bool live = gameObject.activeInHierarchy && !destroyed;
			return Begin(live ? (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }) : null, methodName);
		}

		/// <summary>As in Unity, an inactive object can't start one: an error is logged and nothing runs.</summary>
		Coroutine Begin(IEnumerator body, string name)
		{
			if (!gameObject.activeInHierarchy || destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = this, name = name, body = body };
			running.Add(co);
			co.Advance();
			if (co.done) running.Remove(co);
			return co;
		}

		public void StopCoroutine(string methodName) => Stop(c => c.name == methodName);
		public void StopAllCoroutines() => Stop(c => true);
		void Stop(Func<Coroutine, bool> which)
		{
			foreach (var c in running) if (ReferenceEquals(c.owner, this) && which(c)) c.done = true;
			running.RemoveAll(c => c.done);
		}

		/// <summary>Resumes those whose wait is over, except those that started or ran during this frame.</summary>
		internal static void Resume()
		{
			foreach (var c in running.ToArray())
				if (!c.done && c.frame < Engine.frame && Time.now >= c.until) c.Advance();
			running.RemoveAll(c => c.done);
		}
	}
}
