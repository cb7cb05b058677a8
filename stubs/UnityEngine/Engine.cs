// Stand-in for the Unity engine: behaviours, coroutines and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public class Behaviour : Component
{
}

public class MonoBehaviour : Behaviour
{
	static readonly Dictionary<(Type, string), MethodInfo> mMethods = new Dictionary<(Type, string), MethodInfo>();
	readonly List<Routine> mRoutines = new List<Routine>();
	bool mStarted;

	public Coroutine StartCoroutine(IEnumerator routine)
	{
		var r = new Routine(routine);
		if (r.Resume())
		{
			mRoutines.Add(r);
		}
		return new Coroutine();
	}

	bool Alive => !Destroyed && !gameObject.Destroyed && gameObject.activeSelf;

	internal void Tick()
	{
		if (!mStarted && Alive)
		{
			mStarted = true;
			Call("Start");
		}
		if (Alive)
		{
			Call("Update");
		}
		// An inactive object's routines are kept and resume once it is active again, whereas Unity
		// stops them on deactivation.
		foreach (Routine r in mRoutines.ToArray())
		{
			// Routines started during this frame wait for the next one.
			if (Alive && r.Frame < Engine.Frame && !r.Step(Time.deltaTime))
			{
				mRoutines.Remove(r);
			}
		}
	}

	// Calls a Unity-style lifecycle method (any access, no parameters) if the type has one.
	internal object Call(string method)
	{
		var key = (GetType(), method);
		if (!mMethods.TryGetValue(key, out MethodInfo m))
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethod(method, flags, null, Type.EmptyTypes, null);
			}
			mMethods[key] = m;
		}
		return m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
	}

	sealed class Routine
	{
		readonly IEnumerator mBody;
		float mWait;

		public Routine(IEnumerator body)
		{
			mBody = body;
		}

		public int Frame { get; } = Engine.Frame;

		public bool Resume()
		{
			if (!mBody.MoveNext())
			{
				return false;
			}
			// Any other yield, a nested coroutine included, waits one frame here, whereas Unity
			// waits for that coroutine to end.
			mWait = mBody.Current is WaitForSeconds w ? w.Seconds : 0f;
			return true;
		}

		public bool Step(float deltaTime)
		{
			mWait -= deltaTime;
			return mWait > Engine.Epsilon || Resume();
		}
	}
}

public class Coroutine
{
	internal Coroutine()
	{
	}
}

public class WaitForSeconds
{
	public WaitForSeconds(float seconds)
	{
		Seconds = seconds;
	}

	internal float Seconds { get; }
}

public static class Time
{
	public static float deltaTime { get; internal set; }
}

public static class Engine
{
	// Slack for float time sums, so 10 frames of 0.1 s count as 1 s.
	internal const float Epsilon = 1e-5f;

	internal static int Frame { get; private set; }

	public static void RunFrame(float deltaTime)
	{
		Time.deltaTime = deltaTime;
		Frame++;
		foreach (GameObject go in GameObject.Live.ToArray())
		{
			foreach (Component c in go.Components.ToArray())
			{
				(c as MonoBehaviour)?.Tick();
			}
		}
	}
}
