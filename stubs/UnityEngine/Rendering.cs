// Stands in for Unity's engine: renderers, camera, textures, animator and sound. Nothing is drawn;
// each sound that starts is printed.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using StbImageSharp;

namespace UnityEngine
{
	public class Sprite : Object
	{
		public Vector2 size;
		public Sprite(string name, float width = 1, float height = 1) { this.name = name; size = new Vector2(width, height); }
	}

	public class Texture2D : Object
	{
		Color[] pixels;
		public int width { get; private set; }
		public int height { get; private set; }
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }

		// Rows are kept bottom first, as GetPixel counts y from the bottom.
		public bool LoadImage(byte[] data)
		{
			var img = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
			width = img.Width; height = img.Height;
			pixels = new Color[width * height];
			var d = img.Data;
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					int i = ((height - 1 - y) * width + x) * 4;
					pixels[y * width + x] = new Color(d[i] / 255f, d[i + 1] / 255f, d[i + 2] / 255f, d[i + 3] / 255f);
				}
			// Always returns true here; Unity's LoadImage returns false when the data cannot be
			// decoded.
			return true;
		}

		public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
		public override Bounds bounds
		{
			get
			{
				Vector2 s = sprite != null ? sprite.size : Vector2.zero;
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x * scale.x), Mathf.Abs(s.y * scale.y), 0));
			}
		}
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[0];
		public int positionCount { get => positions.Length; set => System.Array.Resize(ref positions, value); }
		public void SetVertexCount(int count) => positionCount = count;
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
		public Vector3 GetPosition(int index) => positions[index];
	}

	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetBool(string name, bool value) => bools[name] = value;
		public void SetTrigger(string name) => bools[name] = true;
		public void SetFloat(string name, float value) => floats[name] = value;
		public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
		public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// The screen is fixed at 1920 by 1080 here, where Unity uses the real screen size.
		/// </summary>
		internal const float screenWidth = 1920, screenHeight = 1080;
		public float orthographicSize = 5;

		public static Camera main => Engine.objects.Where(g => g.live && g.activeInHierarchy && g.tag == "MainCamera")
			.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unit = orthographicSize * 2 / screenHeight;
			Vector3 p = transform.position;
			return new Vector3(p.x + (position.x - screenWidth / 2) * unit, p.y + (position.y - screenHeight / 2) * unit, p.z + position.z);
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		AudioClip _clip;
		public float volume = 1, pitch = 1;
		public bool loop;
		public bool isPlaying { get; private set; }

		// A new clip stops the one playing, as in Unity.
		public AudioClip clip
		{
			get => _clip;
			set { if (value != _clip) isPlaying = false; _clip = value; }
		}

		public void Play()
		{
			if (clip == null) return;
			// isPlaying stays true until Stop or a new clip, since nothing tracks the clip's
			// length; in Unity it turns false when a non-looping clip ends.
			isPlaying = true;
			Sound(clip, volume, loop ? " (loop)" : "");
		}

		public void Stop() => isPlaying = false;

		public void PlayOneShot(AudioClip clip, float volumeScale = 1)
		{
			if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
			Sound(clip, volume * volumeScale, "");
		}

		void Sound(AudioClip c, float v, string note)
			=> Host.Print(string.Format(CultureInfo.InvariantCulture, "[sound] {0} volume {1:0.00} pitch {2:0.00}{3}", c.name, v, pitch, note));
	}

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
	}
}
