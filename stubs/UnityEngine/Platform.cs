// Stand-in for the Unity engine: logging, touch input, player prefs and Android calls.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public static class Debug
{
	public static void Log(object message) => Console.WriteLine("[log] " + message);
	public static void LogError(object message) => Console.WriteLine("[error] " + message);
}

public struct Touch
{
	public Vector2 position { get; internal set; }
}

public static class Input
{
	static Touch[] mTouches = Array.Empty<Touch>();

	public static int touchCount => mTouches.Length;

	public static Touch GetTouch(int index) => mTouches[index];

	public static void SetTouches(params Vector2[] positions) =>
		mTouches = Array.ConvertAll(positions ?? Array.Empty<Vector2>(), p => new Touch { position = p });
}

public static class PlayerPrefs
{
	static readonly Dictionary<string, int> mInts = new Dictionary<string, int>();

	public static int GetInt(string key, int defaultValue = 0) => mInts.TryGetValue(key, out int v) ? v : defaultValue;
	public static void SetInt(string key, int value) => mInts[key] = value;

	/// <summary>
	/// Does nothing, and the values above live only in memory, whereas Unity's Save writes the
	/// prefs to disk so they outlast the process.
	/// </summary>
	public static void Save()
	{
	}
}

// Every Java call answers a fresh object or the default value.
public class AndroidJavaObject
{
	internal AndroidJavaObject()
	{
	}

	public T Call<T>(string methodName, params object[] args) => Answer<T>();
	public T CallStatic<T>(string methodName, params object[] args) => Answer<T>();
	public T GetStatic<T>(string fieldName) => Answer<T>();

	static T Answer<T>() => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default;
}

public class AndroidJavaClass : AndroidJavaObject
{
	public AndroidJavaClass(string className)
	{
	}
}
