// Stand-in for the Unity engine's built-in components and assets (Camera, Rigidbody2D, colliders,
// renderers, particles, Animator, audio, Resources): only the members the game's scripts call,
// written from those calls. No body moves by itself and nothing collides: the host hands contacts in.
using System.Linq;

namespace UnityEngine {

	public class Camera : Component {

		public float orthographicSize = 5;
		/// <summary>
		/// The first camera made that still lives.
		/// </summary>
		public static Camera main {
			get { return Engine.objects.Select (obj => obj.GetComponent<Camera> ()).FirstOrDefault (com => com); }
		}
	}

	public enum RigidbodyConstraints2D {
		None,
		FreezeRotation
	}

	public class Rigidbody2D : Component {

		public Vector2 velocity;
		public float angularVelocity;
		public float mass = 1;
		public float gravityScale = 1;
		public RigidbodyConstraints2D constraints;

		public void AddForce (Vector2 force){
			velocity = velocity + force / mass * Time.fixedDeltaTime;
		}
		public void AddTorque (float torque){
			angularVelocity += torque / mass * Time.fixedDeltaTime;
		}
	}

	public class Collider2D : Component {}

	public class BoxCollider2D : Collider2D {}

	public class Collision2D {

		public GameObject gameObject;

		public Collision2D (GameObject other){
			gameObject = other;
		}
		public Transform transform { get { return gameObject.transform; } }
	}

	public class Renderer : Component {

		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer {

		public Sprite sprite;
	}

	public class ParticleSystem : Component {}

	public class ParticleSystemRenderer : Renderer {}

	public class Animator : Component {

		public string lastTrigger;

		public void SetTrigger (string name){
			lastTrigger = name;
		}
	}

	public class Sprite : Object {}

	public class AudioClip : Object {}

	public class AudioSource : Component {

		public float pitch = 1;

		public void PlayOneShot (AudioClip clip){
			System.Console.WriteLine ("sound " + clip.name);
		}
	}

	/// <summary>
	/// Art and sound are not shipped: every asset is a blank placeholder named by its path.
	/// </summary>
	public static class Resources {

		public static T Load<T> (string path) where T : Object, new() {
			T asset = new T ();
			asset.name = path;
			return asset;
		}
	}

	public class HideInInspector : System.Attribute {}
}
