// Stand-in for the engine's assets and the components that show or play them (Renderer,
// MeshFilter, Mesh, Material, Texture, TextAsset, AudioClip, AudioSource, Light). Nothing is
// drawn or heard: a sound that starts is written to the console in one line.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class Material : Object
	{
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class AudioClip : Object
	{
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; }
		public Vector2[] uv { get; set; }
		public Vector2[] uv1 { get; set; }
		public Vector3[] normals { get; set; }
		public Color32[] colors32 { get; set; }
		public Vector4[] tangents { get; set; }
		public int[] triangles { get; set; }

		public void Clear()
		{
			vertices = null; uv = null; uv1 = null; normals = null; colors32 = null; tangents = null; triangles = null;
		}
	}

	public class Renderer : Component
	{
		public Material material { get; set; }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		private Mesh sharedMesh;

		public Mesh mesh
		{
			get { return sharedMesh ?? (sharedMesh = new Mesh()); }
			set { sharedMesh = value; }
		}
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
			if (isPlaying)
			{
				Console.WriteLine("[audio] " + name + " plays " + clip.name);
			}
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	/// <summary>
	/// Makes an asset from a file's bytes by the file's extension, for Resources and AssetBundle. A
	/// prefab file lists the component type names that its GameObject carries, one a line.
	/// </summary>
	internal static class AssetFiles
	{
		internal static Object Create(string p_fileName, byte[] p_bytes)
		{
			string l_name = Path.GetFileNameWithoutExtension(p_fileName);
			switch (Path.GetExtension(p_fileName).ToLowerInvariant())
			{
				case ".png":
				case ".jpg":
					return new Texture2D { name = l_name };
				case ".wav":
				case ".ogg":
				case ".mp3":
					return new AudioClip { name = l_name };
				case ".prefab":
					GameObject l_object = new GameObject(l_name);
					l_object.SetActive(false);
					foreach (string l_line in Encoding.UTF8.GetString(p_bytes).Split('\n'))
					{
						Type l_type = (l_line.Trim().Length > 0) ? FindType(l_line.Trim()) : null;
						if (l_type != null)
						{
							l_object.AddComponent(l_type);
						}
					}
					return l_object;
				default:
					return new TextAsset { name = l_name, text = Encoding.UTF8.GetString(p_bytes) };
			}
		}

		private static Type FindType(string p_name)
		{
			foreach (System.Reflection.Assembly l_assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type l_type = l_assembly.GetType(p_name);
				if (l_type != null)
				{
					return l_type;
				}
			}
			return null;
		}
	}

	public static class Resources
	{
		/// <summary>
		/// A file under dataPath/Resources named by the path, with any extension; null when absent.
		/// </summary>
		public static Object Load(string p_path, Type p_type)
		{
			string l_folder = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(p_path));
			if (Directory.Exists(l_folder))
			{
				foreach (string l_file in Directory.GetFiles(l_folder, Path.GetFileName(p_path) + ".*"))
				{
					Object l_asset = AssetFiles.Create(l_file, File.ReadAllBytes(l_file));
					if (p_type.IsInstanceOfType(l_asset))
					{
						return l_asset;
					}
				}
			}
			return null;
		}
	}
}
