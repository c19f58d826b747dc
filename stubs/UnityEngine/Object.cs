// Stand-in for the Unity engine's objects and frame loop (Object, GameObject, Component, Transform,
// MonoBehaviour): only the members the game's scripts call, written from those calls. Engine is not
// Unity's API: the host runs frames and clears the scene with it.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {

		public virtual string name { get; set; }
		internal bool destroyed;

		public static implicit operator bool (Object obj){
			return !ReferenceEquals (obj, null) && !obj.destroyed;
		}
		public static bool operator == (Object a, Object b){
			return (a ? (object)a : null) == (b ? (object)b : null);
		}
		public static bool operator != (Object a, Object b){
			return !(a == b);
		}
		public override bool Equals (object obj){
			return base.Equals (obj);
		}
		public override int GetHashCode (){
			return base.GetHashCode ();
		}
		/// <summary>
		/// With no delay, destruction is immediate here: the object reads as null at once and a
		/// GameObject leaves its parent right away, unlike Unity, which destroys objects after the
		/// current Update loop.
		/// </summary>
		public static void Destroy (Object obj, float t = 0){

			if (t > 0) {
				Engine.StartCoroutine (obj, Engine.DestroyAfter (obj, t));
			} else if (obj is GameObject) {
				Transform tr = ((GameObject)obj).transform;
				tr.SetParent (null);
				foreach (Transform child in tr.Descendants ()) {
					child.gameObject.destroyed = true;
					child.gameObject.components.ForEach (com => com.destroyed = true);
				}
			} else if (obj) {
				obj.destroyed = true;
				((Component)obj).gameObject.components.Remove ((Component)obj);
			}
		}
	}

	public class GameObject : Object {

		public int layer;
		public Transform transform;
		public bool activeSelf { get; private set; }
		internal List<Component> components = new List<Component> ();

		public GameObject (string name, params System.Type[] types){

			this.name = name;
			activeSelf = true;
			Engine.objects.Add (this);
			transform = AddComponent<Transform> ();
			foreach (System.Type type in types) {
				AddComponent (type);
			}
		}
		public bool activeInHierarchy {
			get { return activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy); }
		}
		/// <summary>
		/// Only the flag changes in this stub; Unity also calls OnEnable or OnDisable on the
		/// object's behaviours.
		/// </summary>
		public void SetActive (bool value){
			activeSelf = value;
		}
		public Component AddComponent (System.Type type){

			Component com = (Component)System.Activator.CreateInstance (type);
			com.gameObject = this;
			components.Add (com);
			if (com is MonoBehaviour) {
				Engine.behaviours.Add ((MonoBehaviour)com);
				Engine.Call (com, "Awake");
			}
			return com;
		}
		public T AddComponent<T> () where T : Component {
			return (T)AddComponent (typeof(T));
		}
		public T GetComponent<T> (){
			return components.OfType<T> ().FirstOrDefault ();
		}
		public T GetComponentInChildren<T> (){
			return GetComponentsInChildren<T> ().FirstOrDefault ();
		}
		/// <summary>
		/// Inactive objects are included here, unlike Unity's overload without includeInactive,
		/// which skips them.
		/// </summary>
		public T[] GetComponentsInChildren<T> (){
			return transform.Descendants ().SelectMany (tr => tr.gameObject.components.OfType<T> ()).ToArray ();
		}
		/// <summary>
		/// A message that no behaviour handles is dropped silently here; Unity, with its default
		/// RequireReceiver option, logs an error.
		/// </summary>
		public void SendMessage (string methodName, object value){

			foreach (Component com in components.ToArray ()) {
				if (com is MonoBehaviour && com && activeInHierarchy) {
					Engine.Call (com, methodName, value);
				}
			}
		}
	}

	public class Component : Object {

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}
		public T GetComponent<T> (){
			return gameObject.GetComponent<T> ();
		}
		public T GetComponentInChildren<T> (){
			return gameObject.GetComponentInChildren<T> ();
		}
		public T[] GetComponentsInChildren<T> (){
			return gameObject.GetComponentsInChildren<T> ();
		}
	}

	/// <summary>
	/// Translation only: position is the parent's position plus localPosition.
	/// </summary>
	public class Transform : Component {

		public Vector3 localPosition;
		public Vector3 eulerAngles;
		public Transform parent { get; private set; }
		private List<Transform> children = new List<Transform> ();

		public Vector3 position {
			get { return parent ? parent.position + localPosition : localPosition; }
			set { localPosition = parent ? value - parent.position : value; }
		}
		public void SetParent (Transform newParent){

			Vector3 pos = position;
			if (parent) {
				parent.children.Remove (this);
			}
			parent = newParent;
			if (newParent) {
				newParent.children.Add (this);
			}
			position = pos;
		}
		internal IEnumerable<Transform> Descendants (){
			return new[] { this }.Concat (children.ToArray ().SelectMany (child => child.Descendants ()));
		}
	}

	public class MonoBehaviour : Component {

		internal bool started;

		public void StartCoroutine (IEnumerator routine){
			Engine.StartCoroutine (this, routine);
		}
		public void StartCoroutine (string methodName){
			Engine.StartCoroutine (this, (IEnumerator)Engine.Call (this, methodName), methodName);
		}
		/// <summary>
		/// Stops the routines this behaviour started by that method's name.
		/// </summary>
		public void StopCoroutine (string methodName){
			Engine.StopCoroutine (this, methodName);
		}
	}

	public class WaitForSeconds {

		internal float seconds;

		public WaitForSeconds (float seconds){
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// The host's side of the engine: Run plays frames of 0.02 s (Start, FixedUpdate, Update, then
	/// coroutines and delayed destroys), Clear empties the scene.
	/// </summary>
	public static class Engine {

		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		private static List<Routine> routines = new List<Routine> ();
		private static double time;

		private class Routine {
			public Object owner;
			public IEnumerator body;
			public double wake;
			public string name;
		}

		public static void Clear (){

			objects.ForEach (obj => Object.Destroy (obj));
			objects.Clear ();
			behaviours.Clear ();
			routines.Clear ();
			time = 0;
			Time.timeScale = 1;
		}
		public static void Run (int frames){

			for (int i = 0; i < frames; i++) {
				time += Time.deltaTime;
				objects.RemoveAll (obj => !obj);
				behaviours.RemoveAll (com => !com);
				MonoBehaviour next;
				while ((next = behaviours.Find (com => !com.started && com.gameObject.activeInHierarchy)) != null) {
					next.started = true;
					IEnumerator body = Call (next, "Start") as IEnumerator;
					if (body != null) {
						StartCoroutine (next, body);
					}
				}
				Broadcast ("FixedUpdate");
				Broadcast ("Update");
				foreach (Routine routine in routines.ToArray ()) {
					if (routine.wake <= time + 1e-6 && routines.Remove (routine) && routine.owner) {
						Resume (routine);
					}
				}
			}
		}
		internal static object Call (Component com, string methodName, params object[] args){

			MethodInfo method = com.GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null) {
				return null;
			}
			return method.Invoke (com, BindingFlags.DoNotWrapExceptions, null, method.GetParameters ().Length == 0 ? null : args, null);
		}
		/// <summary>
		/// Runs the routine to its first yield, then on while its owner lives.
		/// </summary>
		internal static void StartCoroutine (Object owner, IEnumerator body, string name = null){
			Resume (new Routine { owner = owner, body = body, name = name });
		}
		internal static void StopCoroutine (Object owner, string name){
			routines.RemoveAll (routine => routine.owner == owner && routine.name == name);
		}
		internal static IEnumerator DestroyAfter (Object obj, float t){

			yield return new WaitForSeconds (t);
			Object.Destroy (obj);
		}
		private static void Broadcast (string methodName){

			foreach (MonoBehaviour com in behaviours.ToArray ()) {
				if (com.started && com && com.gameObject.activeInHierarchy) {
					Call (com, methodName);
				}
			}
		}
		private static void Resume (Routine routine){

			if (routine.body.MoveNext ()) {
				WaitForSeconds wait = routine.body.Current as WaitForSeconds;
				// Waits count in unscaled 0.02 s frames, so timeScale never changes when a routine
				// wakes, unlike Unity, where WaitForSeconds runs on scaled time.
				routine.wake = time + (wait != null ? wait.seconds : Time.deltaTime);
				routines.Add (routine);
			}
		}
	}
}
