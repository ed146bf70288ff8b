// Stand-in for the game's server (not the real one): a plain HTTP server on 127.0.0.1 that answers ResourceManager's
// file list (POST /download_list), the signed URL of a pack (POST /signed_url) and serves the packs (GET /pack/NAME).
// The packs are made from a folder of files, read again on every request: each sub-folder is one pack, its files in
// name order. Each file is BZip2-compressed with the game's GZip (asset bundles, "unity3d" in the name, are not) and
// AES-encrypted with its key1 by the game's Aes, and a pack is its files' blobs back to back, as SaveThread cuts it.
// Start: dotnet run --project stubs/GameServer -- FOLDER [PORT]   (then GAME_SERVER_URL=http://127.0.0.1:PORT/)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

public class GameServer
{
	/// <summary>The data version the file list reports.</summary>
	public int DataVersion = 1;
	/// <summary>How many of the next signed-URL replies are sent broken (cut in half).</summary>
	public int BrokenSignedUrlReplies;
	/// <summary>Every request served, e.g. "POST /signed_url resource_name=a&amp;data_version=0", oldest first.</summary>
	public readonly List<string> Requests = new List<string>();

	readonly string folder_;
	readonly HttpListener listener_ = new HttpListener();

	public GameServer(string folder, int port)
	{
		folder_ = folder;
		listener_.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener_.Prefixes.Add("http://localhost:" + port + "/");
		listener_.Start();
		new Thread(serve) { IsBackground = true }.Start();
	}

	public void stop()
	{
		listener_.Close();
	}

	static void Main(string[] args)
	{
		int port = args.Length > 1 ? int.Parse(args[1]) : 8080;
		new GameServer(args[0], port);
		Console.WriteLine("serving " + args[0] + " on http://127.0.0.1:" + port + "/ (Enter ends)");
		Console.ReadLine();
	}

	void serve()
	{
		while (listener_.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = listener_.GetContext(); }
			catch (Exception) { return; }
			try { answer(ctx); ctx.Response.Close(); }
			catch (Exception e) { Console.WriteLine("[GameServer] " + e.Message); ctx.Response.Abort(); }
		}
	}

	void answer(HttpListenerContext ctx)
	{
		string path = ctx.Request.Url.AbsolutePath;
		string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
		lock (Requests) Requests.Add(ctx.Request.HttpMethod + " " + path + (body.Length > 0 ? " " + body : ""));

		byte[] reply;
		if (path == "/download_list")
		{
			reply = Encoding.UTF8.GetBytes(fileList());
		}
		else if (path == "/signed_url")
		{
			string pack = System.Web.HttpUtility.ParseQueryString(body)["resource_name"];
			string url = ctx.Request.Url.GetLeftPart(UriPartial.Authority) + "/pack/" + Uri.EscapeDataString(pack);
			string json = JsonSerializer.Serialize(new Dictionary<string, object> { ["signed_url"] = table(new[] { new Dictionary<string, object> { ["resource_name"] = pack, ["signed_url"] = url } }) });
			if (BrokenSignedUrlReplies > 0) { BrokenSignedUrlReplies--; json = json.Substring(0, json.Length / 2); }
			reply = Encoding.UTF8.GetBytes(json);
		}
		else if (path.StartsWith("/pack/") && Directory.Exists(Path.Combine(folder_, Uri.UnescapeDataString(path.Substring(6)))))
		{
			reply = packFiles(Uri.UnescapeDataString(path.Substring(6))).SelectMany(f => blob(f)).ToArray();
		}
		else
		{
			ctx.Response.StatusCode = 404;
			return;
		}
		ctx.Response.OutputStream.Write(reply, 0, reply.Length);
	}

	/// <summary>The reply to /download_list: data_version, download_list (the files) and pack_list (file, pack, order).</summary>
	string fileList()
	{
		var files = new List<Dictionary<string, object>>();
		var packs = new List<Dictionary<string, object>>();
		foreach (string pack in Directory.GetDirectories(folder_).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal))
		{
			int order = 0;
			foreach (string file in packFiles(pack))
			{
				byte[] data = File.ReadAllBytes(file);
				files.Add(new Dictionary<string, object>
				{
					["filename"] = Path.GetFileName(file),
					["size"] = data.Length,
					["hash"] = Libs.md5(data),
					["ckf_size"] = blob(file).Length,
					["update_time"] = File.GetLastWriteTimeUtc(file).ToString("yyyy-MM-dd HH:mm:ss"),
					["key1"] = key1(file),
				});
				packs.Add(new Dictionary<string, object> { ["filename"] = Path.GetFileName(file), ["packname"] = pack, ["pack_order"] = order++ });
			}
		}
		return JsonSerializer.Serialize(new Dictionary<string, object> { ["data_version"] = DataVersion, ["download_list"] = table(files), ["pack_list"] = table(packs) });
	}

	static Dictionary<string, object> table(IList<Dictionary<string, object>> entry)
	{
		return new Dictionary<string, object> { ["num_results"] = entry.Count, ["entry"] = entry };
	}

	IEnumerable<string> packFiles(string pack)
	{
		return Directory.GetFiles(Path.Combine(folder_, pack)).OrderBy(n => n, StringComparer.Ordinal);
	}

	/// <summary>A placeholder key per file name (16 characters, the AES key length).</summary>
	static string key1(string file)
	{
		return Libs.md5(Path.GetFileName(file)).Substring(0, 16);
	}

	/// <summary>The file as it travels in a pack: BZip2 (except asset bundles), then AES with its key1.</summary>
	static byte[] blob(string file)
	{
		byte[] data = File.ReadAllBytes(file);
		if (Path.GetFileName(file).IndexOf("unity3d") < 0) data = GZip.compress(data);
		return Aes.Encrypt(data, key1(file));
	}
}
