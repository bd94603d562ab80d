// Stand-in for the engine's coroutines and yield instructions (WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	/// Waits a number of seconds of game time.
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	/// Resumes after LateUpdate, at the end of the same frame.
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// Anything done later: the coroutine waits while keepWaiting is true (checked once a frame).
	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	/// A background operation: the coroutine waits until isDone.
	public class AsyncOperation : YieldInstruction
	{
		internal volatile bool m_isDone;
		public virtual bool isDone { get { return m_isDone; } }
		public virtual float progress { get { return isDone ? 1f : 0f; } }
	}

	/// A running coroutine; yielding it waits until it ends.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_root;
		internal readonly string m_method;
		internal bool m_done;
		readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		float m_resumeAt;
		int m_frame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			m_owner = owner; m_root = routine; m_method = method;
			m_stack.Push(routine);
		}

		internal void Stop()
		{
			if (m_done) return;
			m_done = true;
			EngineLoop.Finished(this);
		}

		/// Whether what it waits for is over; WaitForEndOfFrame only in the end-of-frame pass.
		internal bool Ready(bool endOfFrame)
		{
			if (m_wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			try
			{
				switch (m_wait)
				{
					case null: return Time.frameCount > m_frame;
					case WaitForSeconds _: return Time.time + 1e-4f >= m_resumeAt;
					case Coroutine c: return c.m_done;
					case CustomYieldInstruction y: return !y.keepWaiting;
					case AsyncOperation op: return op.isDone;
					default: return Time.frameCount > m_frame;
				}
			}
			catch (Exception e) { Debug.LogException(e); Stop(); return false; }
		}

		/// Runs the routine to its next yield; a yielded IEnumerator runs nested.
		internal void Advance()
		{
			while (!m_done)
			{
				IEnumerator top = m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Stop(); return; }
				if (m_done) return;
				if (!more)
				{
					m_stack.Pop();
					if (m_stack.Count == 0) { Stop(); EngineLoop.ResumeWaiting(this); return; }
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested && !(current is CustomYieldInstruction)) { m_stack.Push(nested); continue; }
				m_wait = current;
				m_frame = Time.frameCount;
				if (current is WaitForSeconds w) m_resumeAt = Time.time + w.m_Seconds;
				return;
			}
		}
	}

	public static class Time
	{
		/// Game time in seconds: frames run times EngineLoop.FrameTime.
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; } = EngineLoop.FrameTime;
		public static int frameCount { get; internal set; }
	}
}
