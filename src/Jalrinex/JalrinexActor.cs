/*
 * Base for script-driven actors: it keeps identity, resource, parent and a list of timed tween
 * commands, and leaves drawing to subclasses through abstract getters and setters. A queued
 * command snapshots the actor's current state as its start values. update then advances all
 * pending commands together until each one reaches its end. save writes the actor's state and
 * pending commands as separator-joined fields, and load reads them back in the same order through
 * a shared field cursor.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Jalrinex
{
	public abstract class JalrinexActor
	{
		public abstract byte[] getColor();
		public abstract int getRotateZ();
		public abstract int getX();
		public abstract int getY();
		public abstract int getW();
		public abstract int getH();
		public abstract int getOrgW();
		public abstract int getOrgH();
		public abstract void setPosition(int x, int y);
		public abstract void setRotateZ(int rotate);
		public abstract void setScale(int w, int h);
		public abstract void setColor(byte r, byte g, byte b, byte a);
		public abstract int[] getCollisionRect();
		public abstract void setActive(bool is_active);
		public abstract bool isActive();
		public abstract void setPivot(float x, float y);
		public abstract float getPivotX();
		public abstract float getPivotY();
		public abstract byte getTypeID();
		public abstract void setSortLayer(int sort_layer);
		public abstract int getSortLayer();
		protected String id_;
		
		protected JalrinexResource resource_;
		private JalrinexRoutine parent_;
		protected int tag_;
		
		protected bool is_pause_;
		
		/// <summary>
		/// One queued tween. The arg values are targets and options, the parg values are start
		/// values captured when it is queued, and the times are in the units update receives as
		/// delta.
		/// </summary>
		protected class JalrinexActorCommand
		{
			public short cmd;
			public int arg1,arg2,arg3,arg4,arg5,arg6;
			public int parg1,parg2,parg3,parg4;
			
			public long wait_time;
			public long play_time;
			public long now_time;
			
			/// <summary>
			/// Writes all fourteen fields, each followed by the separator, then base64-encodes the
			/// whole string; deserialize reads them back in the same order.
			/// </summary>
			public string serialize()
			{
				JalrinexStringBuilder builder = new JalrinexStringBuilder();
				
				builder.Append((int)this.cmd).Append(JalrinexConfigs.SAVE_SEPARATOR);
				builder.Append(this.arg1).Append(JalrinexConfigs.SAVE_SEPARATOR);
				builder.Append(this.arg2).Append(JalrinexConfigs.SAVE_SEPARATOR);
				builder.Append(this.arg3).Append(JalrinexConfigs.SAVE_SEPARATOR);
				builder.Append(this.arg4).Append(JalrinexConfigs.SAVE_SEPARATOR);
				builder.Append(this.arg5).Append(JalrinexConfigs.SAVE_SEPARATOR);
				builder.Append(this.arg6).Append(JalrinexConfigs.SAVE_SEPARATOR);
				
				builder.Append(this.parg1).Append(JalrinexConfigs.SAVE_SEPARATOR);
				builder.Append(this.parg2).Append(JalrinexConfigs.SAVE_SEPARATOR);
				builder.Append(this.parg3).Append(JalrinexConfigs.SAVE_SEPARATOR);
				builder.Append(this.parg4).Append(JalrinexConfigs.SAVE_SEPARATOR);
				
				builder.Append((float)this.wait_time).Append(JalrinexConfigs.SAVE_SEPARATOR);
				builder.Append((float)this.play_time).Append(JalrinexConfigs.SAVE_SEPARATOR);
				builder.Append((float)this.now_time).Append(JalrinexConfigs.SAVE_SEPARATOR);
				
				string output = builder.ToString();
				return JalrinexLibs.base64Encode(output);
			}
			
			public void deserialize(string d)
			{
				d = JalrinexLibs.base64Decode(d);
				int idx = 0;
				// The trailing separator gives one extra empty element at the end, and that
				// element is not read.
				string[] vs = d.Split(JalrinexConfigs.SAVE_SEPARATOR);
				
				this.cmd = (short)JalrinexLibs.sToI(vs[idx++]);
				this.arg1 = JalrinexLibs.sToI(vs[idx++]);
				this.arg2 = JalrinexLibs.sToI(vs[idx++]);
				this.arg3 = JalrinexLibs.sToI(vs[idx++]);
				this.arg4 = JalrinexLibs.sToI(vs[idx++]);
				this.arg5 = JalrinexLibs.sToI(vs[idx++]);
				this.arg6 = JalrinexLibs.sToI(vs[idx++]);
				
				this.parg1 = JalrinexLibs.sToI(vs[idx++]);
				this.parg2 = JalrinexLibs.sToI(vs[idx++]);
				this.parg3 = JalrinexLibs.sToI(vs[idx++]);
				this.parg4 = JalrinexLibs.sToI(vs[idx++]);
				
				this.wait_time = JalrinexLibs.sToL(vs[idx++]);
				this.play_time = JalrinexLibs.sToL(vs[idx++]);
				this.now_time = JalrinexLibs.sToL(vs[idx++]);
			}
		}
		
		/// <summary>
		/// Sets only the initial capacity of the list; more commands can still be added.
		/// </summary>
		private const int COMMAND_STACK_SIZE = 10;
		private List<JalrinexActorCommand> actor_cmds_;
		
		public JalrinexRoutine getParent()
		{
			return parent_;
		}
		
		public virtual String getID()
		{
			return id_;
		}
		
		public JalrinexResource getResource()
		{
			return resource_;
		}
		
		public void setTag(int tag)
		{
			this.tag_ = tag;
		}
		
		public int getTag()
		{
			return tag_;
		}
		
		public bool isPause()
		{
			return is_pause_;
		}
		
		public void stackJalrinexActorCommand(JalrinexActorCommandArg arg)
		{
			// Start values are taken now, not when the wait ends, so a tween starts from the state
			// the actor had when it was queued.
			JalrinexActorCommand cmd = generateActorCommand(arg);
			
			actor_cmds_.Add(cmd);
		}
		
		public void clearActorCommand()
		{
			actor_cmds_.Clear();
		}
		
		protected virtual JalrinexActorCommand generateActorCommand(JalrinexActorCommandArg arg)
		{
			JalrinexActorCommand cmd = new JalrinexActorCommand();
			
			cmd.wait_time = arg.wait_time;
			cmd.play_time = arg.time;
			cmd.now_time = 0;
			
			cmd.cmd = arg.cmd;
			cmd.arg1 = arg.arg1;
			cmd.arg2 = arg.arg2;
			cmd.arg3 = arg.arg3;
			cmd.arg4 = arg.arg4;
			cmd.arg5 = arg.arg5;
			cmd.arg6 = arg.arg6;
			switch(arg.cmd)
			{
			case (short)eJalrinexActorCommands.MOVE_POS:
				cmd.parg1 = getX();
				cmd.parg2 = getY();
				
				break;
				
			case (short)eJalrinexActorCommands.SCALE:
				cmd.parg1 = getW();
				cmd.parg2 = getH();
				
				break;
				
			case (short)eJalrinexActorCommands.SCALE_MAG:
				cmd.parg1 = getW();
				cmd.parg2 = getH();
				
				break;
				
			case (short)eJalrinexActorCommands.ROTATE:
				cmd.parg1 = getRotateZ();
				break;
			
			case (short)eJalrinexActorCommands.COLOR:
			// Both color commands snapshot all four channels; COLOR_A later keeps RGB fixed and
			// tweens only alpha.
			case (short)eJalrinexActorCommands.COLOR_A:
				byte[] colors = getColor();
				cmd.parg1 = colors[0];
				cmd.parg2 = colors[1];
				cmd.parg3 = colors[2];
				cmd.parg4 = colors[3];
				break;
				
			default:
				break;
			}
			
			return cmd;
		}
		
		public virtual void initialize(JalrinexRoutine parent,String id, JalrinexResource resource)
		{
			id_ = id;
			resource_ = resource;
			parent_ = parent;
			
			// The command list exists only after initialize; update and isRunningActorCommand
			// treat a null list separately.
			actor_cmds_ = new List<JalrinexActorCommand>(COMMAND_STACK_SIZE);
		}
		
		public virtual void release()
		{
		}
		
		public virtual void setResource(JalrinexResource res)
		{
			this.resource_ = res;
		}
		public virtual bool setResourceByName(string resource_name)
		{
			// The resource is replaced only when the name differs from the current one. An empty
			// name with no current resource changes nothing and returns false.
			if((resource_ == null && resource_name != string.Empty) ||
				(resource_ != null && resource_.res_name != resource_name)
			)
			{
				JalrinexResourceManager res = JalrinexResourceManager.Instance();
				if(!res.isLoaded(resource_name))
				{
					res.loadRequestNoSync(resource_name);
				}
				setResource(res.getResource(resource_name));
			}
			
			// True only when a resource with a loaded asset is set.
			return resource_ != null && resource_.res != null;
		}
		
		public virtual void pause()
		{
			is_pause_ = true;
		}
		
		public virtual void resume()
		{
			is_pause_ = false;
		}
		
		public virtual bool update(long delta)
		{
			if(this.actor_cmds_ == null)return true;
			// A paused actor keeps its commands without advancing any timer.
			if(is_pause_)return true;
			
			// All commands advance in the same frame, so several can run at once; l is the live
			// count and shrinks as finished commands are removed.
			for(int l=actor_cmds_.Count,i=0;i<l;++i)
			{
				JalrinexActorCommand c = actor_cmds_[i];
				if(c.wait_time > 0L)
				{
					c.wait_time -= delta;
					if(c.wait_time <= 0L)
					{
						// When the wait runs out, the index steps back so the same command is
						// visited again this frame in the playing branch, which adds the full
						// delta to now_time.
						i--;
					}
				}
				else
				{
					c.now_time += delta;
					
					float t = 1.0f;
					// A play_time of 0 finishes at once with t = 1. Example: play_time 500 and
					// now_time 250 give t = 0.5, and now_time 600 is clamped to 1.
					if(c.play_time != 0)
					{
						t = (float)c.now_time / (float)c.play_time;
						if(t > 1.0f)t = 1.0f;
					}
					bool is_release = false;
					
					// The command is applied at t = 1 before removal, so it ends on its target
					// values.
					updateCommand(c,t);
					
					if(t >= 1.0f)
					{
						// Removal shifts later commands down, so i and l both step back and the
						// loop visits the next command.
						actor_cmds_.RemoveAt(i);
						
						i--;
						l--;
						
						if(is_release)return false;
						
						// The pivot is reset to 0, 0 after each finished command.
						setPivot(0,0);
					}
				}
			}
			
			return true;
		}
		
		protected virtual void updateCommand(JalrinexActorCommand cmd,float t)
		{
			switch(cmd.cmd)
			{
			case (short)eJalrinexActorCommands.MOVE_POS:
				setPosition(
					(int)JalrinexLibs.lerp(cmd.parg1,cmd.arg1,t),
					(int)JalrinexLibs.lerp(cmd.parg2,cmd.arg2,t)
				);
				break;
			case (short)eJalrinexActorCommands.ROTATE:
				// arg1 is the target angle, and arg2 and arg3 are the pivot converted with iToF.
				// The pivot is set for this step and reset afterwards.
				setPivot(
					JalrinexInternalLibs.iToF(cmd.arg2),
					JalrinexInternalLibs.iToF(cmd.arg3)
				);
				setRotateZ(
					(int)JalrinexLibs.lerp(cmd.parg1,cmd.arg1,t)
				);
				setPivot(0,0);
				break;
				
			case (short)eJalrinexActorCommands.COLOR:
				setColor(
					(byte)JalrinexLibs.lerp(cmd.parg1,cmd.arg1,t),
					(byte)JalrinexLibs.lerp(cmd.parg2,cmd.arg2,t),
					(byte)JalrinexLibs.lerp(cmd.parg3,cmd.arg3,t),
					(byte)JalrinexLibs.lerp(cmd.parg4,cmd.arg4,t)
				);
				break;
			case (short)eJalrinexActorCommands.SCALE:
				setPivot(
					JalrinexInternalLibs.iToF(cmd.arg3),
					JalrinexInternalLibs.iToF(cmd.arg4)
				);
				// SCALE targets absolute sizes in arg1 and arg2, with the pivot taken from arg3
				// and arg4.
				setScale(
					(int)JalrinexLibs.lerp(cmd.parg1,cmd.arg1,t),
					(int)JalrinexLibs.lerp(cmd.parg2,cmd.arg2,t)
				);
				setPivot(0,0);
				break;
			case (short)eJalrinexActorCommands.SCALE_MAG:
				setPivot(
					JalrinexInternalLibs.iToF(cmd.arg3),
					JalrinexInternalLibs.iToF(cmd.arg4)
				);
				// SCALE_MAG treats arg1 and arg2 as magnifications of the start size, tweened from
				// 1, so at t = 0 the size equals parg1 and parg2.
				int w = (int)(cmd.parg1 * JalrinexLibs.lerp(1.0f,JalrinexInternalLibs.iToF(cmd.arg1),t));
				int h = (int)(cmd.parg2 * JalrinexLibs.lerp(1.0f,JalrinexInternalLibs.iToF(cmd.arg2),t));
				setScale(
					w,h
				);
				setPivot(0,0);
				break;
				
			case (short)eJalrinexActorCommands.COLOR_A:
				// Only alpha moves, toward arg1; RGB stays at the values captured when the command
				// was queued.
				setColor(
					(byte)cmd.parg1,
					(byte)cmd.parg2,
					(byte)cmd.parg3,
					(byte)JalrinexLibs.lerp(cmd.parg4,cmd.arg1,t)
				);
				break;
				
			default:
				break;
			}
		}
		
		public bool isTap()
		{
			JalrinexInput input = JalrinexInput.Instance();
			int[] rect = getCollisionRect();
			// Tests the touch release against the subclass collision rectangle, read as x, y, w
			// and h.
			return input.isTouchReleaseRect(rect[0],rect[1],rect[2],rect[3]);
		}
		
		public bool isRunningActorCommand()
		{
			// Reports running before initialize has created the list.
			if(this.actor_cmds_ == null)
			{
				return true;
			}
			return this.actor_cmds_.Count > 0;
		}
		
		public virtual UnityEngine.GameObject getUnityPanelGameObject()
		{
			return null;
		}
		
		public void setColor(byte[] colors)
		{
			setColor(colors[0],colors[1],colors[2],colors[3]);
		}
		
		public byte[] conv_c_to_i(Color c)
		{
			// Each channel is scaled to 0–255 and truncated, so 0.5 gives 127.
			return new byte[]{
				(byte)(c.r * 255.0f),
				(byte)(c.g * 255.0f),
				(byte)(c.b * 255.0f),
				(byte)(c.a * 255.0f),
			};
		}
		
		public Color conv_i_to_c(byte[] i)
		{
			// Each byte is divided by 255, so 255 gives 1.0.
			return new Color(
				((float)i[0]) / 255.0f,
				((float)i[1]) / 255.0f,
				((float)i[2]) / 255.0f,
				((float)i[3]) / 255.0f
			);
		}
		
		/// <summary>
		/// Field cursor shared by save and load. save counts the fields it writes, and load uses it
		/// as the index of the next field to read.
		/// </summary>
		public int save_element_size_;
		
		protected void saveElement(ref JalrinexStringBuilder b,byte add)
		{
			this.saveElement(ref b,add.ToString());
		}
		protected void saveElement(ref JalrinexStringBuilder b,char add)
		{
			this.saveElement(ref b,add.ToString());
		}
		protected void saveElement(ref JalrinexStringBuilder b,float add)
		{
			this.saveElement(ref b,add.ToString());
		}
		protected void saveElement(ref JalrinexStringBuilder b,int add)
		{
			this.saveElement(ref b,add.ToString());
		}
		protected void saveElement(ref JalrinexStringBuilder b,string add)
		{
			// Every field, including the last one, is followed by the separator.
			this.save_element_size_++;
			b.Append(add).Append(JalrinexConfigs.SAVE_SEPARATOR);
		}
		
		/// <summary>
		/// lec, lef, lei, leb and les each read the field at the cursor and advance it; lec takes
		/// only the field's first character.
		/// </summary>
		protected char lec(string[] vs)
		{
			return vs[this.save_element_size_++][0];
		}
		protected float lef(string[] vs)
		{
			return JalrinexLibs.sToF(vs[this.save_element_size_++]);
		}
		protected int lei(string[] vs)
		{
			return JalrinexLibs.sToI(vs[this.save_element_size_++]);
		}
		protected byte leb(string[] vs)
		{
			return JalrinexLibs.sToB(vs[this.save_element_size_++]);
		}
		protected string les(string[] vs)
		{
			return vs[this.save_element_size_++];
		}
		
		public virtual string save()
		{
			this.save_element_size_ = 0;
			JalrinexStringBuilder builder = new JalrinexStringBuilder();
			
			//構造
			this.saveElement(ref builder,this.getTypeID());
			// Parent node name, id and resource name are base64-encoded; an actor without a
			// resource writes an empty field.
			this.saveElement(ref builder,JalrinexLibs.base64Encode(this.getParent().getNode().name));
			this.saveElement(ref builder,JalrinexLibs.base64Encode(this.getID()));
			this.saveElement(ref builder,(this.getResource() != null) ? JalrinexLibs.base64Encode(this.getResource().res_name) : string.Empty);
			this.saveElement(ref builder,this.getPivotX());
			this.saveElement(ref builder,this.getPivotY());
			this.saveElement(ref builder,this.getX());
			this.saveElement(ref builder,this.getY());
			this.saveElement(ref builder,this.getW());
			this.saveElement(ref builder,this.getH());
			this.saveElement(ref builder,this.getRotateZ());
			byte[] colors = this.getColor();
			for(int i=0;i<4;i++)
			{
				this.saveElement(ref builder,colors[i]);
			}
			// Activity is written as the character '1' or '0', which lec reads back in load.
			this.saveElement(ref builder,this.isActive() ? '1' : '0');
			this.saveElement(ref builder,this.getSortLayer());
			// The command count comes before the commands, so load knows how many encoded fields
			// follow.
			this.saveElement(ref builder,this.actor_cmds_.Count);
			for (int i=0; i< this.actor_cmds_.Count; i++) {
				this.saveElement(ref builder,this.actor_cmds_[i].serialize());
			}
			
			return builder.ToString();
		}
		
		public virtual void load(string[] vs)
		{
			// Reading starts at field 4, after type id, parent name, id and resource name; the
			// rest follows the order save wrote.
			this.save_element_size_ = 4;
			// C# evaluates arguments left to right, so each pair is read in saved order, x before
			// y.
			this.setPivot(this.lef(vs),this.lef(vs));
			this.setPosition(this.lei(vs),this.lei(vs));
			this.setScale(this.lei(vs),this.lei(vs));
			this.setRotateZ(this.lei(vs));
			this.setColor(this.leb(vs),this.leb(vs),this.leb(vs),this.leb(vs));
			// Activity is restored after setColor, so the saved flag is applied last.
			this.setActive(this.lec(vs) == '1');
			this.setSortLayer(this.lei(vs));
			int num_of_element = this.lei(vs);
			// Loaded commands are appended to any already in the list, with their remaining wait
			// and elapsed time restored.
			for (int i=0; i<num_of_element; i++) {
				JalrinexActorCommand c = new JalrinexActorCommand();
				c.deserialize(les(vs));
				this.actor_cmds_.Add(c);
			}
		}
	}
}
