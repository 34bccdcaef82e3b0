// Stand-in for the engine's MonoBehaviour and its frame loop: Awake, Start, Update, coroutines,
// OnGUI and OnApplicationQuit are called by name, as the engine does. The host and the tests
// drive the loop with EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool isAwoken;
		internal bool isStarted;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(string p_methodName)
		{
			return StartCoroutine(p_methodName, null);
		}

		/// <summary>
		/// Finds the method by name, private ones included. A method returning void just runs; one
		/// returning IEnumerator runs until its first yield, then goes on frame by frame.
		/// </summary>
		public Coroutine StartCoroutine(string p_methodName, object p_value)
		{
			MethodInfo l_method = EngineLoop.FindMethod(GetType(), p_methodName);
			object l_result = l_method.Invoke(this, l_method.GetParameters().Length == 0 ? null : new object[] { p_value });
			IEnumerator l_routine = l_result as IEnumerator;
			if (l_routine == null)
			{
				return null;
			}
			Coroutine l_coroutine = new Coroutine(p_methodName, l_routine);
			coroutines.Add(l_coroutine);
			l_coroutine.Step(0);
			return l_coroutine;
		}

		public void StopCoroutine(string p_methodName)
		{
			foreach (Coroutine l_coroutine in coroutines)
			{
				if (l_coroutine.methodName == p_methodName)
				{
					l_coroutine.isDone = true;
				}
			}
			coroutines.RemoveAll(c => c.isDone);
		}
	}

	public class Coroutine
	{
		internal readonly string methodName;
		internal readonly int startFrame = EngineLoop.frameCount;
		private readonly IEnumerator routine;
		private float secondsToWait;
		internal bool isDone;

		internal Coroutine(string p_methodName, IEnumerator p_routine)
		{
			methodName = p_methodName;
			routine = p_routine;
		}

		internal void Step(float p_deltaTime)
		{
			if (isDone)
			{
				return;
			}
			object l_current = routine.Current;
			if (secondsToWait > 0)
			{
				secondsToWait -= p_deltaTime;
				if (secondsToWait > 0)
				{
					return;
				}
			}
			CustomYieldInstruction l_custom = l_current as CustomYieldInstruction;
			if (l_custom != null && l_custom.keepWaiting)
			{
				return;
			}
			if (!routine.MoveNext())
			{
				isDone = true;
				return;
			}
			WaitForSeconds l_wait = routine.Current as WaitForSeconds;
			if (l_wait != null)
			{
				secondsToWait = l_wait.seconds;
			}
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float p_seconds)
		{
			seconds = p_seconds;
		}
	}

	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	/// <summary>
	/// The engine's part: what the host and the tests call to run frames, deliver an input event
	/// and quit.
	/// </summary>
	public static class EngineLoop
	{
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

		public static bool isQuitRequested { get; internal set; }
		internal static int frameCount;

		internal static MethodInfo FindMethod(Type p_type, string p_name)
		{
			for (Type l_type = p_type; l_type != null; l_type = l_type.BaseType)
			{
				foreach (MethodInfo l_method in l_type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (l_method.Name == p_name)
					{
						return l_method;
					}
				}
			}
			return null;
		}

		private static void Call(MonoBehaviour p_behaviour, string p_name)
		{
			MethodInfo l_method = FindMethod(p_behaviour.GetType(), p_name);
			if (l_method != null && l_method.GetParameters().Length == 0)
			{
				try
				{
					l_method.Invoke(p_behaviour, null);
				}
				catch (TargetInvocationException e)
				{
					// The engine logs a script's exception and goes on with the frame.
					Debug.LogError(p_behaviour.GetType().Name + "." + p_name + ": " + e.InnerException);
				}
			}
		}

		internal static void Awake(Component p_component)
		{
			MonoBehaviour l_behaviour = p_component as MonoBehaviour;
			if (l_behaviour != null && !l_behaviour.isAwoken)
			{
				l_behaviour.isAwoken = true;
				behaviours.Add(l_behaviour);
				Call(l_behaviour, "Awake");
			}
		}

		private static List<MonoBehaviour> Active()
		{
			return behaviours.FindAll(b => b.gameObject.activeSelf);
		}

		/// <summary>
		/// One frame: Start for the new behaviours, Update for all, then the coroutines.
		/// </summary>
		public static void Frame(float p_deltaTime)
		{
			frameCount++;
			Time.deltaTime = p_deltaTime;
			Time.time += p_deltaTime;
			List<MonoBehaviour> l_active = Active();
			foreach (MonoBehaviour l_behaviour in l_active)
			{
				if (!l_behaviour.isStarted)
				{
					l_behaviour.isStarted = true;
					Call(l_behaviour, "Start");
				}
			}
			foreach (MonoBehaviour l_behaviour in l_active)
			{
				Call(l_behaviour, "Update");
			}
			foreach (MonoBehaviour l_behaviour in l_active)
			{
				foreach (Coroutine l_coroutine in l_behaviour.coroutines.ToArray())
				{
					// A coroutine started during this frame goes on from the next one.
					if (l_coroutine.startFrame != frameCount)
					{
						try
						{
							l_coroutine.Step(p_deltaTime);
						}
						catch (Exception e)
						{
							// The engine logs a coroutine's exception and ends that coroutine.
							l_coroutine.isDone = true;
							Debug.LogError(l_behaviour.GetType().Name + "." + l_coroutine.methodName + ": " + e);
						}
					}
				}
				l_behaviour.coroutines.RemoveAll(c => c.isDone);
			}
		}

		/// <summary>
		/// Delivers an input event to every OnGUI and gives back what they drew.
		/// </summary>
		public static List<string> SendEvent(Event p_event)
		{
			GUI.drawn.Clear();
			Event.current = p_event;
			foreach (MonoBehaviour l_behaviour in Active())
			{
				Call(l_behaviour, "OnGUI");
			}
			Event.current = new Event();
			return new List<string>(GUI.drawn);
		}

		public static void Quit()
		{
			foreach (MonoBehaviour l_behaviour in Active())
			{
				Call(l_behaviour, "OnApplicationQuit");
			}
		}

		/// <summary>
		/// Forgets every behaviour and the game time, as a new start of the engine.
		/// </summary>
		public static void Reset()
		{
			behaviours.Clear();
			Time.time = 0;
			Time.deltaTime = 0;
			isQuitRequested = false;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}
}
