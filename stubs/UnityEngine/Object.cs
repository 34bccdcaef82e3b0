// Stand-in for the Unity engine's object model (UnityEngine.Object, Component, Behaviour,
// GameObject, Transform): no scene file, no rendering; components live in a plain list.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }

		public static void DontDestroyOnLoad(Object p_target)
		{
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
	}

	public class Transform : Component
	{
		public Transform parent { get; set; }
		public Quaternion localRotation { get; set; }
	}

	public class GameObject : Object
	{
		private readonly List<Component> components = new List<Component>();
		private bool active = true;

		public Transform transform { get; private set; }
		public int layer { get; set; }
		public string tag { get; set; }

		public GameObject(string p_name)
		{
			name = p_name;
			tag = "Untagged";
			transform = AddComponent<Transform>();
		}

		public GameObject(string p_name, params Type[] p_components) : this(p_name)
		{
			foreach (Type l_type in p_components)
			{
				AddComponent(l_type);
			}
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// As in the engine, a behaviour added to an active object is awoken at once; on an inactive
		/// one it waits until SetActive(true), so its fields can be set first.
		/// </summary>
		public Component AddComponent(Type p_type)
		{
			Component l_component = (Component)Activator.CreateInstance(p_type, true);
			l_component.gameObject = this;
			l_component.name = name;
			components.Add(l_component);
			if (active)
			{
				EngineLoop.Awake(l_component);
			}
			return l_component;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component l_component in components)
			{
				T l_found = l_component as T;
				if (l_found != null)
				{
					return l_found;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() where T : class
		{
			List<T> l_found = new List<T>();
			foreach (Component l_component in components)
			{
				if (l_component is T)
				{
					l_found.Add(l_component as T);
				}
			}
			return l_found.ToArray();
		}

		public void SetActive(bool p_value)
		{
			bool l_wasActive = active;
			active = p_value;
			if (p_value && !l_wasActive)
			{
				foreach (Component l_component in components.ToArray())
				{
					EngineLoop.Awake(l_component);
				}
			}
		}
	}
}
