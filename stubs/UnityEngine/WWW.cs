// Stand-in for the engine's WWW, WWWForm and AssetBundle: file:// addresses are read from disk,
// http ones with the framework's HttpClient; a bundle is a zip of the asset files.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string p_name, string p_value)
		{
			fields.Add(new KeyValuePair<string, string>(p_name, p_value));
		}

		public void AddField(string p_name, int p_value)
		{
			AddField(p_name, p_value.ToString());
		}
	}

	public class WWW : CustomYieldInstruction
	{
		/// <summary>
		/// A request here fails after 10 seconds and that failure becomes the error, while Unity's
		/// WWW sets no such limit.
		/// </summary>
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		private readonly Task loading;
		private byte[] loadedBytes;
		private string loadError;
		private AssetBundle loadedBundle;

		public string url { get; private set; }

		public WWW(string p_url) : this(p_url, null)
		{
		}

		public WWW(string p_url, WWWForm p_form)
		{
			url = p_url;
			loading = Task.Run(() => Load(p_form));
		}

		private async Task Load(WWWForm p_form)
		{
			try
			{
				Uri l_uri = new Uri(url);
				if (l_uri.IsFile)
				{
					loadedBytes = File.ReadAllBytes(l_uri.LocalPath);
				}
				else
				{
					HttpResponseMessage l_response = p_form == null
						? await client.GetAsync(l_uri)
						: await client.PostAsync(l_uri, new FormUrlEncodedContent(p_form.fields));
					l_response.EnsureSuccessStatusCode();
					loadedBytes = await l_response.Content.ReadAsByteArrayAsync();
				}
			}
			catch (Exception e)
			{
				loadError = e.Message;
			}
		}

		public bool isDone
		{
			get { return loading.IsCompleted; }
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		public string error
		{
			get { return isDone ? loadError : null; }
		}

		public byte[] bytes
		{
			get { return isDone ? loadedBytes : null; }
		}

		public string text
		{
			get { return bytes != null ? Encoding.UTF8.GetString(bytes) : string.Empty; }
		}

		/// <summary>
		/// The loaded bytes as a bundle; null when they are not one.
		/// </summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (loadedBundle == null && bytes != null)
				{
					loadedBundle = AssetBundle.FromBytes(bytes);
				}
				return loadedBundle;
			}
		}
	}

	public class AssetBundle : Object
	{
		private Dictionary<string, byte[]> files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

		internal static AssetBundle FromBytes(byte[] p_bytes)
		{
			try
			{
				AssetBundle l_bundle = new AssetBundle();
				using (ZipArchive l_zip = new ZipArchive(new MemoryStream(p_bytes), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry l_entry in l_zip.Entries)
					{
						using (MemoryStream l_content = new MemoryStream())
						{
							l_entry.Open().CopyTo(l_content);
							l_bundle.files[l_entry.FullName] = l_content.ToArray();
						}
					}
				}
				return l_bundle;
			}
			catch (InvalidDataException)
			{
				return null;
			}
		}

		/// <summary>
		/// The asset of the file at this path in the bundle; null when there is none.
		/// </summary>
		public Object Load(string p_path)
		{
			byte[] l_bytes;
			if (files == null || !files.TryGetValue(p_path, out l_bytes))
			{
				return null;
			}
			return AssetFiles.Create(p_path, l_bytes);
		}

		/// <summary>
		/// The argument is ignored: unlike Unity, where true also destroys the objects already
		/// loaded from the bundle, those objects are left untouched here, and later Load calls give
		/// null.
		/// </summary>
		public void Unload(bool p_unloadAllLoadedObjects)
		{
			files = null;
		}
	}
}
