// Stand-in for Unity's assets: TextAsset, textures, sprites, render textures, materials and shaders, fonts, audio
// clips, animation clips. They hold the values the code sets and reads; nothing is drawn. Not the real engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] bytes_;
		public TextAsset() : this("") { }
		public TextAsset(string text) { bytes_ = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { bytes_ = bytes; }
		public byte[] bytes { get { return bytes_; } }
		/// <summary>The bytes as UTF-8, without a byte order mark.</summary>
		public string text { get { return new UTF8Encoding(false).GetString(bytes_).TrimStart('\uFEFF'); } }
		public override string ToString() { return text; }
	}

	public enum FilterMode { Point, Bilinear }
	public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
	public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels_;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		/// <summary>
		/// The format and mipmap arguments are ignored here; Unity's texture keeps its format and
		/// can hold mipmaps.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height;
			pixels_ = new Color[Math.Max(0, width * height)];
		}
		/// <summary>Reads the size from PNG or JPEG bytes; the pixels stay blank (nothing is drawn).</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			}
			else if (data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 8 < data.Length; i++)
					if (data[i] == 0xFF && (data[i + 1] == 0xC0 || data[i + 1] == 0xC2))
					{
						height = (data[i + 5] << 8) | data[i + 6];
						width = (data[i + 7] << 8) | data[i + 8];
						break;
					}
			}
			else return false;
			pixels_ = new Color[width * height];
			return true;
		}
		public void SetPixel(int x, int y, Color c) { if (inside(x, y)) pixels_[y * width + x] = c; }
		bool inside(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height; }
		/// <summary>
		/// Does nothing in this stub; Unity's Apply uploads the pixels set so far to the graphics
		/// card.
		/// </summary>
		public void Apply() { }
		/// <summary>
		/// Leaves the pixels unchanged, unlike Unity, which copies them from the active render
		/// target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		/// <summary>The pixels as an uncompressed PNG.</summary>
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++) { Color32 c = pixels_[y * width + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
			}
			var z = new MemoryStream();
			using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true)) raw.WriteTo(zs);
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			var ihdr = new List<byte>(); ihdr.AddRange(be(width)); ihdr.AddRange(be(height)); ihdr.AddRange(new byte[] { 8, 6, 0, 0, 0 });
			chunk(png, "IHDR", ihdr.ToArray()); chunk(png, "IDAT", z.ToArray()); chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		/// <summary>
		/// Returns PNG bytes, unlike Unity, which encodes a JPEG.
		/// </summary>
		public byte[] EncodeToJPG() { return EncodeToPNG(); }
		static byte[] be(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
		static void chunk(Stream s, string type, byte[] data)
		{
			byte[] t = Encoding.ASCII.GetBytes(type);
			s.Write(be(data.Length)); s.Write(t); s.Write(data);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Concat(t, data)) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			s.Write(be((int)~crc));
		}
		static IEnumerable<byte> Concat(byte[] a, byte[] b) { foreach (byte x in a) yield return x; foreach (byte x in b) yield return x; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public sealed class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f, texture != null ? texture.name : ""); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot, pixelsPerUnit, texture != null ? texture.name : ""); }
		/// <summary>
		/// Keeps only the name; the texture, rect, pivot and pixels per unit are dropped, while
		/// Unity's sprite holds them.
		/// </summary>
		internal static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, string name)
		{
			return new Sprite { name = name };
		}
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> ids_ = new Dictionary<string, int>();
		/// <summary>
		/// Always true here; Unity's reports whether the shader can run on the current graphics
		/// hardware.
		/// </summary>
		public bool isSupported { get { return true; } }
		/// <summary>Every name is found: the stand-in has no shader files to miss.</summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static int PropertyToID(string name)
		{
			if (!ids_.TryGetValue(name, out int id)) ids_[name] = id = ids_.Count + 1;
			return id;
		}
		internal static string nameOf(int id) { foreach (var kv in ids_) if (kv.Value == id) return kv.Key; return "#" + id; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> values_ = new Dictionary<string, object>();
		public Material(Shader shader) { name = shader != null ? shader.name : ""; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		T get<T>(string n, T def) { return values_.TryGetValue(n, out object v) && v is T t ? t : def; }
		public void SetFloat(string name, float v) { values_[name] = v; }
		public void SetFloat(int id, float v) { SetFloat(Shader.nameOf(id), v); }
		public void SetColor(string name, Color v) { values_[name] = v; }
		public void SetColor(int id, Color v) { SetColor(Shader.nameOf(id), v); }
		public Color GetColor(string name) { return get(name, Color.white); }
		public void SetVector(string name, Vector4 v) { values_[name] = v; }
		public void SetTexture(string name, Texture v) { values_[name] = v; }
	}

	public static class Graphics
	{
		/// <summary>
		/// Does nothing in this stub; Unity renders the source into dest through the material.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; fontNames = new[] { name }; }
		public string[] fontNames { get; set; } = new string[0];
	}

	public sealed class AudioClip : Object
	{
		public float length { get; private set; }
		/// <summary>Reads the length from a WAV header; other formats count as one second.</summary>
		internal static AudioClip fromFile(string path, string name)
		{
			var clip = new AudioClip { name = name, length = 1f };
			byte[] b = File.ReadAllBytes(path);
			if (b.Length >= 44 && Encoding.ASCII.GetString(b, 0, 4) == "RIFF")
			{
				int byteRate = BitConverter.ToInt32(b, 28);
				clip.length = byteRate > 0 ? (b.Length - 44) / (float)byteRate : 0f;
			}
			return clip;
		}
	}

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
	}
}

namespace UnityEngine
{
	/// <summary>Unity's WWW: only its URL escaping is used.</summary>
	public static class WWW
	{
		public static string EscapeURL(string s) { return EscapeURL(s, System.Text.Encoding.UTF8); }
		public static string EscapeURL(string s, System.Text.Encoding e) { return System.Web.HttpUtility.UrlEncode(s, e); }
	}

	/// <summary>An asset bundle read from bytes: a zip of files named as its assets (the stand-in's own simple format).</summary>
	public sealed class AssetBundle : Object
	{
		readonly System.Collections.Generic.Dictionary<string, byte[]> files_ = new System.Collections.Generic.Dictionary<string, byte[]>();
		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			var b = new AssetBundle();
			using (var zip = new System.IO.Compression.ZipArchive(new System.IO.MemoryStream(binary)))
				foreach (var e in zip.Entries)
				{
					var ms = new System.IO.MemoryStream();
					using (var s = e.Open()) s.CopyTo(ms);
					b.files_[System.IO.Path.GetFileNameWithoutExtension(e.Name)] = ms.ToArray();
				}
			return b;
		}
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { var r = new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary) }; r.finish(); return r; }
		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
		public Object LoadAsset(string name, System.Type type)
		{
			if (!files_.TryGetValue(name, out byte[] data)) return null;
			if (type == typeof(Texture2D)) { var t = new Texture2D(2, 2) { name = name }; t.LoadImage(data); return t; }
			return new TextAsset(data) { name = name };
		}
		/// <summary>
		/// The argument is ignored; Unity also destroys the bundle's loaded objects when it is
		/// true.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { files_.Clear(); }
	}
	public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
}
