/*
 * Interprets one script body position by position as a resumable routine. update walks the text
 * and hands each bracketed command, and each plain character, to the system's callCommand. It
 * stops whenever a command or a character wait leaves the state other than Running or Skip.
 * Routines form a stack through the parent passed in, which getVariable and setVariable follow
 * after the global variables, and a node tree through which stop and exit release others. Pending
 * jumps recorded by nextif are applied when execution reaches their source index. save and load
 * write and read the state, those jumps and the local variables in a fixed field order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Jalrinex
{
	/// <summary>
	/// 処理を平行して動作させるルーチン
	/// </summary>
	public class JalrinexRoutine
	{
		// ルーチン種別.
		public const int COMMAND = (int)eJalrinexRoutineType.Function;	// 呼び出し元は終了まで眠る
		public const int SCRIPT = (int)eJalrinexRoutineType.Coroutine;	// 呼び出し元と並行して動く
		
		// ルーチン状態(updateが扱う状態のみ).
		public const int SLEEP = (int)eJalrinexRoutineState.Pausing;		// 子ルーチンの終了待ち
		public const int FINISH = (int)eJalrinexRoutineState.Running;	// 子ルーチン終了、再開
		public const int STOP = (int)eJalrinexRoutineState.Released;		// 停止
		
		public static class eState
		{
			public const int ACTIVE = (int)eJalrinexRoutineState.Running;		// 実行中
			public const int WAIT = (int)eJalrinexRoutineState.YIELD;			// 時間待ち
			public const int WAIT_EXTEND = (int)eJalrinexRoutineState.Pausing;	// 外部からの再開待ち
			public const int CANCEL = (int)eJalrinexRoutineState.Skip;			// 待ちを飛ばす
		}
		
		/// <summary>
		/// Initial capacity of the pool that holds pending jumps.
		/// </summary>
		private const int RESERVE_JUMP_SIZE = 30;
		
		/// <summary>
		/// When current_index_ reaches idx, update moves it to jmp_idx; nextif uses this to leave a
		/// taken branch at its end.
		/// </summary>
		private class ReserveJump
		{
			public int idx;
			public int jmp_idx;
		}
		
		private JalrinexScript script_;
		private JalrinexRoutine stack_parent_;			//スタック：親
		private int now_routine_state_;
		private int last_pause_routine_state_;
		private int routine_type_;
		private JalrinexNode<JalrinexRoutine> node_;
		private Dictionary<string, JalrinexVariable> variables_;
		private int current_index_;
		private float stack_update_time_;
		private float yield_wait_time_;
		private JalrinexPool<ReserveJump> reserve_jmp_;
		/// <summary>
		/// Reused for every plain character: update puts the character in arg1 and dispatches it,
		/// so no command object is created per character.
		/// </summary>
		private JalrinexCommand cmd_novel_buffer_;
		
		//相対的な読み込み速度
		private float now_load_message_speed_;

		/// <summary>
		/// The routine starts Running at start_idx. stack_parent may be null for a top-level
		/// routine, and it is where variable lookups continue.
		/// </summary>
		public JalrinexRoutine(JalrinexRoutine stack_parent, JalrinexScript script, int start_idx, 
		                  float load_message_speed, int routine_type)
		{
			script_ = script;
			stack_parent_ = stack_parent;
			current_index_ = start_idx;
			stack_update_time_ = 0;
			now_routine_state_ = (int)eJalrinexRoutineState.Running;
			routine_type_ = routine_type;
			cmd_novel_buffer_ = new JalrinexCommand();
			cmd_novel_buffer_.command_name = "nop";
			cmd_novel_buffer_.caller = this;
			now_load_message_speed_ = load_message_speed;
			variables_ = new Dictionary<string, JalrinexVariable>();
			reserve_jmp_ = new JalrinexPool<ReserveJump>(RESERVE_JUMP_SIZE);
		}
		
		public JalrinexRoutine getStackParent()
		{
			return stack_parent_;
		}
		
		public int getRoutineState()
		{
			return now_routine_state_;
		}
		
		public int getCurrentIndex()
		{
			return current_index_;
		}
		
		public void setCurrentIndexDirect(int idx)
		{
			current_index_ = idx;
		}
		
		public JalrinexScript getScript()
		{
			return script_;
		}
		
		public int getRoutineType()
		{
			return routine_type_;
		}

		public void setState(int state)
		{
			now_routine_state_ = state;
		}
		
		public void setNode(JalrinexNode<JalrinexRoutine> node)
		{
			node_ = node;
		}
		
		public JalrinexNode<JalrinexRoutine> getNode()
		{
			return node_;
		}
		
		/// <summary>
		/// getName and getRoot need setNode to have been called first.
		/// </summary>
		public string getName()
		{
			return getNode().name;
		}
		
		public JalrinexRoutine getRoot()
		{
			return node_.getRoot().dat;
		}

		/// <summary>
		/// ポーズする
		/// </summary>
		public void pause()
		{
			// Pair each pause with one resume; a second pause before resume records Pausing as the
			// state to return to.
			last_pause_routine_state_ = now_routine_state_;
			now_routine_state_ = (int)eJalrinexRoutineState.Pausing;
		}

		/// <summary>
		/// ポーズ前に戻す
		/// </summary>
		public void resume()
		{
			now_routine_state_ = last_pause_routine_state_;
		}
		
		/// <summary>
		/// ルーチンの終了
		/// </summary>
		public void release()
		{
			// Setting Released makes the next update return false before script_, now null, is
			// touched.
			script_ = null;
			stack_parent_ = null;
			
			if(cmd_novel_buffer_ != null)
			{
				cmd_novel_buffer_.release();
				cmd_novel_buffer_ = null;
			}

			now_routine_state_ = (int)eJalrinexRoutineState.Released;
		}

		
		/// <summary>
		/// ルーチンの更新
		/// </summary>
		public bool update(float delta)
		{
			
			// Time accumulates in every state; the branches below reset it when a wait ends or is
			// skipped.
			stack_update_time_ += delta;
			
			switch(now_routine_state_)
			{
			case (int)eJalrinexRoutineState.Running:
				break;
			case (int)eJalrinexRoutineState.Skip:
			{
				stack_update_time_ = 0;
				yield_wait_time_ = 0;
				break;
			}
			case (int)eJalrinexRoutineState.Pausing:
			{
				//ポーズ解除を待つ
				stack_update_time_ = 0;
				return true;
			}
			// Once the accumulated time reaches the wait, the routine becomes Running but executes
			// nothing until the next update. Example: with a wait of 0.05 and deltas of 0.03, the
			// second call switches to Running and the third call runs script.
			case (int)eJalrinexRoutineState.YIELD:
			{
				if(stack_update_time_ < yield_wait_time_)
				{
					return true;
				}
				else
				{
					stack_update_time_ = 0;
					yield_wait_time_ = 0;
					now_routine_state_ = (int)eJalrinexRoutineState.Running;
					return true;
				}
			}
			case (int)eJalrinexRoutineState.Released:
			{
				// false tells the caller the routine is finished; true means keep updating.
				return false;
			}
			default:
			{
				corecmd_put_error_log("invalid routine state");
				stack_update_time_ = 0;
				return false;
			}
			}
			
			var sys = JalrinexSystem.Instance();
			
			var script_body = script_.getScriptBody();
			var script_length = script_.getScriptBodyLength();
			
			while(true)
			{
				// Resetting i to -1 after a jump rescans the list from the start, so a jump that
				// lands on another jump source is followed too; each applied jump is removed.
				for(var i = 0; i < reserve_jmp_.Count; i++)
				{
					if(reserve_jmp_[i].idx == current_index_)
					{
						current_index_ = reserve_jmp_[i].jmp_idx;
						reserve_jmp_.RemoveAt(i);
						i = -1;
					}
				}
				
				if(current_index_ >= script_length)
				{
					return false;
				}
				
				char c = script_body[current_index_];
				
				//コマンドを解析
				if(c == JalrinexConfigs.START_COMMAND_CHAR)
				{
					// _checkCommand leaves the index on the command's closing character, so the
					// second increment moves past it.
					current_index_++;
					var command = JalrinexScript._checkCommand(this, ref current_index_, script_body);
					current_index_++;
					command.caller = this;
					sys.callCommand(command);
				}
				else
				{
					current_index_++;
					cmd_novel_buffer_.arg1 = JalrinexSystem._createVariable(string.Empty, c.ToString());
					sys.callCommand(cmd_novel_buffer_);
					// A plain character costs one wait of the message speed. In Skip the yield
					// does nothing and the state stays Skip, so text keeps flowing within this
					// same call.
					if(now_routine_state_ == (int)eJalrinexRoutineState.Running)
					{
						corecmd_yield(now_load_message_speed_);
						break;
					}
				}

				// Any command that yielded, paused or released the routine ends this call; Running
				// and Skip keep the loop going.
				if(!isUpdateOKNow())
				{
					return true;
				}
			}
			return true;
		}
		
		private bool isUpdateOKNow()
		{	
			if(this == null)
			{
				return false;
			}
			
			switch(now_routine_state_)
			{
			case (int)eJalrinexRoutineState.Running:
			case (int)eJalrinexRoutineState.Skip:
				return true;
			default:
				return false;
			}
		}
		
		/// <summary>
		/// 変数をセット
		/// </summary>
		/// <param name="val"></param>
		public void setVariable(JalrinexVariable val)
		{
			// Names are stored lower-case. A new name becomes local to this routine, and an
			// existing one is replaced where it lives: in the global table when its owner is null,
			// or in the owning routine's dictionary. Example: a parent holds hp and a child sets
			// HP, so the parent's entry is replaced.
			val.name = val.name.ToLower();
			var exist = getVariable(val.name);
			if (exist == null)
			{
				val.owner = this;
				variables_.Add(val.name, val);
			}
			else
			{
				var owner = exist.owner;
				if (owner == null)
				{
					JalrinexSystem.Instance().setGlobalVariable(val.name, val);
				}
				else
				{
					owner.variables_[val.name] = val;
				}
			}
		}
		
		/// <summary>
		/// 変数を取得
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public JalrinexVariable getVariable(string name)
		{
			// Lookup order is global variables, then this routine, then each stack parent in turn;
			// the result is null when none has the name.
			name = name.ToLower();
			
			JalrinexVariable val = null;
			
			val = JalrinexSystem.Instance().getGlobalVariable(name);
			if(val != null)
			{
				return val;
			}
			
			if(variables_.TryGetValue(name, out val))
			{
				return val;
			}
			
			if(stack_parent_ != null)
			{
				return stack_parent_.getVariable(name);
			}
			
			return val;
		}
		

		/// <summary>
		/// 相対的なメッセージの読み込み速度を変更
		/// </summary>
		/// <param name="speed"></param>
		public void setMessageSpeed(float speed)
		{
			now_load_message_speed_ = speed;
		}
		
		/// <summary>
		/// ルートのセーブ
		/// </summary>
		/// <returns>The save.</returns>
		public string save()
		{
			// Field order is script name, node name, parent name, index, type, state, pending
			// jumps (idx,jmp_idx pairs), then variables. load reads the state at position 5, the
			// jumps at 6 and variables from position 7, so the order must match.
			var save = new JalrinexStringBuilder();
			var sys = JalrinexSystem.Instance();
			
			save.Append(getScript().getName()).Append(JalrinexConfigs.SAVE_SEPARATOR);
			save.Append(node_.name).Append(JalrinexConfigs.SAVE_SEPARATOR);
			save.Append(node_.parent != null ? node_.parent.name : string.Empty).Append(JalrinexConfigs.SAVE_SEPARATOR);
			save.Append(current_index_).Append(JalrinexConfigs.SAVE_SEPARATOR);
			save.Append(routine_type_).Append(JalrinexConfigs.SAVE_SEPARATOR);
			save.Append(now_routine_state_).Append(JalrinexConfigs.SAVE_SEPARATOR);
			// Each jump is written as idx,jmp_idx followed by a comma, so one jump from 12 to 40
			// becomes "12,40,", and the whole string is Base64-encoded.
			for(var i = 0; i < reserve_jmp_.Count; i++)
			{
				save.Append(reserve_jmp_[i].idx).Append(',').Append(reserve_jmp_[i].jmp_idx).Append(',');
			}
			save.Append(JalrinexConfigs.SAVE_SEPARATOR);
			
			foreach(var v in variables_.Values)
			{
				save.Append(sys._saveVariable(v)).Append(JalrinexConfigs.SAVE_SEPARATOR);
			}
			
			return JalrinexLibs.base64Encode(save.ToString());
		}

		/// <summary>
		/// 内部の値をロード
		/// </summary>
		/// <param name="vs"></param>
		public void load(string[] vs)
		{
			JalrinexSystem sys = JalrinexSystem.Instance();
			
			// Only the state, pending jumps and variables are restored here; fields 0 to 4 are not
			// read by this method.
			now_routine_state_ = JalrinexLibs.sToI(vs[5]);
			var jmps = vs[6].Split(',');
			// Pairs are taken only while both halves exist, so the empty piece after the trailing
			// comma is ignored.
			for(int i = 0; i + 1 < jmps.Length; i += 2)
			{
				var jmp = reserve_jmp_.Create();
				jmp.idx = JalrinexLibs.sToI(jmps[i]);
				jmp.jmp_idx = JalrinexLibs.sToI(jmps[i + 1]);
			}
			
			for(int i = 7; i < vs.Length; i++)
			{
				// Empty fields, such as the one after the final separator, are skipped; each
				// restored variable is owned by this routine.
				if(vs[i].Length <= 0)
				{
					continue;
				}
				
				var val = sys._loadVariable(vs[i]);
				val.owner = this;
				variables_.Add(val.name, val);
			}
		}
		
		//n^n^n^n^n^n^n^n^n^n^n^n^n^
		//スクリプト用の組み込みコマンド
		//n^n^n^n^n^n^n^n^n^n^n^n^n^
		public void corecmd_jump(string label_name)
		{
			int idx = script_.findIndex(label_name);
			
			if(idx < 0)
			{
				corecmd_put_error_log("[Error: not found label or tag] --> " + label_name);
				return;
			}
			
			// Pending jumps are dropped, so none recorded before this jump fires afterwards.
			current_index_ = idx;
			reserve_jmp_.Clear();
		}
		

		
		public void corecmd_jumps(string script_name, string label_name)
		{
			// The new script runs as a separate routine, and this routine's script is released
			// afterwards; a label, when given, is applied to the new routine before that release.
			var id = corecmd_load_script_inner(script_name);
			if(id == -1)
			{
				return;
			}
			
			var sys = JalrinexSystem.Instance();
			var routine = sys.run(id);
			
			if(!string.IsNullOrEmpty(label_name))
			{
				var route = sys.getRoutine(routine);
				route.corecmd_jump(label_name);
			}
			
			sys.release(getScript().getID());
		}

		/// <summary>
		/// 時間が経過するまで処理停止
		/// </summary>
		/// <param name="time"></param>
		public void corecmd_yield(float time)
		{
			if(now_routine_state_ == (int)eJalrinexRoutineState.Skip)
			{
				return;
			}
			
			// Waits add up, and in Skip they are ignored.
			yield_wait_time_ += time;
			now_routine_state_ = (int)eJalrinexRoutineState.YIELD;
		}
		
		/// <summary>
		/// コールスタック中ならばcallする前まで戻る
		/// </summary>
		public void corecmd_return()
		{
			// The routine ends at its next update, which returns false.
			now_routine_state_ = (int)eJalrinexRoutineState.Released;
		}

		/// <summary>
		/// 同一Script内にあるLabelへCall
		/// </summary>
		/// <param name="label_name"></param>
		public void corecmd_call(string label_name)
		{
			corecmd_call_inner(label_name, string.Empty, COMMAND);
		}
		
		public void corecmd_ccall(string label_name, string routine_name)
		{
			corecmd_call_inner(label_name, routine_name, SCRIPT);
		}
		
		/// <summary>
		/// 別のスクリプトのLabelへCall
		/// </summary>
		/// <param name="script_name"></param>
		/// <param name="label_name"></param>
		public void corecmd_scall(string script_name, string label_name)
		{
			corecmd_scall_inner(script_name, label_name, string.Empty, eJalrinexRoutineType.Function);
		}
		
		public void corecmd_sccall(string script_name, string label_name, string routine_name)
		{
			corecmd_scall_inner(script_name, label_name, routine_name, eJalrinexRoutineType.Coroutine);
		}

		
		private void corecmd_scall_inner(string script_name, string label_name, string routine_name, eJalrinexRoutineType type)
		{
			int id = corecmd_load_script_inner(script_name);
			if(id == -1)
			{
				return;
			}
			
			var sys = JalrinexSystem.Instance();
			var script = sys.getScript(id);
			corecmd_call_inner(script, label_name, routine_name, (int)type);
		}
		
		/// <summary>
		/// Loads the script text synchronously through the resource manager and registers it with
		/// the system; returns -1, after logging, if either step fails.
		/// </summary>
		private int corecmd_load_script_inner(string script_name)
		{
			var rm = JalrinexResourceManager.Instance();
			
			rm.loadRequestNoSync(script_name);
			JalrinexResource res = rm.getResource(script_name);
			if(res == null)
			{
				corecmd_put_error_log("[Resource Error] not found script : " + script_name);
				return -1;
			}
			var sys = JalrinexSystem.Instance();
			var id = sys.load(res.res as string, script_name);
			if(id == -1)
			{
				corecmd_put_error_log("[Resource Error] not found script : " + script_name);
				return -1;
			}
			
			return id;
		}
		
		/// <summary>
		/// 指定ラベルへCall
		/// </summary>
		/// <param name="label_name"></param>
		private void corecmd_call_inner(string label_name, string routine_name, int routine_type)
		{
			corecmd_call_inner(getScript(), label_name, routine_name, routine_type);
		}
		
		private void corecmd_call_inner(JalrinexScript script, string label_name, string routine_name, int routine_type)
		{
			// An empty label starts the new routine at index 0. This routine is passed as its
			// stack parent, so the callee sees the caller's variables.
			int idx = 0;
			
			if(label_name != string.Empty)
			{
				idx = script.findIndex(label_name);
				if(idx < 0)
				{
					corecmd_put_error_log("[Error:call subroutine] : not found label : " + label_name);
					return;
				}
			}
			
			var sys = JalrinexSystem.Instance();
			sys._runRoutine(script, this, idx, routine_type, routine_name);
		}

		public void corecmd_stop(string routine_name)
		{
			var sys = JalrinexSystem.Instance();
			sys._stopRoutine(node_, routine_name);
		}

		/// <summary>
		/// 全ルーチンを終了
		/// </summary>
		public void corecmd_exit()
		{
			var sys = JalrinexSystem.Instance();
			sys._releaseRoutine(this.node_.getRoot());
		}

		/// <summary>
		/// スキップ状態にする
		/// </summary>
		public void corecmd_skip()
		{
			yield_wait_time_ = 0;
			now_routine_state_ = (int)eJalrinexRoutineState.Skip;
		}

		public void corecmd_nextif(bool is_true)
		{
			// current_index_ here is the position just after an if, elif or else command, the key
			// load registered for that branch. Example: an if closing at 9, an elif starting at 20
			// and an endif closing at 40. At index 10, true reserves a jump from 20 to 41, so the
			// branch body runs and then skips the rest. False moves straight to 20 so the elif is
			// evaluated.
			JalrinexScript.IfData data = script_.getIfData(current_index_);
			if(data == null)
			{
				corecmd_put_error_log("[Error] invalid nextif command ---> dir " + is_true);
				return;
			}
			
			if(is_true)
			{	
				JalrinexScript.IfData tail = data.getTail();
				ReserveJump jmp_reserve = reserve_jmp_.Create();
				jmp_reserve.idx = data.end_idx;
				jmp_reserve.jmp_idx = tail.end_idx;
			}
			else
			{
				current_index_ = data.end_idx;
			}
		}
		
		/// <summary>
		/// コンソール系のシステム拡張用
		/// </summary>
		/// <param name="msg"></param>
		public void corecmd_put_error_log(string msg)
		{
			// Appends up to 20 characters of script text from the current index to the message.
			JalrinexLibs.error(script_.getErrorText(msg, current_index_));
		}

		/// <summary>
		/// 全変数の中身を出力
		/// </summary>
		public void corecmd_dump_variables()
		{
			// Lists only this routine's own variables, not global or parent ones.
			string msg = "[now variables]" + getNode().name + "\n";
			foreach(var v in variables_.Values)
			{
				msg += v.name + " : " + (eJalrinexVariableType)v.type + " : " + v.toString() + "\n";
			}
			JalrinexLibs.log(script_.getErrorText(msg, current_index_));
		}
	}
	
}
