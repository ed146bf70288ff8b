/*
 * Reads typed values from a decoded JSON dictionary passed in on each call, so no wrapper object
 * is needed. When the dictionary or the key is missing, it returns the fallbacks -1, -1.0f, false,
 * an empty string or null rather than throwing. Values that are present are converted from their
 * ToString text or cast directly, so a value of the wrong kind throws.
 */
using UnityEngine;
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;

public class MiniJsonRap
{
  public MiniJsonRap(){}
  
  public static byte [] getBase64URLBytes(IDictionary jsonObj, string key)
  {
    if(jsonObj == null){return null;}
    
    object ret = jsonObj[key];
    
    if(ret == null){return null;}

	// Maps '-' to '+' and '_' to '/' without adding padding. A value that is not a string makes
	// the cast throw.
	return Convert.FromBase64String(((string) ret).Replace('-', '+').Replace('_', '/'));
  }
  
  public static byte [] getBase64Bytes(IDictionary jsonObj, string key)
  {
    if(jsonObj == null){return null;}
    
    object ret = jsonObj[key];
    
    if(ret == null){return null;}
    return Convert.FromBase64String( (string) ret);
  }
  
  public static int getInt(IDictionary jsonObj, string key)
  {
    if(jsonObj == null){return -1;}
    
    var val = jsonObj[key];
    
    if(val == null){return -1;}
    // Text that is not an integer, such as a JSON decimal, makes int.Parse throw.
    return int.Parse(val.ToString());
  }
  
  public static float getFloat(IDictionary jsonObj, string key)
  {
    if(jsonObj == null){return -1.0f;}
    
    var val = jsonObj[key];
    
    if(val == null){return -1.0f;}
    return float.Parse(val.ToString());
  }
  
  public static bool getBool(IDictionary jsonObj, string key)
  {
    if(jsonObj == null){return false;}
    object val = jsonObj[key];
    if(val == null){return false;}
    
    string flag = val.ToString();
    
    // Only these five spellings count as true; a JSON true arrives as a bool whose text is "True".
    if(flag == "True" || flag == "T" || flag == "true" || flag == "t" || flag == "TRUE"){return true;}
    return false;
  }

  /// ArrayList
  public static ArrayList getArrayList(IDictionary jsonObj, string key)
  {
		if(jsonObj == null){return null;}
        object val = jsonObj[key];
        if(val == null){return null;}
		// A present value of any other list type makes this cast throw, while getIList below
		// accepts any IList.
		return (ArrayList)val;
  }

  /// IList
  public static IList getIList(IDictionary jsonObj, string key)
  {
		if(jsonObj == null){return null;}
        object val = jsonObj[key];
        if(val == null){return null;}
		return (IList)val;
  }
  
  public static string getString(IDictionary jsonObj, string key, bool isHtmlUnicode = true)
  {
    if(jsonObj == null){return String.Empty;}
    
    object val = jsonObj[key];
    
    if(val == null){return String.Empty;}
    
    // Non-string values come back as their ToString text, so a JSON true becomes "True".
    return val.ToString();
  }
}
