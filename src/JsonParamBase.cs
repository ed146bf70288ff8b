/*
 * Builds arrays of JsonParamBase subclasses by reflection from JSON shaped as { tableName: {
 * "num_results": n, "entry": [ {...}, ... ] } }. The generic parce_basic decodes the text and
 * picks the table, the non-generic one sizes the result from num_results, and setObjects fills
 * each record's fields by name. Fields of type int, string, bool, float and EntangledInt are read
 * directly. Absent array fields named with array_ are read from numbered keys, and any other field
 * type is parsed recursively as a nested table of the same shape. If a field's key does not hold
 * an object, the field type's static parce_ex is called instead.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections.Generic;

public abstract class JsonParamBase
{
	/// <summary>
	/// Includes non-public instance fields, so private fields are filled from JSON too.
	/// </summary>
	private const BindingFlags BindFlag = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	/// <summary>
	/// Set by the generic parce_basic before parsing and used only to name the table in the
	/// unknown-member warning; nested tables report the outer name.
	/// </summary>
	private static string LAST_TABLE_NAME;
	protected JsonParamBase() 
	{

	}

	/// <summary>
	/// Returns false with dat null on empty text, a missing table or an exception. Decode and table
	/// warnings print only when is_put_error is true, but a caught exception is always logged.
	/// </summary>
	public static bool parce_basic<Type>(out Type[] dat , string jsonText , string tableName , bool is_put_error = true)where Type : JsonParamBase
	{
		bool isParce = false;
		dat = null;

		if (string.IsNullOrEmpty(jsonText))
		{
			return isParce;
		}

		try
		{
			System.Type datType = typeof(Type);
			LAST_TABLE_NAME = tableName;
			JsonDic json = new JsonDic(jsonText);

			if (json == null)
			{
				if (is_put_error)
				{
					Debug.LogWarning("[json error] failed decode "+tableName);
					Debug.Log(jsonText);
				}
				return false;
			}

			// Text that did not decode to an object also lands here, since getJsonDic returns null
			// when the wrapped dictionary is null.
			JsonDic jsonTable = json.getJsonDic(tableName);

			if (jsonTable == null)
			{
				if (is_put_error)
				{
					Debug.LogWarning("[json error] unknown table name " + tableName);
					Debug.Log(jsonText);
				}
				return false;
			}

			JsonParamBase[] dats = null;
			isParce = parce_basic(ref dats , datType , jsonTable);

			if (dats == null)
			{
				return false;
			}

			int num = dats.Length;
			List<Type> ret = new List<Type>( num );

			// Slots left null by setObjects fail the as-cast and are dropped, so dat can be
			// shorter than num_results.
			for(int i = 0 ; i < num ; ++i)
			{
				Type elm = dats[i] as Type;

				if (elm != null)
				{
					ret.Add(elm);
				}
			}

			dat = ret.ToArray();
		}
		catch(Exception e)
		{
			Debug.LogWarning("[json error] failed decode "+tableName+", "+e+jsonText);
			isParce = false;
		}

		return isParce;
	}

	/// <summary>
	/// A missing or non-positive num_results gives an empty array and true. Otherwise one slot is
	/// allocated per num_results.
	/// </summary>
	public static bool parce_basic( ref JsonParamBase[] dat , System.Type t , JsonDic table)
	{
		if (table == null)
		{
			return false;
		}

		FieldInfo[] members = t.GetFields(BindFlag);
		JsonList entrys = table.getJsonList("entry");
		int num_results = table.getInt("num_results");

		if (entrys == null || num_results <= 0)
		{
			dat = MemoryUtil.NewArray(t, 0) as JsonParamBase[];
			return true;
		}

		// If entry holds fewer records than num_results, the reads past its end return null and
		// those slots stay null; extra records beyond num_results are ignored.
		dat = new JsonParamBase[num_results];

		// setObjects writes into this same array through an object[] view, so each stored object
		// must be a JsonParamBase, or array covariance makes the write throw
		// ArrayTypeMismatchException.
		object[] datRef = dat;

		bool isParce = setObjects(ref datRef , t , entrys , num_results,members);

		return isParce;
	}

	/// <summary>
	/// Finds the first index from 0 to 8 where name_i or namei exists, preferring the underscore
	/// form, then reads consecutive indices until one is missing. For example, keys hp_1, hp_2 and
	/// hp_3 give begin 1, end 4 and a three-element array.
	/// </summary>
	private static Array parce_user_array(JsonDic elm , System.Type type , string array_name)
	{
		string array_name_plus = array_name;
		int array_begin = 0;
		int array_end = 1;

		for(int i = 0 ; i < 9 ; ++i)
		{
			bool is_new = elm.isExist(array_name_plus + "_" + i);
			bool is_old = elm.isExist(array_name_plus + i);

			if (is_new || is_old)
			{
				array_begin = i;
				if (is_new)
				{
					array_name_plus += "_";
				}
				break;
			}
		}
		// When no key matched, begin and end are both 0 and an empty array is returned.
		array_end = array_begin;

		while (elm.isExist(array_name_plus + array_end.ToString()))
		{
			array_end++;
		}

		// For element types other than the five handled below, the array has the counted length
		// but its slots are left unset.
		Type elmType = type.GetElementType();
		Array retArray = MemoryUtil.NewArray(elmType, array_end - array_begin);

		if (elmType == typeof(int))
		{
			for (int idx = array_begin; idx < array_end; ++idx)
			{
				string key = array_name_plus + idx.ToString();
				retArray.SetValue(elm.getInt(key), idx - array_begin);
			}
		}
		else if (elmType == typeof(String))
		{
			for (int idx = array_begin; idx < array_end; ++idx)
			{
				string key = array_name_plus + idx.ToString();
				retArray.SetValue(elm.getString(key), idx - array_begin);
			}
		}
		else if (elmType == typeof(float))
		{
			for (int idx = array_begin; idx < array_end; ++idx)
			{
				string key = array_name_plus + idx.ToString();
				retArray.SetValue(elm.getFloat(key), idx - array_begin);
			}
		}
		else if (elmType == typeof(bool))
		{
			for (int idx = array_begin; idx < array_end; ++idx)
			{
				string key = array_name_plus + idx.ToString();
				retArray.SetValue(elm.getBool(key), idx - array_begin);
			}
		}
		else if (elmType == typeof(EntangledInt))
		{
			for (int idx = array_begin; idx < array_end; ++idx)
			{
				string key = array_name_plus + idx.ToString();
				EntangledInt entIntVal = new EntangledInt();
				entIntVal.Value = elm.getInt(key);
				retArray.SetValue(entIntVal, idx - array_begin);
			}
		}

		return retArray;
	}

	/// <summary>
	/// Entries that are not objects are skipped, leaving their slot null; members must be passed,
	/// because it is iterated without a null check.
	/// </summary>
	protected static bool setObjects(ref object[] dat, System.Type t, JsonList entry, int num_results , FieldInfo[] members = null)
	{
		for (int i = 0; i < num_results; ++i)
		{
			JsonDic elm = entry.getJsonDic(i);

			if (elm == null)
			{
				continue;
			}

			dat[i] = MemoryUtil.New(t);

			JsonParamBase[] newJsonParam = null;

			foreach (FieldInfo memberInfo in members)
			{
				// Only a field that is itself absent from the entry takes this path. Replace
				// strips every occurrence of array_, so a field array_hp reads hp_0, hp_1 and so
				// on, or hp0, hp1 and so on.
				if (!elm.isExist(memberInfo.Name) && memberInfo.FieldType.IsArray && memberInfo.Name.IndexOf("array_") >= 0)
				{
					string array_name = memberInfo.Name.Replace("array_", string.Empty);
					Array newArray = parce_user_array(elm, memberInfo.FieldType, array_name);
					if (newArray != null)
					{
						memberInfo.SetValue(dat[i], newArray);
					}
				}
				else
				{
					// For array fields the element type is what a nested table is parsed into.
					System.Type memberType = memberInfo.FieldType;
					if (memberType.IsArray)
					{
						memberType = memberType.GetElementType();
					}

					bool is_find_table = false;
					object parceInfo = null;

					// Scalars are read whether or not the key exists, so a missing key stores the
					// JsonDic fallback: -1, an empty string, false or -1.0f.
					if (memberInfo.FieldType.FullName == typeof(int).FullName)
					{
						is_find_table = true;
						parceInfo = elm.getInt(memberInfo.Name);
					}
					else if (memberInfo.FieldType == typeof(string))
					{
						is_find_table = true;
						parceInfo = elm.getString(memberInfo.Name);
					}
					else if (memberInfo.FieldType == typeof(bool))
					{
						is_find_table = true;
						parceInfo = elm.getBool(memberInfo.Name);
					}
					else if (memberInfo.FieldType == typeof(float))
					{
						is_find_table = true;
						parceInfo = elm.getFloat(memberInfo.Name);
					}
					else if (memberInfo.FieldType == typeof(EntangledInt))
					{
						is_find_table = true;
						parceInfo = new EntangledInt();
						((EntangledInt)parceInfo).Value = elm.getInt(memberInfo.Name);
					}
					else
					{
						// Any other field type is read as a nested table in the same
						// entry/num_results form; a field that is not an array takes its first record.
						JsonDic memberTable = elm.getJsonDic(memberInfo.Name);
						// False only when the key does not hold an object, which sends control to
						// the parce_ex path; an empty nested table still counts as found. A
						// non-array field takes the first record.
						is_find_table = parce_basic(ref newJsonParam, memberType, memberTable);
						parceInfo = newJsonParam != null && newJsonParam.Length > 0 ? newJsonParam[0] : null;
					}

					if (is_find_table)
					{
						if (memberInfo.FieldType.IsArray)
						{
							// The records are copied into an array of the element type, because a
							// JsonParamBase[] cannot be assigned to a field typed as a derived
							// array.
							Array parceArray = MemoryUtil.NewArray(memberType, newJsonParam.Length);

							for (int p = 0; p < newJsonParam.Length; ++p)
							{
								parceArray.SetValue(newJsonParam[p], p);
							}
							memberInfo.SetValue(dat[i], parceArray);
						}
						else
						{
							memberInfo.SetValue(dat[i], parceInfo);
						}
					}
					else
					{
						//extern関数
						MethodInfo parce_ex = memberInfo.FieldType.GetMethod("parce_ex");

						if (parce_ex != null)
						{
							dat[i] = parce_ex.Invoke(null, new object[] { dat[i], elm });
						}
						else
						{
							JsonDic memberTable = elm.getJsonDic(memberInfo.Name);

							// Without parce_ex, a nested object that holds records only triggers a
							// warning, and the field stays unset.
							if (memberTable != null && memberTable.getInt("num_results") > 0)
							{
								Debug.LogWarning("[json error] unknown member : " + LAST_TABLE_NAME + ":" + memberInfo.Name);
							}
						}
					}
				}
			}
		}
		
		return true;
	}
}
