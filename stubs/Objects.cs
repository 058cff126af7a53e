// Stand-in for the Unity engine: scene objects, components and the behaviours' messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Object {
		public string name;

		/// <summary>
		/// Copies the object with its children and every component's fields; references inside the
		/// original point at the copy's own parts. The copy has no parent and is woken at once.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation){
			var copies = new Dictionary<Object, Object>();
			GameObject copy = Copy((GameObject)original, copies);
			foreach (var pair in copies) {
				if (!(pair.Key is Component) || pair.Key is Transform) continue;
				for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType) {
					foreach (var field in type.GetFields(Engine.Members | System.Reflection.BindingFlags.DeclaredOnly)) {
						object value = field.GetValue(pair.Key);
						field.SetValue(pair.Value, value is Object inner && copies.TryGetValue(inner, out Object mapped) ? mapped : value);
					}
				}
			}
			copy.transform.position = position;
			Engine.Wake();
			return copy;
		}

		static GameObject Copy(GameObject original, Dictionary<Object, Object> copies){
			var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
			RectTransform from = original.rectTransform, to = copy.rectTransform;
			to.local = from.local;
			to.localScale = from.localScale;
			to.sizeDelta = from.sizeDelta;
			copies[original] = copy;
			copies[from] = to;
			foreach (Component component in original.components.Skip(1)) {
				copies[component] = copy.Add((Component)Activator.CreateInstance(component.GetType()));
			}
			foreach (Transform child in from) {
				Copy(child.gameObject, copies).transform.Attach(to);
			}
			return copy;
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();

		public string tag = "Untagged";

		public bool activeSelf { get; internal set; } = true;

		public GameObject(string name){
			this.name = name;
			// Every object here gets a RectTransform as its first component, while Unity gives a
			// plain Transform to a GameObject made in code.
			Add(new RectTransform());
		}

		internal RectTransform rectTransform => (RectTransform)components[0];

		public Transform transform => rectTransform;

		/// <summary>Live: it and all its parents are active.</summary>
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value){
			activeSelf = value;
			Engine.Wake();
		}

		/// <summary>
		/// Awake does not run inside AddComponent here, unlike Unity on an active object; it waits
		/// for the next Engine.Wake or Frame.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

		internal Component Add(Component component){
			component.gameObject = this;
			components.Add(component);
			Engine.components.Add(component);
			return component;
		}

		/// <summary>The first component that is a T, subclasses and interfaces too.</summary>
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public string tag { get => gameObject.tag; set => gameObject.tag = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public bool CompareTag(string value) => gameObject.tag == value;
	}

	public class Transform : Component, IEnumerable {
		internal Vector3 local;
		readonly List<Transform> children = new List<Transform>();

		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent { get; private set; }

		/// <summary>The world position: the parent's position plus the local one.</summary>
		public Vector3 position {
			get => parent == null ? local : parent.position + local;
			// Only offsets are added here; Unity also applies the parents' scale and rotation.
			set => local = parent == null ? value : value - parent.position;
		}

		public void SetParent(Transform newParent){
			Vector3 keep = position;
			Attach(newParent);
			position = keep;
		}

		internal void Attach(Transform newParent){
			parent?.children.Remove(this);
			parent = newParent;
			newParent?.children.Add(this);
		}

		public IEnumerator GetEnumerator() => children.GetEnumerator();
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;

		public Vector2 anchoredPosition { get => local; set { local.x = value.x; local.y = value.y; } }

		public Vector3 anchoredPosition3D { get => local; set => local = value; }

		/// <summary>The lower-left corner sits at the position.</summary>
		public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
	}

	public class Behaviour : Component {
		public bool enabled = true;

		public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine){
			var started = new Coroutine { owner = this, routine = routine };
			Engine.Resume(started);
			return started;
		}

		public void StopAllCoroutines(){
			foreach (Coroutine stopped in Engine.routines.Where(r => r.owner == this && r.routine != null)) {
				stopped.done = true;
			}
		}

		public void Invoke(string methodName, float time){
			Engine.routines.Add(new Coroutine { owner = this, method = methodName, resumeAt = Engine.time + time, frame = Engine.frame });
		}
	}

	/// <summary>A running routine, or a pending Invoke when it has a method name instead.</summary>
	public class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal double resumeAt;
		internal long frame;
		internal bool done;
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float seconds){ this.seconds = seconds; }
	}

	/// <summary>A box the size of its object's rect, at the object's world position.</summary>
	public class Collider2D : Behaviour {
		/// <summary>
		/// Any two such boxes here can fire triggers; Unity needs a Rigidbody2D on one of them and
		/// takes the shape from the collider rather than from sizeDelta.
		/// </summary>
		internal bool Overlaps(Collider2D other){
			Vector3 a = transform.position, b = other.transform.position;
			Vector2 sizeA = gameObject.rectTransform.sizeDelta, sizeB = other.gameObject.rectTransform.sizeDelta;
			return a.x < b.x + sizeB.x && b.x < a.x + sizeA.x && a.y < b.y + sizeB.y && b.y < a.y + sizeA.y;
		}
	}
}
