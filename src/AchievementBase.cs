/*
 * Tracks named int and bool values and turns on achievements once all of their conditions hold.
 * Awake keeps a single instance and builds three lists from GP data: int keys, bool keys, and one
 * enable flag per achievement. Each key records the ids of the achievements whose conditions name
 * it. When UpdateValue changes a key's value, only those achievements are re-checked.
 * CheckAchievementData reads each condition's current value and compares it through
 * CheckAchievementValue.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementBase<T> : MonoBehaviour where T : MonoBehaviour
{
	//key:評価値
	private struct KeyData
	{
		public int id;
		public string name;
		/// <summary>
		/// Current value of the key. Bool keys store 1 for true and 0 for false, and every key
		/// starts at 0.
		/// </summary>
		public int value;
		/// <summary>
		/// Ids of the achievements whose conditions use this key. InitData fills it, and
		/// UpdateValue walks it.
		/// </summary>
		public List<int> id_list;
	}
	
	private struct EnableData
	{
		public int id;
		/// <summary>
		/// Becomes true once the achievement's conditions pass; nothing in this class sets it back
		/// to false.
		/// </summary>
		public bool enable;
	}

    // シングルトンインスタンス
    protected static T instance_;
    public static T Instance
    {
        get
        {
            // Found lazily in the scene with FindObjectOfType; stays null while no T exists.
            if (instance_ == null)
            {
                instance_ = (T)FindObjectOfType(typeof(T));
            }
            return instance_;
        }
    }
	
	private List<KeyData> m_int_key_data_list;
	private List<KeyData> m_bool_key_data_list;
	private List<EnableData> m_enable_data_list;
	
	protected virtual void Awake ()
	{
		// Any instance other than the one Instance resolves to removes this component and skips
		// setup, so only one set of lists exists.
		if (Instance != this)
		{
			Destroy(this);
			return;
		}
		
		m_bool_key_data_list = new List<KeyData>();
		m_int_key_data_list = new List<KeyData>();
		m_enable_data_list = new List<EnableData>();
		
		// The three lists must exist before InitData fills them.
		InitData();
    }
	
	//評価値のセットアップ
	private void InitData()
	{
		GP gp = null;
		List<Param.Game.AchievementValueData> value_list = null;
		List<Param.Game.AchievementData> achievement_list = null;

        gp = GP.Instance;
        value_list = gp.getAchievementValueDataAll();
		achievement_list = gp.getAchievementDataAll();
		
		// An entry with both an int and a bool key name goes into both lists, once in each loop.
		foreach( Param.Game.AchievementValueData value in value_list )
		{
			KeyData data = new KeyData();
			
			// An entry with an empty int key name is not tracked as an int key.
			if( value.int_value_key == string.Empty)continue;
			
			data.id = value.id;
			data.name = value.int_value_key;
			data.value = 0;
			data.id_list = new List<int>();
			
			m_int_key_data_list.Add(data);
		}
		
		foreach( Param.Game.AchievementValueData value in value_list )
		{
			KeyData data = new KeyData();
			
			if( value.bool_value_key == string.Empty)continue;
			
			data.id = value.id;
			data.name = value.bool_value_key;
			data.value = 0;
			data.id_list = new List<int>();
			
			m_bool_key_data_list.Add(data);
		}
		
		foreach( Param.Game.AchievementData data in achievement_list )
		{
			EnableData enable_data = new EnableData();
			
			enable_data.id = data.id;
			enable_data.enable = false;
			
			m_enable_data_list.Add(enable_data);
			
			// Each condition key name links to the first key of that name in each list; a name
			// present in both lists links the achievement to both.
			foreach ( string key_data in data.array_key_name )
			{
				for(int i=0;i<m_int_key_data_list.Count;++i)
				{
					KeyData key_struct = m_int_key_data_list[i];
				
					if(key_data != key_struct.name)continue;
				
					// id_list is a List reference, so Add also changes the list held by the stored
					// struct.
					key_struct.id_list.Add(data.id);
					
					m_int_key_data_list[i] = key_struct;
					break;
				}
				
				for(int i=0;i<m_bool_key_data_list.Count;++i)
				{
					KeyData key_struct = m_bool_key_data_list[i];
				
					if(key_data != key_struct.name)continue;
				
					key_struct.id_list.Add(data.id);
					
					m_bool_key_data_list[i] = key_struct;
					break;
				}
			}
		}
	}
	
	//int型データの取得
	private int GetValueByIntKeyName( string _name )
	{
		int value = 0;
		// Gives 0 when no int key has this name.
		for(int i=0;i<m_int_key_data_list.Count;++i)
		{
			if( _name != m_int_key_data_list[i].name )continue;
			
			value = m_int_key_data_list[i].value;
			break;
		}
		
		return value;
	}
	
	//bool型データの取得
	private int GetValueByBoolKeyName( string _name )
	{
		// Bool keys hold 1 or 0; an unknown name also gives 0.
		int value = 0;
		for(int i=0;i<m_bool_key_data_list.Count;++i)
		{
			if( _name != m_bool_key_data_list[i].name )continue;
			
			value = m_bool_key_data_list[i].value;
			break;
		}
		
		return value;
	}
	
	//フラグのチェック処理
	private bool CheckAchievementValue(int _value , int _check_value , string _type)
	{
		bool is_success = false;
		
		// An unknown operator string matches no branch and fails the check. Example: _value 12,
		// _check_value 10 and _type ">=" pass, while ">" would fail.
		if(_type == "=")
		{
			if(_value == _check_value)
			{
				is_success = true;
			}
		}
		else if(_type == ">=")
		{
			if(_value >= _check_value)
			{
				is_success = true;
			}
		}
		else if(_type == "<=")
		{
			if(_value <= _check_value)
			{
				is_success = true;
			}
		}
		else if(_type == "!=")
		{
			if(_value != _check_value)
			{
				is_success = true;
			}
		}
		
		return is_success;
	}
	
	//int型フラグのアップデート処理
	public void UpdateValue(string _key , int _value)
	{
		for(int i=0;i<m_int_key_data_list.Count;++i)
		{
			KeyData key_struct = m_int_key_data_list[i];
			
			if( _key != key_struct.name)continue;
			
			// An unchanged value stops here without re-checking any achievement.
			if(_value == key_struct.value)break;
			
			key_struct.value = _value;
			// KeyData is a struct, so the new value reaches the list only when the copy is written
			// back.
			m_int_key_data_list[i] = key_struct;
			
			List<int> id_list = key_struct.id_list;
			
			for(int k=0;k<id_list.Count;++k)
			{
				int id = id_list[k];
				
				// Only achievements linked to this key are re-checked; an already enabled
				// achievement that still passes is logged again.
				if(CheckAchievementData(id))
				{
					// The enable list is indexed by id - 1, so achievement ids must run 1, 2, 3 in
					// the order of the achievement list.
					EnableData enable_data = m_enable_data_list[id - 1];
				
					enable_data.enable = true;
				
					m_enable_data_list[id - 1] = enable_data;
				
					Debug.Log("achievement_enable " + id);
				}
			}
			break;
		}
	}
	
	//bool型フラグのアップデート処理
	public void UpdateValue(string _key , bool _value)
	{
		// True is stored as 1 and false as 0, so bool conditions compare against those numbers,
		// e.g. "=" with 1.
		int value = _value ? 1 : 0;
		
		for(int i=0;i<m_bool_key_data_list.Count;++i)
		{
			KeyData key_struct = m_bool_key_data_list[i];
			
			if( _key != key_struct.name)continue;
			
			if(value == key_struct.value)break;
			
			key_struct.value = value;
			m_bool_key_data_list[i] = key_struct;
			
			List<int> id_list = key_struct.id_list;
			
			for(int k=0;k<id_list.Count;++k)
			{
				int id = id_list[k];
				
				if(CheckAchievementData(id))
				{
					EnableData enable_data = m_enable_data_list[id - 1];
				
					enable_data.enable = true;
				
					m_enable_data_list[id - 1] = enable_data;
				
					Debug.Log("achievement_enable " + id);
				}
			}
			break;
		}
	}
	
	//実績の有効化チェック処理
	public bool CheckAchievementData(int _id)
	{
		bool is_success = false;
		
		GP gp = GP.Instance;
		
		Param.Game.AchievementData data = gp.getFindAchievementDataById(_id);

        int value = 0;
		
		string type = string.Empty;
		string key_name = string.Empty;
		
		int check_value = 0;
		
		is_success = true;
	
		// The key, judge type and judge value arrays are read in parallel by index, so each needs
		// at least as many entries as array_key_name.
		for(int i=0;i<data.array_key_name.Length;++i)
		{
			key_name = data.array_key_name[i];
			type = data.array_judge_type[i];
			check_value = data.array_judge_value[i];
			
			// An empty key name ends the conditions and later entries are ignored; an achievement
			// with no conditions passes.
			if(key_name == string.Empty)break;
			
			// A name in the int key list is read from there; any other name is read as a bool key.
			value = m_int_key_data_list.Exists(k => k.name == key_name) ? GetValueByIntKeyName(key_name) : GetValueByBoolKeyName(key_name);
			
			if(!CheckAchievementValue(value , check_value , type))
			{
				is_success = false;
				// The first failing condition decides the result, so every condition must pass.
				break;
			}
		}
		
		return is_success;
	}
}
