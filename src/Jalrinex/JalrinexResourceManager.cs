/*
 * Reads a text table that lists each resource name with a Unity Resources path and type, then
 * loads, hands out and releases those assets by name. initialize must run first, because it builds
 * the name table that every other call looks up. Before it, or after destroy, lookups give null,
 * false or an empty path. loadRequest only marks an entry, and the next update call loads every
 * marked entry synchronously with Resources.Load; loadRequestNoSync does both steps at once. Text
 * and script assets are stored as their string contents.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Jalrinex
{
	public class JalrinexResourceManager
	{
		/// <summary>
		/// Set by the constructor, so Instance returns the most recently constructed manager, or
		/// null before any has been made.
		/// </summary>
		static JalrinexResourceManager instance_ = null;
		public static JalrinexResourceManager Instance()
		{
			return instance_;
		}

		private volatile Dictionary<string, ManageResource> resources_;
		
		private class TypeSelecter
		{
			public eJalrinexResourceType type;
			public string code;
		}
		
		/// <summary>
		/// Section headers in the table are matched by prefix in this order, so a header line
		/// "texture" resolves to Texture before "text" is tried.
		/// </summary>
		private readonly TypeSelecter[] SELECTORS = new TypeSelecter[] 
		{ 
			new TypeSelecter(){type = eJalrinexResourceType.Texture, code = "texture"},
			new TypeSelecter(){type = eJalrinexResourceType.BGM, code = "bgm"},
			new TypeSelecter(){type = eJalrinexResourceType.SE, code = "se"},
			new TypeSelecter(){type = eJalrinexResourceType.Text, code = "text"},
			new TypeSelecter(){type = eJalrinexResourceType.Script, code = "script"},
		    new TypeSelecter(){type = eJalrinexResourceType.Object, code = "object"},
		};
		private const string SELECTOR_START = "{";
		private const string SELECTOR_END = "}";
		
		private enum eResourceState
		{
			None,
			ReqLoad,
			Loading,
			Error,
			Loaded,
		}
		
		/// <summary>
		/// One table entry. state holds an eResourceState value as a byte and starts at 0, which is
		/// None; res stays null until the entry is loaded.
		/// </summary>
		private class ManageResource
		{
			public string res_name;
			public string path;
			public JalrinexResource res;
			public byte state;
			public byte type;
			public int load_parsent;
		}

		public JalrinexResourceManager()
		{
			instance_ = this;
		}
		
		/// <summary>
		/// True when the name is listed in the table, whether or not it is loaded.
		/// </summary>
		public bool isExistsFat(string name)
		{
			return _getResource(name) != null;
		}
		
		public bool isLoaded(string name)
		{
			ManageResource res = _getResource(name);
			if(res == null)
			{
				return false;
			}	
			return res.state == (byte)eResourceState.Loaded;
		}
		
		/// <summary>
		/// リソースのファットを読み込む
		/// </summary>
		/// <param name="fat_path"></param>
		public void initialize(string fat_path)
		{
			// On a missing or undecodable file an error is logged and the table is left as it was.
			byte[] data = JalrinexLibs.loadFile(fat_path);
			if(data == null)
			{
				JalrinexLibs.error("[Resource FAT Error!] not found fat  ---> : " + fat_path);
				return;
			}
			
			string text = string.Empty;
			try
			{
				text = System.Text.Encoding.UTF8.GetString(data);
			}
			catch(System.Exception e)
			{
				JalrinexLibs.error("[Resource FAT Error!] not found fat  ---> : " + fat_path + " : " + e);
				return;
			}
			
			
			// All spaces are removed before parsing, so names and paths cannot contain spaces.
			text = text.Replace(" ", string.Empty);
			
			var lines = text.Split('\n');
			resources_ = new Dictionary<string, ManageResource>(lines.Length);
			
			TypeSelecter parse_type = null;
			
			for(int i = 0; i < lines.Length; i++)
			{
				lines[i] = lines[i].Replace("\r\n", string.Empty);
				lines[i] = lines[i].Replace("\r", string.Empty);
				lines[i] = lines[i].Replace("\n", string.Empty);
				
				if(lines[i].StartsWith("#"))
				{
					continue;
				}
				
				// Outside a section only a header line is acted on. On a match, i moves to the
				// following line, normally the opening brace, and that line is examined in this
				// same pass. Example: the lines texture, {, bg,Images/bg, } give one Texture entry
				// named bg with path Images/bg.
				if(parse_type == null)
				{
					for(int t = 0; t < SELECTORS.Length; t++)
					{
						if(lines[i].StartsWith(SELECTORS[t].code))
						{
							i++;
							parse_type = SELECTORS[t];
							break;
						}
					}
				}
				
				if(parse_type == null)
				{
					continue;
				}
				
				if(lines[i].StartsWith(SELECTOR_START))
				{
					continue;
				}
				
				if(lines[i].StartsWith(SELECTOR_END))
				{
					parse_type = null;
					continue;
				}

				// Lines of zero or one character are ignored.
				if(lines[i].Length <= 1)
				{
					continue;
				}
				
				// An entry needs at least name,path; any fields after the second are ignored.
				var str = lines[i].Split(',');
				if(str.Length <= 1)
				{
					JalrinexLibs.error("[Resource FAT Error!] unknown of fat  line to = " + i);
					continue;
				}
				
				// A repeated name is reported with its zero-based line index and skipped, so the
				// first definition wins.
				if(resources_.ContainsKey(str[0]))
				{
					JalrinexLibs.error("[Resource FAT Error!] already resource name of [" + str[0] + "]  line to = " + i);
					continue;
				}
			
				ManageResource res = new ManageResource();
				res.res_name = str[0];
				res.path = str[1];
				res.type = (byte)parse_type.type;
				resources_.Add(str[0], res);
			}
		}
		
		/// <summary>
		/// リソースマネージャ削除
		/// </summary>
		public void destroy()
		{
			releaseAll();
			
			if(resources_ != null)
			{
				resources_.Clear();
				resources_ = null;
			}
		}
		
		/// <summary>
		/// すべて開放
		/// </summary>
		public void releaseAll()
		{
			if(resources_ != null)
			{
				// Only the entries are reset; the table stays, so released names can be requested
				// again.
				foreach(string name in resources_.Keys)
				{
					releaseResource(name);
				}
			}
		}
		
		/// <summary>
		/// リソースの読み込み予約
		/// </summary>
		/// <param name="name">Name.</param>
		public void loadRequest(string name)
		{
			if(name.Length <= 0)
			{	
				return;
			}
			
			ManageResource res = _getResource(name);
			if(res == null)
			{
				JalrinexLibs.error("[Resource LoadReq Error!] unknown request resource [" + name + "]");
				return;
			}
			
			// Only None or Error entries are marked, so a failed load can be retried, while a
			// pending or loaded one is left alone.
			switch(res.state)
			{
			case (byte)eResourceState.ReqLoad:
			case (byte)eResourceState.Loading:
			case (byte)eResourceState.Loaded:
				break;
			default:
			{
				res.state = (byte)eResourceState.ReqLoad;
			}
			break;
			}
		}
		
		
		/// <summary>
		/// Because update walks the whole table, this also completes any other entries requested
		/// earlier.
		/// </summary>
		public void loadRequestNoSync(string name)
		{
			loadRequest(name);
			update(0);
		}
		
		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="delta"></param>
		public void update(long delta)
		{
			if(resources_ == null)
			{
				return;
			}
			
			foreach(string key in resources_.Keys)
			{
				var next = true;
				ManageResource res = resources_[key];
				// continue inside the switch restarts this while loop, so an entry moves from
				// ReqLoad to Loading and is loaded in the same call; every other path ends the
				// loop.
				while(next)
				{
					switch(res.state)
					{
					case (byte)eResourceState.ReqLoad:
					{ 
						res.state = (byte)eResourceState.Loading;
						continue;
					}
					case (byte)eResourceState.Loading:
					{
						res.res = new JalrinexResource();
						res.res.type = res.type;
						res.res.res = Resources.Load(res.path);
						
						// A missing asset leaves the entry in Error, with res holding a resource
						// object whose inner res is null, and getResource returns that object.
						if(res.res.res == null)
						{
							JalrinexLibs.error("[Resource Load Error!] not found resource : ---> [" + res.res_name + "][" + res.path + "]");
							res.state = (byte)eResourceState.Error;
						}
						else
						{
							res.res.load_parsent = 100;
							res.res.res_name = res.res_name;
							
							// Text and Script entries replace the loaded TextAsset with its text
							// string, which the script loader later reads back as a string.
							switch(res.type)
							{
							case (byte)eJalrinexResourceType.Text:
							case (byte)eJalrinexResourceType.Script:
								
								res.res.res = (res.res.res as TextAsset).text;
								break;
							default:
								break;
							}
							
							res.state = (byte)eResourceState.Loaded;
						}
						
						res.load_parsent = 100;						
						break;
					}
					default:
						break;
					}
					
					next = false;
				}
			}
		}
		
		/// <summary>
		/// 解放
		/// </summary>
		/// <param name="name"></param>
		public void releaseResource(string name)
		{
			// Dropping the reference and returning to None lets a later loadRequest load the asset
			// again; unknown names are ignored.
			ManageResource res = _getResource(name);
			if(res != null)
			{
				res.res = null;
				res.state = (byte)eResourceState.None;
			}
		}
		
		/// <summary>
		/// リソース取得
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public JalrinexResource getResource(string name)
		{
			// Returns null for unknown names, and also for listed names that are not yet loaded or
			// have been released.
			ManageResource res = _getResource(name);
			if(res == null)
			{
				return null;
			}
			
			return res.res;
		}
		
		private ManageResource _getResource(string name)
		{
			if(resources_ == null)
			{
				return null;
			}
			
			if(name == null)
			{
				return null;
			}
			
			ManageResource res = null;
			resources_.TryGetValue(name, out res);

			return res;
		}
		
		/// <summary>
		/// Joins Application.dataPath and the table path with a backslash; unknown names give an
		/// empty string.
		/// </summary>
		public string getPath(string name)
		{
			ManageResource res = _getResource(name);
			if(res == null)
			{
				return string.Empty;
			}
			
			return Application.dataPath + "\\" + res.path;
		}
	}
}
