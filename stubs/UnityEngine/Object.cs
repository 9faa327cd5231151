// Stand-in for the Unity engine: objects, components and game objects of the scene.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed_;

		public string name { get; set; }

		public static void Destroy(Object obj)
		{
			if (obj != null)
				obj.Destroyed();
		}

		internal virtual void Destroyed()
		{
			destroyed_ = true;
		}

		public static bool operator ==(Object x, Object y)
		{
			if ((object)x == null || (object)y == null)
				return ((object)x == null || x.destroyed_) && ((object)y == null || y.destroyed_);
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) => !(x == y);

		public static implicit operator bool(Object exists) => exists != null;

		public override bool Equals(object other) => (other == null || other is Object) && this == (Object)other;

		public override int GetHashCode() => base.GetHashCode();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		internal override void Destroyed()
		{
			base.Destroyed();
			gameObject?.components_.Remove(this);
		}
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> scene_ = new List<GameObject>();
		internal readonly List<Component> components_ = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			scene_.Add(this);
		}

		public static GameObject Find(string name) => scene_.Find(go => go.name == name);

		public T AddComponent<T>() where T : Component
		{
			T component = (T)System.Activator.CreateInstance(typeof(T), true);
			component.gameObject = this;
			component.name = name;
			components_.Add(component);
			(component as MonoBehaviour)?.Message("Awake");
			return component;
		}

		/// <summary>Calls the method of that name on every MonoBehaviour of this object.</summary>
		public void SendMessage(string methodName)
		{
			foreach (MonoBehaviour behaviour in components_.OfType<MonoBehaviour>().ToArray())
				behaviour.Message(methodName);
		}

		internal override void Destroyed()
		{
			base.Destroyed();
			scene_.Remove(this);
			foreach (Component component in components_.ToArray())
				Destroy(component);
		}
	}
}
