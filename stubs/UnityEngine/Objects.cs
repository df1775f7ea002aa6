// Stand-in for the Unity engine's object model: objects, game objects, components, transforms and scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }
		internal bool destroyed;

		static bool Gone(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		// As in Unity, a destroyed object is == null and false.
		public static implicit operator bool(Object o) { return !Gone(o); }
		public static bool operator ==(Object a, Object b) { return Gone(a) ? Gone(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// Only a GameObject may be copied here; Unity's Instantiate also accepts a component
			// or any other object.
			return Host.Clone((GameObject)original, position, rotation);
		}

		public static void Destroy(Object o) {
			Host.Destroy(o);
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		internal bool activeValue = true, prefab;
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;

		/// <summary>
		/// The default name is "GameObject" here; Unity names such an object "New Game Object".
		/// </summary>
		public GameObject() : this("GameObject") {}
		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Host.objects.Add(this);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			// A tag that is not defined gives an empty array here, unlike Unity, which throws.
			return Host.objects.FindAll(o => o.tag == tag && o.activeInHierarchy).ToArray();
		}

		public bool activeSelf { get { return activeValue; } }
		public bool activeInHierarchy {
			get { return activeValue && !prefab && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			bool was = activeInHierarchy;
			activeValue = value;
			if (was != activeInHierarchy) {
				Host.Activation(this, !was);
			}
		}

		public T AddComponent<T>() where T : Component {
			T c = (T)Activator.CreateInstance(typeof(T));
			Host.SerializerDefaults(c);
			Attach(c);
			Host.Enabled(c as Behaviour);
			return c;
		}

		internal void Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
		}

		public T GetComponent<T>() where T : class {
			foreach (Component c in components) {
				if (c is T) {
					return c as T;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() where T : class {
			return components.FindAll(c => c is T).ConvertAll(c => c as T).ToArray();
		}

		// Host side: calls the method on every script of the object.
		public void SendMessage(string methodName, object value = null) {
			// A method that no script has is skipped silently, unlike Unity, whose SendMessage
			// logs an error when nothing receives it.
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour) {
					Host.Send((MonoBehaviour)c, methodName, value == null ? new object[0] : new object[] { value });
				}
			}
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Collider collider { get { return gameObject.collider; } }
		public Animation animation { get { return gameObject.animation; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public ConstantForce constantForce { get { return GetComponent<ConstantForce>(); } }
	}

	public class Behaviour : Component {
		[SerializeField] internal bool isEnabled = true;
		public bool enabled {
			get { return isEnabled; }
			set {
				if (value != isEnabled) {
					isEnabled = value;
					Host.Enabled(this);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		public void Invoke(string methodName, float time) { Host.AddTimer(this, methodName, time, 0f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.AddTimer(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Host.CancelTimers(this, null); }
		public void CancelInvoke(string methodName) { Host.CancelTimers(this, methodName); }
	}

	public class Transform : Component {
		internal Vector3 localPos;
		internal Quaternion localRot = Quaternion.identity;
		internal Vector3 scale = Vector3.one;
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();

		// Setting the parent keeps the world pose.
		public Transform parent {
			get { return parentValue; }
			set {
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (parentValue != null) {
					parentValue.children.Remove(this);
				}
				parentValue = value;
				if (value != null) {
					value.children.Add(this);
				}
				position = p;
				rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				scale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }
		public Vector3 lossyScale { get { return parentValue == null ? scale : Vector3.Scale(parentValue.lossyScale, scale); } }

		public Vector3 position {
			get { return parentValue == null ? localPos : parentValue.TransformPoint(localPos); }
			set {
				if (parentValue == null) {
					localPos = value;
				}
				else {
					Vector3 l = parentValue.rotation.inverse * (value - parentValue.position), s = parentValue.lossyScale;
					localPos = new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
				}
			}
		}

		public Quaternion rotation {
			get { return parentValue == null ? localRot : parentValue.rotation * localRot; }
			set { localRot = parentValue == null ? value : parentValue.rotation.inverse * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }

		// Along and around the transform's own axes.
		public void Translate(float x, float y, float z) { position += TransformDirection(x, y, z); }
		public void Rotate(float x, float y, float z) { localRot = localRot * Quaternion.Euler(x, y, z); }
		public void Rotate(Vector3 eulers) { Rotate(eulers.x, eulers.y, eulers.z); }
	}
}
