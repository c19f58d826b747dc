// Stand-in for the Unity engine's value types and static helpers (Vector2, Vector3, Color, Mathf,
// Random, Time, Debug): only the members the game's scripts call, written from those calls.
namespace UnityEngine {

	public struct Vector2 {

		public float x;
		public float y;

		public Vector2 (float x, float y){
			this.x = x;
			this.y = y;
		}
		public float magnitude { get { return (float)System.Math.Sqrt (x * x + y * y); } }
		public static Vector2 operator + (Vector2 a, Vector2 b){ return new Vector2 (a.x + b.x, a.y + b.y); }
		public static Vector2 operator * (Vector2 a, float d){ return new Vector2 (a.x * d, a.y * d); }
		public static Vector2 operator / (Vector2 a, float d){ return new Vector2 (a.x / d, a.y / d); }
	}

	public struct Vector3 {

		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z){
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public float magnitude { get { return (float)System.Math.Sqrt (x * x + y * y + z * z); } }
		public static Vector3 operator + (Vector3 a, Vector3 b){ return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b){ return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d){ return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static implicit operator Vector2 (Vector3 v){ return new Vector2 (v.x, v.y); }
	}

	public struct Color {

		public float r;
		public float g;
		public float b;
		public float a;

		public Color (float r, float g, float b, float a){
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
		public static Color green { get { return new Color (0, 1, 0, 1); } }
	}

	public static class Mathf {

		public static float Abs (float f){
			return System.Math.Abs (f);
		}
		/// <summary>
		/// A critically damped spring from current towards target, solved exactly over one frame.
		/// </summary>
		public static float SmoothDamp (float current, float target, ref float currentVelocity, float smoothTime){

			float omega = 2f / smoothTime;
			float dt = Time.deltaTime;
			float offset = current - target;
			float k = currentVelocity + omega * offset;
			float decay = (float)System.Math.Exp (-omega * dt);
			currentVelocity = (currentVelocity - omega * k * dt) * decay;
			return target + (offset + k * dt) * decay;
		}
	}

	public static class Random {

		private static System.Random random = new System.Random ();

		public static void InitState (int seed){
			random = new System.Random (seed);
		}
		/// <summary>
		/// max is exclusive.
		/// </summary>
		public static int Range (int min, int max){
			return min < max ? random.Next (min, max) : min;
		}
		/// <summary>
		/// Both ends included.
		/// </summary>
		public static float Range (float min, float max){
			return min + (max - min) * random.Next (int.MaxValue) / (float)(int.MaxValue - 1);
		}
	}

	/// <summary>
	/// A frame is 0.02 s of game time; timeScale is kept and read back.
	/// </summary>
	public static class Time {

		public static float timeScale = 1;
		public static readonly float deltaTime = 0.02f;
		public static readonly float fixedDeltaTime = 0.02f;
	}

	public static class Debug {

		public static void Log (object message){
			System.Console.WriteLine (message);
		}
		public static void LogError (object message){
			System.Console.WriteLine ("error: " + message);
		}
	}
}
