/*
 * Despite the class name, this compresses and decompresses with BZip2 streams from the Ionic
 * library, entirely in memory. decompress reads in 2048-byte chunks until Read returns 0.
 * decompressAsync uses the same loop but yields one frame per chunk and stores the result in the
 * static last_data, so callers read it after the coroutine ends and before another run overwrites
 * it. The path overload loads the whole file into memory first.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class GZip{
	private const int ONE_WRITE_SIZE = 2048;
	
	/// <summary>
	/// Shared by every decompressAsync call; two overlapping runs overwrite each other's result.
	/// </summary>
	public static byte[] last_data{ get; private set; }
	/// <summary>
	/// 非同期で解凍する
	/// 
	/// 終わってバイナリが欲しかったらlast_dataから取り出して下さい
	/// </summary>
	public static IEnumerator decompressAsync(byte[] zipData)
	{
		int len = 0;
		byte[] buf = new byte[ONE_WRITE_SIZE];

		//元データの保存ストリーム
		MemoryStream inStream = new MemoryStream(zipData);
		//見るためにデータを変換するストリーム
		Ionic.BZip2.BZip2InputStream decompStream = new Ionic.BZip2.BZip2InputStream(inStream);
		//変換した後のデータを保存するストリーム
		MemoryStream outStream = new MemoryStream();
		while ((len = decompStream.Read(buf, 0, buf.Length)) > 0) {
			outStream.Write(buf, 0, len);
			// Output of 1,048,576 bytes takes at least 1,048,576 / 2048 = 512 frames, more when
			// Read returns short chunks.
			yield return null;
		}
		decompStream.Close();
		
		last_data = outStream.ToArray();
	}
	
	/// <summary>
	/// byte配列を解凍する
	/// </summary>
	public static byte[] decompress(byte[] zipData)
	{
		int len;
		byte[] buf = new byte[ONE_WRITE_SIZE];

		//元データの保存ストリーム
		MemoryStream inStream = new MemoryStream(zipData);
		//見るためにデータを変換するストリーム
		Ionic.BZip2.BZip2InputStream decompStream = new Ionic.BZip2.BZip2InputStream(inStream);
		//変換した後のデータを保存するストリーム
		MemoryStream outStream = new MemoryStream();

		try{
			while ((len = decompStream.Read(buf, 0, buf.Length)) > 0) {
				outStream.Write(buf, 0, len);
			}
		}catch(System.Exception e){
			throw e;
		}
		decompStream.Close();
		
		return outStream.ToArray();
	}

	/// <summary>
	/// ファイルを読み込んで解凍する
	/// </summary>
	public static byte[] decompress(string zipPath)
	{
		FileStream stream_in = new FileStream(zipPath, FileMode.Open, FileAccess.Read);
		byte[] data = new byte[stream_in.Length];
		stream_in.Read(data, 0, (int)stream_in.Length);
		stream_in.Close();

		return decompress(data);
	}

	/// <summary>
	/// byte配列を圧縮する
	/// </summary>
	public static byte[] compress(byte[] data)
	{
		MemoryStream dest_str = new MemoryStream();
		Ionic.BZip2.BZip2OutputStream compStream = new Ionic.BZip2.BZip2OutputStream(dest_str);
		compStream.Write(data, 0, data.Length);
		// Close comes before ToArray so the final compressed block is written;
		// MemoryStream.ToArray still works after the stream is closed.
		compStream.Close();
		
		return dest_str.ToArray();
	}


	/// <summary>
	/// Holds an input array and a result array; decompress fills out_data from dat with the same
	/// chunked loop, and clear drops both.
	/// </summary>
	private class GZipThread{
		public byte[] dat;
		public byte[] out_data;

		public void clear(){ out_data = null; dat = null; }
		public void decompress()
		{
			byte[] buf = new byte[ONE_WRITE_SIZE];

			//元データの保存ストリーム
			MemoryStream inStream = new MemoryStream(dat);
			//見るためにデータを変換するストリーム
			Ionic.BZip2.BZip2InputStream decompStream = new Ionic.BZip2.BZip2InputStream(inStream);
			//変換した後のデータを保存するストリーム
			MemoryStream outStream = new MemoryStream();

			int len;
			while ((len = decompStream.Read(buf, 0, buf.Length)) > 0) {
				outStream.Write(buf, 0, len);
			}
			decompStream.Close();

			out_data = outStream.ToArray();
		}

		public void compress()
		{
		}
	}
}
