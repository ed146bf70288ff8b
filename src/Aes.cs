using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;


#if UNITY_EDITOR
using UnityEditor;
#endif

public class Aes
{
	static public bool bUseAes = true;
#if UNITY_EDITOR
	private const int ONE_WRITE = 2 * 1024;
#else
	private const int ONE_WRITE = 2 * 1024;
#endif
	
	public Aes()
	{
	}

	static public byte[] last_data { get; private set; }
	static public IEnumerator EncryptAsync(MonoBehaviour root, byte[] bytes,string password, bool isZeroPading = false)
	{
		if(bUseAes) {
			AesManaged aes = createAes(password);
			byte[] bytesIV = aes.IV;
			ICryptoTransform encrypt = aes.CreateEncryptor();
			var outfs = new MemoryStream();
			
			outfs.Write(bytesIV, 0, 16);
			var cs = new CryptoStream(outfs, encrypt, CryptoStreamMode.Write);
			yield return root.StartCoroutine(writeCoroutine(bytes, cs));
			cs.Close();
			encrypt.Dispose();
			outfs.Close();

			last_data = outfs.ToArray();
		}
	}

	static public byte[] Encrypt(byte[] bytes, string password, bool isZeroPading = false)
	{
		if(bUseAes) {
			AesManaged aes = createAes(password);
			byte[] bytesIV = aes.IV;
			ICryptoTransform encrypt = aes.CreateEncryptor();
			var outfs = new MemoryStream();

			outfs.Write(bytesIV,0,16);
			var cs = new CryptoStream(outfs, encrypt, CryptoStreamMode.Write);

			int len = bytes.Length;
			cs.Write(bytes, 0, len);
			cs.Close();
			encrypt.Dispose();
			outfs.Close();

			byte[] result = outfs.ToArray();
			return result;
		}
		return null;
	}

	static public void Encrypt(byte[] bytes, string outfilepath, string password, bool isZeroPading = false)
	{	
		if(bUseAes) {
			outfilepath = EncryptPath(outfilepath);
		}

		try {
			Encrypt2(bytes, outfilepath, password, isZeroPading);
		} catch(Exception ex) {
			throw ex;
		}
	}

	static public void Encrypt2(byte[] bytes, string outfilepath, string password, bool isZeroPading = false)
	{	
		if(bUseAes) {
			byte[] result = Encrypt(bytes, password, isZeroPading);
			
			try {
				if(!File.Exists(outfilepath)) {
					string dir = outfilepath.Substring(0, outfilepath.LastIndexOf("/")); 
					Directory.CreateDirectory(dir);
				}
				FileStream fs = new FileStream(outfilepath, FileMode.Create);
				fs.Write(result, 0, result.Length);
				fs.Close();
			} catch(Exception e) {
				Debug.Log("not found of encrypt file:" + outfilepath + "," + e);
				throw e;
			}
		} else {
			File.WriteAllBytes(outfilepath, bytes);
		}
	}
	
	static public IEnumerator EncryptAndSaveAsync(MonoBehaviour	root, byte[] bytes, string outfilepath, string password, bool isZeroPading = false)
	{
		yield return root.StartCoroutine(EncryptAsync(root, bytes, password, isZeroPading));
		FileStream st = new FileStream(outfilepath, FileMode.Create);
		yield return root.StartCoroutine(writeCoroutine(last_data, st));
		st.Close();
	}

	private static void onEndWrite(System.IAsyncResult ret)
	{
	}

	class AesThread
	{
		public byte[] dat;
		public byte[] out_data;
		public string password;
		public AesThread() { }

		public void clear()
		{
			out_data = null;
			dat = null;
		}
		public void decrypt()
		{
			AesManaged aes = createAes(password);
			byte[] bytesIV = aes.IV;
			
			var fs = new MemoryStream(dat, 0, dat.Length);
			fs.Read(bytesIV,0,16);
			aes.IV = bytesIV;
			
			ICryptoTransform decrypt = aes.CreateDecryptor();
			var outs = new MemoryStream();
			CryptoStream cs = new CryptoStream(outs, decrypt, CryptoStreamMode.Write);
			
			byte[] bytes = new byte[ONE_WRITE];
			int read_dat;
			while ((read_dat = fs.Read(bytes, 0, bytes.Length))>0)
			{
				cs.Write(bytes,0, read_dat);
			}
			try {
				fs.Close();
				cs.Close();
				decrypt.Dispose();
				outs.Close();
			}
			catch (System.Exception err) {
				Debug.LogWarning(err);
				outs.Close();
				return ;
			}
			
			out_data = outs.ToArray();
		}
	}
	
