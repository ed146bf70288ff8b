using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>ResourceManager's downloader against the server stand-in (two packs): the file list, the packs on worker
/// threads, the encrypted store under SaveLoad.DocumentPath and the read-back.</summary>
public class DownloaderTests : IDisposable
{
	/// <summary>
	/// Values run 0, 7, 14, … modulo 251, so the payload is binary, not text, and 5000 bytes long.
	/// </summary>
	static readonly byte[] Table = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7 % 251)).ToArray();
	/// <summary>
	/// Kept in ordinal order to match the sorted names that the file-list test compares.
	/// </summary>
	static readonly string[] Names = { "bundle.unity3d", "card_1.txt", "card_2.txt", "card_3.txt", "table.bytes" };
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets its own server folder.
	/// </summary>
	readonly string folder_ = Path.Combine(Path.GetTempPath(), "game-server-" + Guid.NewGuid().ToString("N"));
	readonly GameServer server_;
	readonly ResourceManager rm_;

	public DownloaderTests()
	{
		put("pack_a/card_1.txt", System.Text.Encoding.UTF8.GetBytes("Card 1"));
		put("pack_a/table.bytes", Table);
		put("pack_a/card_2.txt", System.Text.Encoding.UTF8.GetBytes("Card 2"));
		put("pack_b/card_3.txt", System.Text.Encoding.UTF8.GetBytes("Card 3"));
		var zip = new MemoryStream();
		// leaveOpen keeps the stream usable after the archive is disposed. The archive writes its
		// directory on dispose, so ToArray must come after the using block.
		using (var a = new ZipArchive(zip, ZipArchiveMode.Create, true))
		using (var w = new StreamWriter(a.CreateEntry("card_4.txt").Open())) w.Write("Card 4");
		put("pack_b/bundle.unity3d", zip.ToArray());

		// Port 0 lets the system choose a free port; the listener is stopped again so the server
		// can bind to it.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server_ = new GameServer(folder_, port) { DataVersion = 7 };
		// The URL is set before the boot because the Test scene's load rebuilds ResourceManager;
		// rm_ is taken only after that.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/");
		Run.Boot(SceneBase.eScene.Test);
		Run.Until(() => Run.Panel<Menu_Test>() != null, 5f, "the Test scene, whose load rebuilds ResourceManager");
		rm_ = ResourceManager.Instance;
	}

	public void Dispose()
	{
		server_.stop();
		// Cleared so that later tests do not reach a server that has stopped.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		Directory.Delete(folder_, true);
	}

	void put(string name, byte[] data)
	{
		string path = Path.Combine(folder_, name);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, data);
	}

	/// <summary>Runs the routine as a coroutine on the ResourceManager until it ends; sample runs each frame.</summary>
	void drive(IEnumerator routine, Action sample = null)
	{
		bool done = false;
		// wrap yields the routine as a nested coroutine, so done turns true only once the routine
		// has run to its end.
		rm_.StartCoroutine(wrap(routine, () => done = true));
		Run.Until(() => { sample?.Invoke(); return done; }, 10f, "the downloader");
	}
	static IEnumerator wrap(IEnumerator routine, Action end) { yield return routine; end(); }

	/// <summary>
	/// The server adds requests from its own threads, so a copy is taken under the lock.
	/// </summary>
	List<string> requestsFrom(int index) { lock (server_.Requests) return server_.Requests.Skip(index).ToList(); }

	[Fact]
	public void FileListGivesEveryFileToFetchWithItsSize()
	{
		drive(rm_.downloadFileList(true));
		Assert.True(rm_.isExistsDownloadList());
		Assert.Equal(Names, rm_.NowDownloadFiles.Select(f => f.filename).OrderBy(n => n, StringComparer.Ordinal));
		Assert.Equal(5, ResourceManager.NowDownloadTotalCount);
		// The listed total equals the size of every file on the server, the zip included.
		Assert.Equal(Directory.GetFiles(folder_, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length), (long)ResourceManager.NowDownloadAllByte);
		// Fetching the list alone stores nothing.
		Assert.False(rm_.isExistsLocal("card_1.txt"));
	}

	[Fact]
	public void DownloadAllStoresEveryPackAndLoadGivesTheFilesBack()
	{
		var rates = new List<float>();
		bool countedAll = false;
		drive(rm_.downloadAll(true), () =>
		{
			rates.Add(ResourceManager.ProgressRate);
			// The count has to reach 5 while IsDownloadNow is still true.
			countedAll |= rm_.IsDownloadNow && ResourceManager.NowDownloadCount == 5;
		});
		Assert.Contains("GET /pack/pack_a", requestsFrom(0));
		Assert.Contains("GET /pack/pack_b", requestsFrom(0));
		Assert.True(countedAll, "every stored file counted while downloading");
		Assert.True(rates.Zip(rates.Skip(1), (a, b) => b >= a).All(x => x), "progress never goes back");
		Assert.Equal(1f, ResourceManager.ProgressRate);
		Assert.Equal(ResourceManager.NowDownloadAllByte, ResourceManager.NowDownloadByte);
		Assert.All(Names, n => Assert.True(rm_.isExistsLocal(n), n));
		// The stored file is named from the md5 of the file name, and its content does not hold
		// the plain text.
		Assert.DoesNotContain("Card 1", File.ReadAllText(Directory.GetFiles(SaveLoad.DocumentPath, Libs.md5("card_1.txt") + "*").Single()));

		drive(rm_.load("table.bytes"));
		Assert.True(ResourceManager.result);
		Assert.Equal(Table, ResourceManager.bin);
		Assert.Equal("Card 3", ResourceManager.loadText("Cards/card_3"));
		drive(ResourceManager.loadAssetBundle("bundle"));
		Assert.Equal("Card 4", ResourceManager.LastAssetBundle.LoadAsset<TextAsset>("card_4").text);
	}

	[Fact]
	public void SecondDownloadAllSkipsStoredFilesAndSendsTheDataVersion()
	{
		drive(rm_.downloadAll(true));
		int before = requestsFrom(0).Count;
		drive(rm_.downloadAll(true));
		// The second run sends only the list request, carrying the server's DataVersion of 7.
		Assert.Equal(new[] { "POST /download_list data_version=7" }, requestsFrom(before));
		Assert.Equal(0, ResourceManager.NowDownloadTotalCount);
		Assert.Equal(1f, ResourceManager.ProgressRate);
	}

	[Fact]
	public void UpdatedFileIsFetchedAgainAndReplacesItsOldCopy()
	{
		drive(rm_.downloadAll(true));
		put("pack_a/card_1.txt", System.Text.Encoding.UTF8.GetBytes("Card 1 new"));
		// The new content and the later write time mark card_1 as changed; card_2 in the same pack
		// must still read back.
		File.SetLastWriteTimeUtc(Path.Combine(folder_, "pack_a/card_1.txt"), DateTime.UtcNow.AddMinutes(1));
		int before = requestsFrom(0).Count;
		drive(rm_.downloadAll(true));
		Assert.Contains("GET /pack/pack_a", requestsFrom(before));
		Assert.DoesNotContain("GET /pack/pack_b", requestsFrom(before));
		Assert.Equal("Card 1 new", ResourceManager.loadText("card_1"));
		// The old copy is replaced, so only one stored file is left for the name.
		Assert.Single(Directory.GetFiles(SaveLoad.DocumentPath, Libs.md5("card_1.txt") + "*"));
		Assert.Equal("Card 2", ResourceManager.loadText("card_2"));
	}

	[Fact]
	public void OneWorkerFetchesThePacksOneAfterTheOther()
	{
		// A private static is set through reflection to allow one worker.
		typeof(ResourceManager).GetField("SAVE_THREAD_NUM_MAX", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, 1);
		drive(rm_.downloadAll(true));
		// Skip(1) drops the list request, and Take(2) keeps only the method and the path.
		Assert.Equal(new[] { "POST /signed_url", "GET /pack/pack_a", "POST /signed_url", "GET /pack/pack_b" },
			requestsFrom(0).Skip(1).Select(r => string.Join(" ", r.Split(" ").Take(2))));
	}

	[Fact]
	public void FileFailingItsCheckIsLeftAndTheDownloadEnds()
	{
		drive(rm_.downloadFileList(true));
		// The content changes after the list was taken, so card_3 no longer matches what the list
		// gave.
		put("pack_b/card_3.txt", System.Text.Encoding.UTF8.GetBytes("Card 9"));
		drive(rm_.downloadAll(false));
		// A pack that fails its check is fetched only once.
		Assert.Single(requestsFrom(0), r => r == "GET /pack/pack_b");
		Assert.False(rm_.isExistsLocal("card_3.txt"));
		// The rest of the failing pack is still stored.
		Assert.True(rm_.isExistsLocal("bundle.unity3d"));
	}

	[Fact]
	public void SpritesLoadIntoAnEmptyCacheAndPngFilesMakeOneEach()
	{
		const string cover = "Textures/Common/Collection/cover";
		// Cleared so that each lookup path has to fill an empty cache.
		ResourceManager.clearSpriteCache();
		Assert.Equal("cover", ResourceManager.loadSpriteByPath("cover", cover).name);
		ResourceManager.clearSpriteCache();
		Assert.Equal("cover", ResourceManager.loadSpriteBySpriteName("cover", cover).name);

		string png = Path.Combine(Application.dataPath, "Resources", cover + ".png");
		put("card_a.png", File.ReadAllBytes(png));
		put("card_b.png", File.ReadAllBytes(png));
		ResourceManager.CreateSprite(Path.Combine(folder_, "card_a.png"));
		Sprite b = ResourceManager.CreateSprite(Path.Combine(folder_, "card_b.png"));
		// card_a is made a second time after card_b, and the lookup returns this latest sprite.
		Sprite a = ResourceManager.CreateSprite(Path.Combine(folder_, "card_a.png"));
		Assert.Same(a, ResourceManager.loadSpriteBySpriteName("card_a"));
		Assert.Same(b, ResourceManager.loadSpriteBySpriteName("card_b"));
	}

	[Fact]
	public void SceneRebuiltMidDownloadWaitsForItsWorkers()
	{
		// Not driven here, so the download is still running when the scene is replaced.
		rm_.StartCoroutine(rm_.downloadAll(true));
		Run.Until(() => requestsFrom(0).Any(r => r.StartsWith("GET /pack/")), 10f, "a pack on a worker");
		int logged = UnityEngine.Debug.Lines.Count;
		// Replacing the scene while a worker is mid-pack must log no exception during the
		// teardown.
		UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
		Engine.Frame();
		Assert.DoesNotContain(UnityEngine.Debug.Lines.Skip(logged), l => l.StartsWith("[Exception]"));
	}

	[Fact]
	public void BrokenSignedUrlReplyIsAskedAgain()
	{
		// One broken reply gives 3 signed_url posts: one for each of the two packs, plus one
		// retry.
		server_.BrokenSignedUrlReplies = 1;
		drive(rm_.downloadAll(true));
		Assert.Equal(3, requestsFrom(0).Count(r => r.StartsWith("POST /signed_url")));
		Assert.All(Names, n => Assert.True(rm_.isExistsLocal(n), n));
	}
}
