/*
 * Wraps the dictionaries and lists that MiniJSON's Json.Deserialize returns, so callers read typed
 * values by key or index without casting. JsonDic getters answer a missing dictionary or key with
 * a fallback instead of throwing: -1 for int, -1.0f for float, false, an empty string or null. A
 * stored -1 therefore looks the same as an absent key. getJsonList and getJsonDic chain into
 * nested arrays and objects.
 */
using UnityEngine;
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;

public class JsonList
{
	private IList jsonObj;

	public JsonList(System.Collections.IList list)
	{
		jsonObj = list;
	}

	public JsonDic getJsonDic(int index)
	{
		// Only the upper bound is checked: an index past the end gives null, and an element that
		// is not a dictionary gives a JsonDic whose isJson() is false.
		if (jsonObj.Count <= index){return null;}
		return new JsonDic(jsonObj[index] as IDictionary);
	}
}

public class JsonDic
{
	public IDictionary jsonObj; 
	
	public JsonDic(string json)
	{
		// The as-cast leaves jsonObj null when the decoded result is not an IDictionary, for
		// example a top-level array; isJson reports this.
		jsonObj = Json.Deserialize(json) as IDictionary;
	}

	public JsonDic(IDictionary json_dic)
	{
		jsonObj = json_dic;
	}

	public JsonList getJsonList(String key)
	{
		// Always returns a JsonList, even when the key is missing; the wrapped list is then null.
		return new JsonList( getIList(key) );
	}

	public  byte [] getBase64URLBytes(string key)
	{
		if(jsonObj == null){return null;}
	    object ret = jsonObj[key];
	    if(ret == null){return null;}
		// Maps the URL-safe alphabet back to standard Base64 ('-' to '+', '_' to '/') but adds no
		// padding, so text whose length is not a multiple of four makes FromBase64String throw.
		return Convert.FromBase64String(((string) ret).Replace('-', '+').Replace('_', '/'));
	}
  
  	public  byte [] getBase64Bytes(string key)
    {
      if(jsonObj == null){return null;}
      object ret = jsonObj[key];
      if(ret == null){return null;}
	  return Convert.FromBase64String( (string) ret);
    }

  	public int getInt(string key)
    {
      if(jsonObj == null){return -1;}
      
      var val = jsonObj[key];
      
      if(val == null){return -1;}
      // Parses the value's text, so a number stored as a string also works; text that is not an
      // integer, such as a decimal, throws.
      return int.Parse(val.ToString());
    }
  
  
  	public bool isJson(){return (jsonObj != null);}

    public bool isExist(string key)
    {
        if (jsonObj == null) { return false; }
        return jsonObj.Contains(key);
    }

    public JsonDic getJsonDic(String key)
    {
    	var table = getIDictionary(key);

    	if (table == null){return null;}
	
	    return new JsonDic( table );
    }

    public float getFloat(String key)
    {
      if(jsonObj == null){return -1.0f;}
      
      var val = jsonObj[key];
      
      if(val == null){return -1.0f;}
      return float.Parse(val.ToString());
    }
  
    public bool getBool(string key)
    {
      if(jsonObj == null){return false;}
      object val = jsonObj[key];
      if(val == null){return false;}
      
      string flag = val.ToString();
      
      // A JSON true arrives as a bool whose ToString is "True"; only these five spellings count as
      // true, so "1" or "yes" give false.
      if(flag == "True" || flag == "T" || flag == "true" || flag == "t" || flag == "TRUE"){return true;}
      return false;
    }
  
  	public string getString(string key)
    {
      if(jsonObj == null){return String.Empty;}
      object val = jsonObj[key];
      if(val == null){return String.Empty;}
      return val.ToString();
    }



	private IList getIList(String key)
	{
		if(jsonObj == null){return null;}
	    object val = jsonObj[key];
	    if(val == null){return null;}
		// A present value that is not a list makes this cast throw, unlike getIDictionary's
		// as-cast, which yields null.
		return (IList)val;
	}

	private IDictionary getIDictionary(String key)
	{
		if(jsonObj == null){return null;}
		return jsonObj[key] as IDictionary;
	}




}