	static public IEnumerator DecryptAsync(byte[] fileData, string password)
	{
		if(bUseAes) {
			var t = new AesThread();
			t.dat = fileData;
			t.password = password;
			System.Threading.Thread thread = new System.Threading.Thread(t.decrypt);
			thread.Start();
			while(thread.IsAlive) {
				yield return null;
			}
			last_data = t.out_data;
			t.clear();
			t = null;

		} else {
			last_data = fileData;
		}
	}
	
	static public byte[] Decrypt(byte[] fileData, string password)
	{
		if(bUseAes) {
			AesManaged aes = createAes(password);
			byte[] bytesIV = aes.IV;

			var fs = new MemoryStream(fileData, 0, fileData.Length);
			fs.Read(bytesIV,0,16);
			aes.IV = bytesIV;

			ICryptoTransform decrypt = aes.CreateDecryptor();
			var outfs = new MemoryStream();
			CryptoStream cs = new CryptoStream(outfs, decrypt, CryptoStreamMode.Write);

			byte[] bytes = new byte[ONE_WRITE];
			int read_dat;
			while ((read_dat = fs.Read(bytes, 0, bytes.Length))>0)
			{
			    cs.Write(bytes,0, read_dat);
			}
			try {
				fs.Close();
				cs.Close();
				decrypt.Dispose();
				outfs.Close();
			}
			catch (System.Exception err) {
				Debug.LogWarning(err);
				outfs.Close();
				return null;
			}

			return outfs.ToArray();
		}
		return fileData;
	}
	
	static public byte[] Decrypt(string filepath, string password)
	{
		filepath = EncryptPath(filepath);
		return Decrypt2(filepath, password);
	}
	
	static public byte[] Decrypt2(string filepath, string password)
	{
		if(filepath == string.Empty) {
			return null;
		}

		if(bUseAes) {
			FileStream fs = new FileStream(filepath, FileMode.Open);
			byte[] bytes = new byte[fs.Length];
			fs.Read(bytes, 0, (int)fs.Length);
			fs.Close();
			return Decrypt(bytes, password);
		}
		return File.ReadAllBytes(filepath);
	}

	static public bool Exists(string path)
	{
		if(bUseAes) {
			return File.Exists(EncryptPath(path));
		}
		return File.Exists(path);
	}

	static public void Delete(string path)
	{
		if(bUseAes) {
			File.Delete(EncryptPath(path));
		} else {
			File.Delete(path);
		}
	}

	static public string EncryptPath(string path)
	{
		string file_name = Path.GetFileName(path);
		if(file_name == string.Empty) {
			return string.Empty;
		}
		string file_key = Libs.md5(file_name);
		return path.Replace(file_name, file_key);
	}
	
	static AesManaged createAes(string password)
	{
		AesManaged aes = new AesManaged();
		aes.BlockSize = 128;
		aes.KeySize = 128;
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		
		aes.GenerateIV();
		
		byte[] passwordBytes = System.Text.Encoding.UTF8.GetBytes (password);
		byte[] tmp = new byte[16];
		for(int i = 0; i < 16; i++) {
			if(i < passwordBytes.Length) {
				tmp[i] = passwordBytes[i];
			} else {
				tmp[i] = 0;
			}
		}
		aes.Key = tmp;
		return aes;
	}

	static IEnumerator writeCoroutine(byte[] bytes , Stream stream)
	{
		int len = bytes.Length;
		int now_write_sum = 0;
		while(len > now_write_sum) {
			int now_write = Mathf.Min(ONE_WRITE, len - now_write_sum);
			stream.Write(bytes, now_write_sum, now_write);
			now_write_sum += now_write;
			yield return null;
		}
	}
}
