/*
 * Saves and loads objects as files, either under a writable document folder or at a path used as
 * given, optionally through Aes encryption. save serializes to XML bytes and writes them, while
 * load reads the bytes back, tries XML deserialization and falls back to MemoryUtil.ToData. A
 * static table shared by every instance holds a hash of the bytes for each file name, and delete
 * removes that entry along with the file.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Security.Cryptography;
using System.IO;

public class SaveLoad
{
	/// <summary>
	/// Cache for DocumentPath; an empty string means it has not been computed yet.
	/// </summary>
	static string doc_path_ = string.Empty;

	public static string DocumentPath
	{
		get
		{
			if(doc_path_ == string.Empty)
			{
				doc_path_ = GetDocumentPath();
			}

			return doc_path_;
		}
	}

    /// <summary>
    /// Maps a file name to Libs.getHashCode of the bytes last loaded, or first saved, under that
    /// name.
    /// </summary>
    static System.Collections.Hashtable dataHashtable = new System.Collections.Hashtable();

    /// <summary>
    /// Any exception while reading the write time is logged, and 0 is returned instead of a Unix
    /// time.
    /// </summary>
    public double getLastUpdateFileTime(string fileName)
	{
        DateTime time;

        try
        {
            time = System.IO.File.GetLastWriteTime(DocumentPath + "/" + fileName);
        }
        catch(Exception e)
        {
            Debug.LogWarning(e);
            return 0;
        }
        return Libs.calcDateToUnix(time);
	}

    public bool load<Type>(string fileName, ref Type data, bool isSavePathDocument, bool isAES = true)
    {
        data = load<Type>(fileName, isSavePathDocument, isAES);
        return data != null;
    }

    public Type load<Type>(string fileName, bool isSavePathDocument, bool isAES = true)
    {
        byte[] buf = null;
        if (isSavePathDocument)
        {
            buf = LoadXML(DocumentPath + "/" + fileName, isAES);
        }
        else
        {
            buf = LoadXML(fileName, isAES);
        }
     
        if (buf != null)
        {
            // Hashtable.Add throws on an existing key, so the old hash is removed first; every
            // successful load refreshes the entry.
            if (dataHashtable.Contains(fileName))
            {
                dataHashtable.Remove(fileName);
            }

            dataHashtable.Add(fileName, Libs.getHashCode(buf));

            object ret = null;
            try
            {
                ret = Xml.DeserializeObject<Type>(MemoryUtil.ToStringUTF8(buf));
            }catch(Exception e)
			{
				Debug.Log("not support xml : " + e);
            }
            // If the XML fails to parse or yields null, the same bytes go through
            // MemoryUtil.ToData instead.
            if( ret == null)
            {
                ret = MemoryUtil.ToData<Type>(buf);
            }

            return (Type)ret;
        }

        return default(Type);
    }

    public bool loadFromResources<Type>(string fileName,ref Type data)
    {
        // Reads a TextAsset from Resources, with no XML step and no decryption; returns false when
        // the asset is not found.
        var res = (TextAsset)Resources.Load(fileName, typeof(TextAsset));

        if (res != null)
        {
            data = MemoryUtil.ToData<Type>(res.bytes);
            return true;
        }
        return false;
    }

	public bool save<Type>(string fileName, Type data ,bool isSavePathDocument , bool isAES = true)
	{

		string xml = Xml.SerializeObject<Type>(data);
		
		byte[] byteData = MemoryUtil.ToByte(xml);
		if( byteData == null)
		{
			return false;
		}
         
        //save hashcode
        string hash = Libs.getHashCode(byteData);

        // An existing entry is left untouched, so the stored hash keeps the value from the first
        // save or from the last load.
        if (dataHashtable.Contains(fileName))
        {
        }
        else
        {
            dataHashtable.Add(fileName, hash);
        }
        
        if (isSavePathDocument)
        {
            return CreateXML(DocumentPath + "/" + fileName, byteData , isAES);
        }
        else
        {
            return CreateXML(fileName, byteData , isAES);
        }

    }

    /// <summary>
    /// Always deletes from the document folder, whatever path flag the file was saved with; a
    /// missing file is skipped.
    /// </summary>
    public void delete(string fileName)
    {
        if (dataHashtable.Contains(fileName))
        {
            dataHashtable.Remove(fileName);
        }

        string path = DocumentPath + "/" + fileName;

        if (Aes.Exists(path))
            Aes.Delete(path);

    }

    public bool CreateXML (string path, byte[] data ,bool isAES )
	{
        if (isAES)
        {
            Aes.Encrypt(data, path, "<ENCRYPTION_PASSPHRASE>", true);
        }
        else
        {
            System.IO.File.WriteAllBytes(path, data);
        }
        return true;
    }

	private byte[] LoadXML(string path , bool isAES)
	{
		byte[] data = null;

        // A missing encrypted file returns null without any read; a plain read logs any failure
        // and returns null.
        if ( !Aes.Exists(path) && isAES)
        {
            return null;
        }

        if (isAES)
        {
            data = Aes.Decrypt(path, "<ENCRYPTION_PASSPHRASE>");
        }
        else
        {
            try
            {
                data = System.IO.File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                Debug.LogWarning(e);
                return null;
            }
        }


		return data;
	}

	/// <summary>
	/// OSに応じた書き込み可能なDocumentのパスを取得
	/// </summary>
	/// <returns></returns>
	public static string GetDocumentPath()
	{
		if (Application.isEditor)
		{
			string path = Application.dataPath;
			
			// In the editor, dataPath is the project's Assets folder, so /Proj/Assets becomes
			// /Proj/Documents.
			return path.Substring(0, path.LastIndexOf('/')) + "/Documents";
		}
		else
		{
			return Application.persistentDataPath;
		}
	}
}
