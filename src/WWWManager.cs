/*
 * Sends form-encoded POST requests to a server and hands the reply body back as text in a WWW2.
 * The base address comes from the GAME_SERVER_URL environment variable. Instance makes a
 * GameObject kept across scene loads on first use. send starts a coroutine that adds data_version
 * to the fields, so setDataVersion must be called first. The coroutine polls the HttpClient task
 * each frame, decodes the body as UTF-8 and then calls the callback inside Unity's coroutine
 * update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// サーバ通信の結果.
/// </summary>
public class WWW2
{
	public enum eMode
	{
		Post,
	}

	public string text = string.Empty;
}

/// <summary>
/// サーバのURL. 接続先は環境変数GAME_SERVER_URL（なければこのマシン）.
/// </summary>
public static class URL
{
	static string SERVER
	{
		get
		{
			string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			return string.IsNullOrEmpty(url) ? "http://localhost:8080/" : url.TrimEnd('/') + "/";
		}
	}

	public static string DOWNLOAD_LIST { get { return SERVER + "download_list"; } }
	public static string GET_SIGNED_URL { get { return SERVER + "signed_url"; } }

	/// <summary>
	/// 開発サーバかどうか.
	/// </summary>
	public static bool IsDevelopServer { get { return Configs.IsDebug; } }
}

/// <summary>
/// サーバ通信の管理. 結果はメインスレッドでコールバックに返す.
/// </summary>
public class WWWManager : MonoBehaviour
{
	static WWWManager instance_ = null;
	public static WWWManager Instance
	{
		get
		{
			if(instance_ == null)
			{
				GameObject go = new GameObject("WWWManager");
				instance_ = Libs.attachComponent<WWWManager>(go);
				DontDestroyOnLoad(go);
			}
			return instance_;
		}
	}

	static readonly HttpClient client_ = new HttpClient();
	int data_version_ = 0;

	/// <summary>
	/// 以後の通信に付けるデータバージョンを設定する.
	/// </summary>
	public void setDataVersion(int version)
	{
		data_version_ = version;
	}

	/// <summary>
	/// POST通信を開始する. 終わるとcbに結果を渡す.
	/// </summary>
	public void send(string url, WWW2.eMode mode, Dictionary<string, string> posts, Dictionary<string, string> headers, Action<WWW2> cb)
	{
		StartCoroutine(sendCoroutine(url, posts, cb));
	}

	IEnumerator sendCoroutine(string url, Dictionary<string, string> posts, Action<WWW2> cb)
	{
		var request = new HttpRequestMessage(HttpMethod.Post, url);
		// The caller's fields are copied, with null giving an empty set, so their dictionary is
		// left unchanged. A data_version entry of theirs is overwritten.
		var fields = new Dictionary<string, string>(posts ?? new Dictionary<string, string>());
		fields["data_version"] = data_version_.ToString();
		request.Content = new FormUrlEncodedContent(fields);
		Task<HttpResponseMessage> task = client_.SendAsync(request);
		// Yielding each frame waits without blocking the main thread.
		while(!task.IsCompleted)
		{
			yield return null;
		}

		WWW2 result = new WWW2();
		// A failed request leaves text empty and the callback still runs. A non-success status
		// code is not a fault, so its body is read.
		if(!task.IsFaulted)
		{
			Task<byte[]> body = task.Result.Content.ReadAsByteArrayAsync();
			while(!body.IsCompleted)
			{
				yield return null;
			}
			result.text = System.Text.Encoding.UTF8.GetString(body.Result);
		}
		if(cb != null)
		{
			cb(result);
		}
	}
}
