// Stand-in for the Unity engine: scripts, their coroutines and the player loop the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Component
	{
		internal bool started_;
		readonly List<Coroutine> coroutines_ = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(routine);
			if (Step(coroutine))
				coroutines_.Add(coroutine);
			return coroutine;
		}

		internal void TickCoroutines()
		{
			foreach (Coroutine coroutine in coroutines_.ToArray())
				if (!coroutine.Waiting() && !Step(coroutine))
					coroutines_.Remove(coroutine);
		}

		bool Step(Coroutine coroutine)
		{
			try
			{
				coroutine.done_ = !coroutine.routine_.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				coroutine.done_ = true;
			}
			return !coroutine.done_;
		}

		// Unity calls its messages (Awake, Start, Update...) by name, whatever their access.
		internal void Message(string name)
		{
			if (destroyed_)
				return;
			for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (method == null)
					continue;
				try
				{
					if (method.Invoke(this, null) is IEnumerator routine)
						StartCoroutine(routine);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogError(e.InnerException);
				}
				return;
			}
		}

		internal override void Destroyed()
		{
			Message("OnDestroy");
			coroutines_.Clear();
			base.Destroyed();
		}
	}

	public sealed class Coroutine
	{
		internal readonly IEnumerator routine_;
		internal bool done_;

		internal Coroutine(IEnumerator routine)
		{
			routine_ = routine;
		}

		internal bool Waiting()
		{
			object current = routine_.Current;
			return current is WaitForSeconds wait ? Time.time < wait.until_
				: current is WWW www ? !www.isDone
				: current is Coroutine inner && !inner.done_;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float until_;

		public WaitForSeconds(float seconds)
		{
			until_ = Time.time + seconds;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	/// <summary>The host's side of the engine: one call runs one frame of every script in the scene.</summary>
	public static class PlayerLoop
	{
		/// <summary>Runs a frame: Start once, FixedUpdate, Update, coroutines, LateUpdate, then the drawing messages
		/// (every script is as if on the camera). Answers false once Application.Quit was called.</summary>
		public static bool RunFrame(float deltaTime)
		{
			Time.Advance(deltaTime);
			foreach (MonoBehaviour behaviour in Behaviours())
				if (!behaviour.started_ && !behaviour.destroyed_)
				{
					behaviour.started_ = true;
					behaviour.Message("Start");
				}
			Send("FixedUpdate");
			Send("Update");
			foreach (MonoBehaviour behaviour in Behaviours())
				behaviour.TickCoroutines();
			Send("LateUpdate");
			Send("OnPostRender");
			Send("OnGUI");
			Input.EndFrame();
			return !Application.quit_;
		}

		static MonoBehaviour[] Behaviours() => GameObject.scene_.SelectMany(go => go.components_).OfType<MonoBehaviour>().ToArray();

		internal static void Send(string message)
		{
			foreach (MonoBehaviour behaviour in Behaviours())
				behaviour.Message(message);
		}
	}
}
