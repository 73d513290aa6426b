// Stand-in for the Unity engine (UnityEngine): Object (Instantiate, Destroy) and GameObject. Plain, no drawing/sound/physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }
		public override string ToString() => name + " (" + GetType().Name + ")";

		/// <summary>A destroyed object equals null, as in Unity.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

		/// <summary>
		/// Copies a GameObject (or a component's GameObject) with its children and components. Public and
		/// [SerializeField] fields are copied; references into the copied hierarchy point at the copies
		/// (arrays and lists too). The copy joins the scene and gets Awake at once; a plain asset is cloned.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			var root = original as GameObject ?? (original as Component)?.gameObject;
			if (root is null)
			{
				var o = (Object)original.MemberwiseClone();
				o.name = original.name + "(Clone)";
				return (T)o;
			}
			var map = new Dictionary<Object, Object>();
			var order = new List<Component>();
			var copy = Clone(root, null, map, order);
			copy.name = root.name + "(Clone)";
			copy.transform.localPosition = root.transform.position;
			foreach (var c in order) CopyFields(c, (Component)map[c], map);
			if (Engine.booted) foreach (var c in order) Engine.Awake((Component)map[c]);
			return (T)map[original];
		}

		static GameObject Clone(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> order)
		{
			var go = new GameObject(src.name);
			go.active = src.active;
			var s = src.transform;
			var t = s.GetType() == typeof(Transform) ? go.transform : (Transform)go.Add(s.GetType());
			t.localPosition = s.localPosition; t.localScale = s.localScale; t.eulerAngles = s.eulerAngles;
			if (!(parent is null)) { t._parent = parent; parent.children.Add(t); }
			map[src] = go; map[s] = t;
			foreach (var c in src.components)
				if (!(c is Transform)) { map[c] = go.Add(c.GetType()); order.Add(c); }
			foreach (var child in s.children) Clone(child.gameObject, t, map, order);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
						f.SetValue(to, Remap(f.GetValue(from), map));
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
			if (v is Array a)
			{
				var copy = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (var x in l) copy.Add(Remap(x, map));
				return copy;
			}
			return v;
		}

		/// <summary>At once (Unity waits for the end of the frame): the object, its children and components leave the scene.</summary>
		public static void Destroy(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is GameObject go)
			{
				go.transform._parent?.children.Remove(go.transform);
				go.Kill();
			}
			else if (obj is Component c && !(c is Transform))
			{
				c.gameObject.components.Remove(c);
				c.Kill();
			}
			else if (!(obj is Component)) obj.destroyed = true;
		}

		/// <summary>There is one scene that is never unloaded: nothing to do.</summary>
		public static void DontDestroyOnLoad(Object target) { }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>(); // [0] is the transform
		internal bool active = true, asset;
		public Transform transform { get; private set; }

		/// <summary>Joins the scene; a RectTransform among the types replaces the Transform (as AddComponent does).</summary>
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			Engine.objects.Add(this);
			Add(typeof(Transform));
			foreach (var t in types) AddComponent(t);
		}
		public GameObject() : this("New Game Object") { }

		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform._parent is null || transform._parent.gameObject.activeInHierarchy);
		public Animation animation => GetComponent<Animation>();

		/// <summary>As in Unity, an object going inactive (with its children) stops their scripts' coroutines and resets their Animators.</summary>
		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if (was && !activeInHierarchy) Deactivated();
		}
		void Deactivated()
		{
			foreach (var c in components) { (c as MonoBehaviour)?.StopAllCoroutines(); (c as Animator)?.Forget(); }
			foreach (var t in transform.children) t.gameObject.Deactivated();
		}

		public T GetComponent<T>()
		{
			foreach (var c in components) if (c is T t) return t;
			return default;
		}

		/// <summary>After Boot the new component gets Awake at once.</summary>
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = Add(type);
			if (Engine.booted && !asset) Engine.Awake(c);
			return c;
		}

		internal Component Add(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			if (c is Transform t)
			{
				if (transform is null) { transform = t; components.Add(t); if (!asset) Engine.components.Add(t); return t; }
				if (transform.GetType() == type) return transform;
				transform.MoveTo(t); // e.g. a RectTransform replacing the plain Transform
				int i = Engine.components.IndexOf(transform);
				if (i >= 0) Engine.components[i] = t;
				components[0] = transform = t;
				return t;
			}
			components.Add(c);
			if (!asset) Engine.components.Add(c);
			return c;
		}

		internal void Kill()
		{
			destroyed = true;
			Engine.objects.Remove(this);
			foreach (var c in components) c.Kill();
			foreach (var t in transform.children) t.gameObject.Kill();
		}
	}
}
