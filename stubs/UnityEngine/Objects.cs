// Stand-in for the Unity engine: objects, game objects, components and resources.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Object
{
	public virtual string name { get; set; }

	internal bool Destroyed { get; set; }

	public static T Instantiate<T>(T original) where T : Object
	{
		// Only GameObjects are copied; the placeholders carry no components.
		var source = original as GameObject;
		// The copy keeps the name and has only a Transform, while Unity appends (Clone) and clones
		// every component.
		var copy = new GameObject(source.name);
		copy.transform.position = source.transform.position;
		copy.transform.rotation = source.transform.rotation;
		copy.transform.localScale = source.transform.localScale;
		return copy as T;
	}

	public static void Destroy(Object obj)
	{
		// The == here is plain reference equality, unlike Unity's, which treats a destroyed object
		// as null, hence the Destroyed flag.
		if (obj == null || obj.Destroyed)
		{
			return;
		}
		// Destruction is immediate: the object leaves Live and OnDestroy runs now, whereas Unity
		// destroys it after the current Update loop.
		obj.Destroyed = true;
		if (obj is GameObject go && GameObject.Live.Remove(go))
		{
			foreach (Component c in go.Components.ToArray())
			{
				(c as MonoBehaviour)?.Call("OnDestroy");
			}
		}
	}

	public static T[] FindObjectsOfType<T>() where T : Object
	{
		var found = new List<T>();
		foreach (GameObject go in GameObject.Live)
		{
			if (!go.activeSelf)
			{
				continue;
			}
			if (go is T self)
			{
				found.Add(self);
			}
			foreach (Component c in go.Components)
			{
				if (c is T t)
				{
					found.Add(t);
				}
			}
		}
		return found.ToArray();
	}
}

public enum PrimitiveType
{
	Cube,
}

public class GameObject : Object
{
	static readonly List<GameObject> mLive = new List<GameObject>();
	readonly List<Component> mComponents = new List<Component>();

	public GameObject() : this("New Game Object")
	{
	}

	public GameObject(string name) : this(name, true)
	{
	}

	// A GameObject made with live = false stays out of the scene (resource placeholders).
	internal GameObject(string name, bool live)
	{
		this.name = name;
		transform = Attach(new Transform());
		if (live)
		{
			mLive.Add(this);
		}
	}

	internal static List<GameObject> Live => mLive;
	internal List<Component> Components => mComponents;

	public Transform transform { get; }
	public bool activeSelf { get; private set; } = true;

	public T AddComponent<T>() where T : Component, new() => Attach(new T());

	public T GetComponent<T>()
	{
		foreach (Component c in mComponents)
		{
			if (c is T t)
			{
				return t;
			}
		}
		return default;
	}

	public void SetActive(bool value) => activeSelf = value;

	public static GameObject CreatePrimitive(PrimitiveType type)
	{
		var go = new GameObject(type.ToString());
		go.AddComponent<BoxCollider>();
		go.AddComponent<Renderer>().material.color = Color.white;
		return go;
	}

	internal T Attach<T>(T c) where T : Component
	{
		c.gameObject = this;
		mComponents.Add(c);
		return c;
	}
}

public class Component : Object
{
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;

	public override string name
	{
		get => gameObject.name;
		set => gameObject.name = value;
	}
}

public class Transform : Component
{
	public Vector3 position { get; set; }
	public Quaternion rotation { get; set; } = Quaternion.identity;
	public Vector3 localScale { get; set; } = Vector3.one;
}

public class BoxCollider : Component
{
}

public class Renderer : Component
{
	public Material material { get; set; } = new Material();
}

public class Material : Object
{
	public Color color { get; set; } = Color.white;
}

public static class Resources
{
	public static T Load<T>(string path) where T : Object, new()
	{
		if (typeof(T) == typeof(GameObject))
		{
			return new GameObject(path, false) as T;
		}
		return new T { name = path };
	}
}

public class AudioClip : Object
{
}

public class AudioSource : Behaviour
{
	public AudioClip clip { get; set; }
	public bool loop { get; set; }

	public void Play()
	{
		if (clip != null)
		{
			Console.WriteLine("[sound] " + clip.name + (loop ? " (loop)" : ""));
		}
	}

	public void PlayOneShot(AudioClip clip)
	{
		if (clip != null)
		{
			Console.WriteLine("[sound] " + clip.name);
		}
	}
}
