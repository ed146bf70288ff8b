/*
 * Holds one script as a single compact string and precomputes where its labels, tags and if chains
 * sit, so routines can jump by name and branch by index. load strips line breaks, spaces, tabs and
 * comments. It then scans the string several times with _checkCommand: once for labels, once for
 * tags, once to count if-family commands for sizing, and once to link each if with its elif, else
 * and endif branches. _checkCommand also turns each comma-separated argument into a variable,
 * copying a visible variable when a routine is given.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Jalrinex
{
	public class JalrinexScript
	{
		/// <summary>
		/// One branch of an if chain. start_idx is the closing character of its command, and
		/// end_idx is where the branch ends: the start of the next elif or else, or just past
		/// endif. next is the following branch.
		/// </summary>
		public class IfData
		{
			public int start_idx;
			public int end_idx;
			public IfData next;
			
			
			public IfData getTail()
			{
				var t = this;
				for(; t.next != null; t = t.next){}
				return t;
			}
		}
		
		public class TagData
		{
			public string tag;
			public int idx;
		}
		
		private int id_;
		private string script_data_;
		private int max_index_;
		private string name_;
		
		private Dictionary<string, int> labels_;
		private JalrinexBinaryTree<IfData> ifs_;
		private JalrinexPool<IfData> if_pool_;
		private List<TagData> tags_;
		private JalrinexPool<TagData> tag_pool_;
		
		
		public JalrinexScript(int id, string name)
		{
			id_ = id;
			name_ = name;
		}
		
		public int getID()
		{
			return id_;
		}
		
		public string getScriptBody()
		{
			return script_data_;
		}
		
		public int getScriptBodyLength()
		{
			return max_index_;
		}
		
		public string getName()
		{
			return name_;
		}
		
		public List<TagData> getTagList()
		{
			return tags_;
		}
		
		//ラベルに指定してるIndexを返す
		public int getLabelIndex(string label_name)
		{
			int idx;
			if(labels_.TryGetValue(label_name, out idx))
			{
				return idx;
			}
			return -1;
		}
		
		
		/// <summary>
		/// Keys are the index just after each if, elif or else command; any other index gives null.
		/// </summary>
		public IfData getIfData(int find_idx)
		{
			return ifs_.Find(find_idx);
		}
		
		//ラベルとタグをマージして返す
		public int findIndex(string find_name)
		{
			// Labels win over tags with the same name; the result is -1 when neither exists.
			int idx = getLabelIndex(find_name);
			if(idx == -1)
			{
				idx = getTagIndex(find_name);
			}
			return idx;
		}
		
		/// <summary>
		/// Returns the first tag with this name in script order.
		/// </summary>
		public int getTagIndex(string tag_name)
		{
			//指定のタグが見つからない場合-1になる
			
			for(int i = 0; i < tags_.Count; i++)
			{
				if(tags_[i].tag == tag_name)
				{
					return tags_[i].idx;
				}
			}
			
			return -1;
		}
		
		/// <summary>
		/// Returns the tag whose position is strictly before find_idx and whose successor is
		/// strictly after it, relying on tags_ being in script order. Example: with tags at 10 and
		/// 50, index 30 gives the first tag, while index 10 gives null.
		/// </summary>
		public TagData getTagData(int find_idx)
		{
			if(tags_.Count <= 0)
			{
				return null;
			}
		
			for(int i = 0; i < tags_.Count - 1; i++)
			{
				if(tags_[i].idx < find_idx && tags_[i + 1].idx > find_idx)
				{
					return tags_[i];
				}
			}
		
			if(tags_[tags_.Count - 1].idx < find_idx)
			{
				//最後のタグに一致するなら最後を返す
				return tags_[tags_.Count - 1];
			}
		
			return null;
		}
		

		
		public bool load(string script_data)
		{
			if(script_data == null)
			{
				return false;
			}

			script_data_ = script_data;
			script_data_ = script_data_.Replace("\r\n", "\n");
			script_data_ = script_data_.Replace('\r', '\n');
			// Every space and tab is removed, including those inside text and arguments.
			script_data_ = script_data_.Replace(" ", string.Empty);
			script_data_ = script_data_.Replace("\t", string.Empty);
			max_index_ = script_data_.Length;
			
			
			//コメントを開いて外す
			for(int i = 0; i < max_index_; i++)
			{
				char c = script_data_[i];
				
				// A comment runs to the next newline or the end of the text; max_index_ is cut by
				// the removed length so the loop bound follows the shorter string.
				if(c == JalrinexConfigs.COMMENT_CHAR)
				{
					int ed = script_data_.IndexOf('\n', i);
					if(ed < 0)
					{
						ed = script_data_.Length;
					}
					script_data_ = script_data_.Remove(i, ed - i);
					max_index_ -= ed - i;
					continue;
				}
			}
			
			// With newlines gone the script is one string, and every later index refers to it.
			script_data_ = script_data_.Replace("\n", string.Empty);
			max_index_ = script_data_.Length;
			
			
			//ラベル・コマンドアドレスをすべて登録しておく
			labels_ = new Dictionary<string, int>();
			tags_ = new List<TagData>(100);
			tag_pool_ = new JalrinexPool<TagData>(100);
			
			//ラベルを登録
			for(int i = 0; i < max_index_; i++)
			{
				char c = script_data_[i];
				
				//コマンドを解析
				if(c == JalrinexConfigs.START_COMMAND_CHAR)
				{
					i++;
					var command = _checkCommand(null, ref i, script_data_);
					if(command.command_name == "lb")
					{
						// A label points at the character after its command, and i is restored so
						// the loop's own increment moves past it. A repeated label name makes
						// Dictionary.Add throw.
						i++;
						labels_.Add(command.arg1.toString(), i);
						i--;
					}
					
					JalrinexSystem._deleteCommand(command);
				}
			}
			
			
			//タグを登録
			for(int i = 0; i < max_index_; i++)
			{
				char c = script_data_[i];
				
				//コマンドを解析
				if(c == JalrinexConfigs.START_COMMAND_CHAR)
				{
					i++;
					var command = _checkCommand(null, ref i, script_data_);
					if(command.command_name == "tag")
					{
						i++;
						// Tags use the same position rule as labels, are kept in script order and
						// may repeat.
						var tag_data = tag_pool_.Create();
						tag_data.idx = i;
						tag_data.tag = command.arg1.toString();
						tags_.Add(tag_data);
						i--;
					}
					JalrinexSystem._deleteCommand(command);
				}
			}
			
			
			//if系コマンドの数を事前に数えておく
			int if_num = 0;
			for(int i = 0; i < max_index_; i++)
			{
				char c = script_data_[i];
				
				//IFを解析
				if(c == JalrinexConfigs.START_COMMAND_CHAR)
				{
					i++;
					var command = _checkCommand(null, ref i, script_data_);
					if(command.command_name == "if" || command.command_name == "elif" || 
					   command.command_name == "else" || command.command_name == "endif")
					{
						if_num++;
					}
					JalrinexSystem._deleteCommand(command);
				}
			}
			if_pool_ = new JalrinexPool<IfData>(if_num);
			ifs_ = new JalrinexBinaryTree<IfData>(if_num);
			Stack<IfData> if_stack = new Stack<IfData>();
			
			//IF文をすべて登録しておく
			for(int i = 0; i < max_index_; i++)
			{
				char c = script_data_[i];
				
				if(c != JalrinexConfigs.START_COMMAND_CHAR)
				{
					continue;
				}
				
				int mae_idx = i;
				i++;
				JalrinexCommand command = _checkCommand(null, ref i, script_data_);
				// The branch is keyed at i + 1, the index a routine reaches just after this
				// command, where nextif looks it up.
				if(command.command_name == "if")
				{
					var if_d = if_pool_.Create();
					if_d.start_idx = i;
					if_stack.Push(if_d);
					ifs_.Add(i + 1, if_d);
				}
				else if(command.command_name == "elif" || command.command_name == "else")
				{
					var if_next = if_pool_.Create();
					if_next.start_idx = i;
					ifs_.Add(i + 1, if_next);
					var if_d = if_stack.Peek();
					var last = if_d;
					
					for(; last.next != null; last = last.next){}
					
					// The last branch of the innermost open if ends at this command's opening
					// character.
					last.end_idx = mae_idx;
					last.next = if_next;
				}
				else if(command.command_name == "endif")
				{
					var if_d = if_stack.Peek();
					
					for(; if_d.next != null; if_d = if_d.next){}
					
					// The last branch ends just past endif, and the if is closed.
					if_d.end_idx = i + 1;
					if_stack.Pop();
				}
				
				//コマンドを削除
				JalrinexSystem._deleteCommand(command);
			}
			
			// Unclosed ifs are only logged; load still returns true.
			if(if_stack.Count > 0)
			{
				while(if_stack.Count > 0)
				{
					var if_next = if_stack.Pop();
					JalrinexLibs.error(getErrorText("[Script Format Error] not close if", if_next.start_idx));
				}
			}
			
			return true;
		}
		
		public void release()
		{
			script_data_ = null;
			max_index_ = 0;
		}
		
		
		public string getErrorText(string msg, int start_idx)
		{
			// Takes at most 20 characters from start_idx, fewer near the end of the text.
			int end = Mathf.Min(script_data_.Length - start_idx, 20);
			return msg + " ---------> " + script_data_.Substring(start_idx, end) + "...";
		}

		
		//コマンドに変化させていく
		public static JalrinexCommand _checkCommand(JalrinexRoutine parent_routine, ref int decode_index, string script_body)
		{
			var cmd = JalrinexSystem._createEmptyCommand();
			
			cmd.command_name = null;
			// Without a closing character, the command has a null name and decode_index is
			// unchanged; otherwise decode_index ends on the closing character. The first field,
			// lower-cased, is the name, up to eight more become arg1 to arg8, and extra fields are
			// dropped.
			int last = script_body.IndexOf(JalrinexConfigs.END_COMMAND_CHAR, decode_index);
			
			if(last >= 0)
			{
				
				string data = script_body.Substring(decode_index, last - decode_index);
				
				var commands = data.Split(',');
				cmd.command_name = commands[0].ToLower();
				cmd.arg1 = commands.Length > 1 ? createVal(parent_routine, commands[1]) : null;
				cmd.arg2 = commands.Length > 2 ? createVal(parent_routine, commands[2]) : null;
				cmd.arg3 = commands.Length > 3 ? createVal(parent_routine, commands[3]) : null;
				cmd.arg4 = commands.Length > 4 ? createVal(parent_routine, commands[4]) : null;
				cmd.arg5 = commands.Length > 5 ? createVal(parent_routine, commands[5]) : null;
				cmd.arg6 = commands.Length > 6 ? createVal(parent_routine, commands[6]) : null;
				cmd.arg7 = commands.Length > 7 ? createVal(parent_routine, commands[7]) : null;
				cmd.arg8 = commands.Length > 8 ? createVal(parent_routine, commands[8]) : null;
				
				decode_index = last;
			}
			
			return cmd;
		}
		
		//引数に変数があったら、その変数の名前が入っていた場合は、実際に返さなければいけない
		private static JalrinexVariable createVal(JalrinexRoutine parent_routine, string v)
		{
			JalrinexVariable result;
			
			// With a routine, an argument naming a visible variable becomes a copy of it;
			// otherwise it is a literal. org keeps the raw text either way.
			var arg_val = parent_routine != null ? parent_routine.getVariable(v) : null;
			if(arg_val != null)
			{
				result = JalrinexSystem._copyVariable(arg_val);
			}
			else
			{
				result = JalrinexSystem._createVariable(string.Empty, v);
			}
			//再コンパイルされたときのもと用に
			result.org = v;
			return result;
		}
	}
}
