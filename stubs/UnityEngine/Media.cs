// Stand-in for the Unity engine: what is shown and heard (materials, renderers, sounds, the
// orthographic camera and the screen) is only named and printed, never drawn or played.
using System;

namespace UnityEngine
{
	public class Material : Object
	{
		public Material() { }
		public Material(Material source) { name = source.name; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] mats = new Material[0];

		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set
			{
				mats = mats.Length > 0 ? (Material[])mats.Clone() : new Material[1];
				mats[0] = value;
			}
		}

		/// <summary>Materials carry only a name, so the renderer's own material is the shared one.</summary>
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }

		public Material[] sharedMaterials
		{
			get { return (Material[])mats.Clone(); }
			set { mats = (Material[])value.Clone(); }
		}
	}

	public class MeshRenderer : Renderer { }

	public class AudioClip : Object { }

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		[NonSerialized] bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			playing = true;
			Console.WriteLine("[sound] play " + (clip != null ? clip.name : "nothing"));
		}

		public void Stop()
		{
			if (playing) Console.WriteLine("[sound] stop " + (clip != null ? clip.name : "nothing"));
			playing = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
			Console.WriteLine("[sound] " + clip.name);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			Console.WriteLine("[sound] " + clip.name + " at " + position);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 1280 by 800 here, while Unity reports the current screen or window
		/// size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 800; } }
	}

	/// <summary>An orthographic view: screen x runs along the camera's right, screen y along its up.</summary>
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Runner.scene)
				{
					Camera c = go.activeSelf && go.tag == "MainCamera" ? go.camera : null;
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			// The orthographic flag is not read, so the ray always runs parallel to the camera's
			// forward axis, unlike Unity, which casts perspective rays when the flag is false.
			float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f;
			Vector3 origin = transform.position + transform.right * (nx * orthographicSize * aspect) + transform.up * (ny * orthographicSize);
			return new Ray(origin, transform.forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			float nx = Vector3.Dot(d, transform.right) / (orthographicSize * aspect);
			float ny = Vector3.Dot(d, transform.up) / orthographicSize;
			return new Vector3((nx + 1f) / 2f * Screen.width, (ny + 1f) / 2f * Screen.height, Vector3.Dot(d, transform.forward));
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
