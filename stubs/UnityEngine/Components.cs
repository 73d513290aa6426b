// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, Transform, RectTransform, Camera, EventTrigger, SerializeField. Plain, no drawing/physics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal bool awoken, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Animation animation => GetComponent<Animation>();

		internal void Kill()
		{
			destroyed = true;
			Engine.components.Remove(this);
			(this as MonoBehaviour)?.StopAllCoroutines();
		}
	}

	public class Behaviour : Component
	{
		bool on = true;
		/// <summary>A disabled Behaviour gets no Start/Update. Disabling an Animator makes it forget its state, as Unity does.</summary>
		public bool enabled
		{
			get => on;
			set { if (on && !value && this is Animator a) a.Forget(); on = value; }
		}
	}

	public enum Space { World, Self }

	/// <summary>
	/// position = parent's position + localPosition (a parent's rotation and scale are not applied);
	/// eulerAngles are the object's own, kept in 0..360.
	/// </summary>
	public class Transform : Component
	{
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 euler;
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position
		{
			get => _parent is null ? localPosition : _parent.position + localPosition;
			set => localPosition = _parent is null ? value : value - _parent.position;
		}
		public Vector3 eulerAngles
		{
			get => euler;
			set => euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
		}
		static float Wrap(float a)
		{
			a %= 360f;
			if (a < 0f) a += 360f;
			return a >= 360f ? 0f : a;
		}

		/// <summary>Keeps the world position, as Unity's setter does; a parent keeps its children in the order they were added.</summary>
		public Transform parent
		{
			get => _parent;
			set
			{
				var world = position;
				_parent?.children.Remove(this);
				_parent = value;
				value?.children.Add(this);
				position = world;
				if (!(value is null) && value.gameObject.asset && !gameObject.asset) Engine.MakeAsset(gameObject); // a prefab's child is prefab too
			}
		}
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		/// <summary>Around the object's own axes (a z-only turn adds exactly).</summary>
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			if (xAngle == 0f && yAngle == 0f && euler.x == 0f && euler.y == 0f) eulerAngles = euler + new Vector3(0, 0, zAngle);
			else eulerAngles = (Quaternion.Euler(euler.x, euler.y, euler.z) * Quaternion.Euler(xAngle, yAngle, zAngle)).eulerAngles;
		}

		/// <summary>Along the object's own axes by default, or the world's.</summary>
		public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
			position += relativeTo == Space.World ? translation : Quaternion.Euler(euler.x, euler.y, euler.z) * translation;
		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);

		internal void MoveTo(Transform t)
		{
			t.localPosition = localPosition; t.localScale = localScale; t.euler = euler;
			t._parent = _parent;
			if (!(_parent is null)) _parent.children[_parent.children.IndexOf(this)] = t;
			t.children.AddRange(children);
			foreach (var c in children) c._parent = t;
		}
	}

	/// <summary>anchoredPosition is the local position's x and y (no anchors or layout here).</summary>
	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition
		{
			get => localPosition;
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
	}

	/// <summary>No rendering: main is the first Camera made.</summary>
	public class Camera : Behaviour
	{
		public static Camera main { get; internal set; }
		public Camera() { if (main is null) main = this; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}

namespace UnityEngine.EventSystems
{
	/// <summary>Its triggers are the scene's; scripts only switch it on and off.</summary>
	public class EventTrigger : MonoBehaviour { }
}
