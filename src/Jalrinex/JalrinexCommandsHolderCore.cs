/*
 * Defines the built-in script commands and registers them with JalrinexSystem. Each entry in
 * command_infos pairs a command name with a static handler that takes the running routine and the
 * parsed command. Handlers read their arguments through the base-class getters. They then call a
 * corecmd_ method on the routine for flow control, set a routine variable, or build a
 * JalrinexActorCommandArg and stack it on a named actor through JalrinexActorManager. A missing
 * required argument is logged, but the call still goes ahead with 0 or an empty string.
 */
namespace Jalrinex
{
    public class JalrinexCommandsHolderCore : JalrinexCommandsHolderBase
    {
        /// <summary>
        /// Names other code can compare against; only lb, tag and the if family have constants
        /// here.
        /// </summary>
        public const string CMD_NOP = "nop";
        public const string CMD_LABEL = "lb";
        public const string CMD_IF = "if";
        public const string CMD_ELIF = "elif";
        public const string CMD_ELSE = "else";
        public const string CMD_ENDIF = "endif";
        public const string CMD_TAG = "tag";

        /// <summary>
        /// The label and tag entries have a null handler, so they register a name with nothing to
        /// run. The if, elif, else and endif entries reuse the constants above, which keeps the
        /// table and any name checks in step.
        /// </summary>
        private JalrinexDataCommandInfo[] command_infos = {
			new JalrinexDataCommandInfo (CMD_LABEL, null),
			new JalrinexDataCommandInfo (CMD_TAG, null),
            new JalrinexDataCommandInfo ("jmp", cmd_jmp),
            new JalrinexDataCommandInfo ("jmps", cmd_jmps),
            new JalrinexDataCommandInfo ("return", cmd_return),
            new JalrinexDataCommandInfo ("call", cmd_call),
            new JalrinexDataCommandInfo ("ccall", cmd_ccall),
            new JalrinexDataCommandInfo ("scall", cmd_scall),
            new JalrinexDataCommandInfo ("sccall", cmd_sccall),
            new JalrinexDataCommandInfo ("yield", cmd_yield),
            new JalrinexDataCommandInfo ("stop", cmd_stop),
            new JalrinexDataCommandInfo ("exit", cmd_exit),
			new JalrinexDataCommandInfo ("v", cmd_v),
			new JalrinexDataCommandInfo ("ifj", cmd_ifj),
			new JalrinexDataCommandInfo ("ifjs", cmd_ifjs),
			new JalrinexDataCommandInfo ("at", cmd_at),
			new JalrinexDataCommandInfo ("ar", cmd_ar),
			new JalrinexDataCommandInfo ("ard", cmd_ard),
			new JalrinexDataCommandInfo ("as", cmd_as),
			new JalrinexDataCommandInfo ("asd", cmd_asd),
			new JalrinexDataCommandInfo ("asp", cmd_asp),
			new JalrinexDataCommandInfo ("asdp", cmd_asdp),
			new JalrinexDataCommandInfo ("ac", cmd_ac),
			new JalrinexDataCommandInfo ("aca", cmd_aca),
			new JalrinexDataCommandInfo ("skip", cmd_skip),
			new JalrinexDataCommandInfo ("del", cmd_del),
			new JalrinexDataCommandInfo ("log", cmd_log),
			new JalrinexDataCommandInfo ("rnd", cmd_rnd),
			new JalrinexDataCommandInfo (CMD_IF, cmd_if),
			new JalrinexDataCommandInfo (CMD_ELIF, cmd_elif),
			new JalrinexDataCommandInfo (CMD_ELSE, cmd_else),
			new JalrinexDataCommandInfo (CMD_ENDIF, cmd_endif),
		};

        public JalrinexCommandsHolderCore ()
        {
        }

        public override  void registerCommands ()
        {
            // Hands over the whole table at once, with the length taken from the array.
            JalrinexSystem.Instance ().registerCommand (command_infos, command_infos.Length);
        }

        private static void cmd_jmp (JalrinexRoutine caller, JalrinexCommand command)
        {
            // arg1 is the target label; if it is missing, the error is logged and the jump goes to
            // an empty label name.
            caller.corecmd_jump (JalrinexCommandsHolderBase.getStringND (caller, command.arg1, " no input jump label "));
        }

        private static void cmd_jmps (JalrinexRoutine caller, JalrinexCommand command)
        {
            // arg1 names the target script and is required; arg2 is optional and falls back to an
            // empty string when left out or given as d.
            caller.corecmd_jumps (JalrinexCommandsHolderBase.getStringND (caller,
				                                                     command.arg1,
				                                                     " no input jump script "),
                                  JalrinexCommandsHolderBase.getString (command.arg2, string.Empty));
        }

        private static void cmd_return (JalrinexRoutine caller, JalrinexCommand command)
        {
            caller.corecmd_return ();
        }

        private static void cmd_call (JalrinexRoutine caller, JalrinexCommand command)
        {
            caller.corecmd_call (JalrinexCommandsHolderBase.getStringND (caller, command.arg1, " no input label "));
        }

        private static void cmd_ccall (JalrinexRoutine caller, JalrinexCommand command)
        {
            // Both the label in arg1 and the coroutine name in arg2 are required.
            caller.corecmd_ccall (JalrinexCommandsHolderBase.getStringND (caller, command.arg1, " no input label "),
                                  JalrinexCommandsHolderBase.getStringND (caller, command.arg2, " no input coroutine name "));
        }

        private static void cmd_scall(JalrinexRoutine caller, JalrinexCommand command)
        {
            // Same argument shape as jmps: arg1 is a required script name and arg2 an optional
            // string that defaults to empty.
            caller.corecmd_scall(JalrinexCommandsHolderBase.getStringND(caller, command.arg1, " no input script name "),
                JalrinexCommandsHolderBase.getString(command.arg2, string.Empty));
        }

        private static void cmd_sccall(JalrinexRoutine caller, JalrinexCommand command)
        {
            // arg1 and arg2, the script and coroutine names, are required; arg3 is optional and
            // defaults to empty.
            caller.corecmd_sccall(JalrinexCommandsHolderBase.getStringND(caller,
                                                                   command.arg1,
                                                                   " no input script name "),
                                  JalrinexCommandsHolderBase.getStringND(caller,
                                                                   command.arg2,
                                                                   " no input coroutine name "),
                                  JalrinexCommandsHolderBase.getString(command.arg3, string.Empty));
        }

        private static void cmd_yield (JalrinexRoutine caller, JalrinexCommand command)
        {
            // A missing wait yields with 0. Int and bool arguments convert through toFloat, so
            // true becomes 1, and a string gives 0 because toFloat does not parse it.
            float wait = JalrinexCommandsHolderBase.getFloat (command.arg1, 0.0f);

            caller.corecmd_yield (wait);
        }

        private static void cmd_stop (JalrinexRoutine caller, JalrinexCommand command)
        {
            // arg1 names the coroutine to stop.
            caller.corecmd_stop (JalrinexCommandsHolderBase.getStringND (caller, command.arg1, " no input coroutine name "));
        }

        private static void cmd_exit (JalrinexRoutine caller, JalrinexCommand command)
        {
			caller.corecmd_exit ();
        }

		private static void cmd_del(JalrinexRoutine caller, JalrinexCommand command)
		{
			// The routine is passed along with the actor name taken from arg1.
			JalrinexActorManager.Instance ().deleteActor (caller,
				JalrinexCommandsHolderBase.getStringND (caller,
					command.arg1,
					" no input delete target name "));
		}
			
		private static void cmd_log(JalrinexRoutine caller, JalrinexCommand command)
		{
			// Writes the message through the error log channel; a missing or d argument logs an
			// empty string.
			caller.corecmd_put_error_log (JalrinexCommandsHolderBase.getString (command.arg1, string.Empty));
		}
		
		/// <summary>
		/// Shared by v, ifj and ifjs: evaluates arg1 against arg3 with the operator in arg2. arg1
		/// is read through its org field directly rather than through a getter, so it must be
		/// present. arg2 and arg3 are converted with toString after the default check.
		/// </summary>
		public static JalrinexVariable checkIf(JalrinexRoutine caller, JalrinexCommand command)
		{
			return JalrinexSystem.Instance ()._calcVariableSimple (caller,
				command.arg1.org,
				JalrinexCommandsHolderBase.getStringND (caller, command.arg2, " no input operator code "),
				JalrinexCommandsHolderBase.getStringND (caller, command.arg3, " no input v value "));
		}

		private static void cmd_v(JalrinexRoutine caller, JalrinexCommand command)
		{
			// The result of the evaluation is stored on the routine through setVariable,
			// unchanged.
			JalrinexVariable left = checkIf (caller, command);
			
			caller.setVariable (left);
		}
		private static void cmd_ifj(JalrinexRoutine caller, JalrinexCommand command)
		{
			JalrinexVariable left = checkIf (caller, command);
			
			// Jumps only when the result is a bool and true; a result of any other type is passed
			// over with no log, unlike cmd_if.
			if(left.type == JalrinexVariable.DAT_TYPE_BOOL && left.dat_b) {
				caller.corecmd_jump (JalrinexCommandsHolderBase.getStringND (caller, command.arg4, " no input jump label "));					
			}
		}
		private static void cmd_ifjs(JalrinexRoutine caller, JalrinexCommand command)
		{
			JalrinexVariable left = checkIf (caller, command);
			
			if(left.type == JalrinexVariable.DAT_TYPE_BOOL && left.dat_b) {
				// arg4 and arg5 play the parts that arg1 and arg2 play in jmps; arg5 defaults to
				// empty.
				caller.corecmd_jumps (JalrinexCommandsHolderBase.getStringND (caller,
					                                                    command.arg4,
					                                                    " no input jump label "),
                                     JalrinexCommandsHolderBase.getString (command.arg5, string.Empty));
			}
		}

		private static void cmd_rnd(JalrinexRoutine caller, JalrinexCommand command)
		{
			// arg1 is the variable name, arg2 and arg3 the lower and (excluded) upper bound.
			JalrinexVariable ret = JalrinexSystem._createVariable (JalrinexCommandsHolderBase.getStringND (caller, command.arg1, string.Empty), JalrinexLibs.getRand (JalrinexCommandsHolderBase.getInt (command.arg2,0), JalrinexCommandsHolderBase.getInt (command.arg3,0)).ToString());
			caller.setVariable (ret);
		}
		
		private static void cmd_at(JalrinexRoutine caller, JalrinexCommand command)
		{
			string name = JalrinexCommandsHolderBase.getStringND (caller, command.arg1, " no input actor name ");
			// Argument layout: arg1 actor, arg2 x, arg3 y, arg4 time, arg5 wait. Time and wait
			// default to 0, and the position goes to createTranslate as whole ints.
			float time = JalrinexCommandsHolderBase.getFloat (command.arg4, 0);
			float wait_time = JalrinexCommandsHolderBase.getFloat (command.arg5, 0);
			JalrinexActorCommandArg arg = JalrinexActorCommandArg.createTranslate (JalrinexCommandsHolderBase.getIntND (caller,
                command.arg2,
                " no input x "),
                JalrinexCommandsHolderBase.getIntND (caller,
                command.arg3,
                " no input y "),
                time,
                wait_time);
			// The command is handed to stackJalrinexActorCommand for the named actor rather than
			// applied here; time and wait travel with it.
			JalrinexActorManager.Instance().stackJalrinexActorCommand(caller, name, arg);
		}
		
		private static void cmd_ar(JalrinexRoutine caller, JalrinexCommand command)
		{
			string name = JalrinexCommandsHolderBase.getStringND (caller, command.arg1, " no input actor name ");
			// Rotates about pivot (0, 0), with time and wait in arg3 and arg4; ard is the form
			// that takes a pivot.
			JalrinexActorCommandArg arg = JalrinexActorCommandArg.createRotateZ (JalrinexCommandsHolderBase.getFloatND (caller,
				command.arg2,
				" no input rotate deg "),
				0,
				0,
				JalrinexCommandsHolderBase.getFloat (command.arg3, 0),
				JalrinexCommandsHolderBase.getFloat (command.arg4, 0));
			JalrinexActorManager.Instance ().stackJalrinexActorCommand (caller, name, arg);
		}
		
		private static void cmd_ard(JalrinexRoutine caller, JalrinexCommand command)
		{
			string name = JalrinexCommandsHolderBase.getStringND (caller, command.arg1, " no input actor name ");
			// Like ar, but with a required pivot in arg3 and arg4, which moves time and wait to
			// arg5 and arg6.
			JalrinexActorCommandArg arg = JalrinexActorCommandArg.createRotateZ (JalrinexCommandsHolderBase.getFloatND (caller,
				command.arg2,
				" no input rotate deg "),
				JalrinexCommandsHolderBase.getFloatND (caller,
                command.arg3,
                " no input pivot x "),
				JalrinexCommandsHolderBase.getFloatND (caller,
                command.arg4,
                " no input pivot y "),
				JalrinexCommandsHolderBase.getFloat (command.arg5, 0),
				JalrinexCommandsHolderBase.getFloat (command.arg6, 0));
			JalrinexActorManager.Instance ().stackJalrinexActorCommand (caller,
				name,
				arg);
		}

		private static void cmd_as(JalrinexRoutine caller, JalrinexCommand command)
		{
			string name = JalrinexCommandsHolderBase.getStringND (caller, command.arg1, " no input actor name ");
			// The scale factors in arg2 and arg3 are required; the pivot is fixed at (0, 0), with
			// time and wait in arg4 and arg5.
			JalrinexActorCommandArg arg = JalrinexActorCommandArg.createScale (JalrinexCommandsHolderBase.getFloatND (caller,
				command.arg2,
				" no input scale w "),
				JalrinexCommandsHolderBase.getFloatND (caller,
                command.arg3,
                " no input scale h "),
				0,
				0,
				JalrinexCommandsHolderBase.getFloat (command.arg4, 0),
				JalrinexCommandsHolderBase.getFloat (command.arg5, 0));
			JalrinexActorManager.Instance ().stackJalrinexActorCommand (caller,
				name,
				arg);
		}
		
		private static void cmd_asd(JalrinexRoutine caller, JalrinexCommand command)
		{
			string name = JalrinexCommandsHolderBase.getStringND (caller, command.arg1, " no input actor name ");
			// Adds a required pivot in arg4 and arg5, so time and wait move to arg6 and arg7.
			JalrinexActorCommandArg arg = JalrinexActorCommandArg.createScale (JalrinexCommandsHolderBase.getFloatND (caller,
				command.arg2,
				" no input scale w "),
				JalrinexCommandsHolderBase.getFloatND (caller,
                command.arg3,
                " no input scale h "),
				JalrinexCommandsHolderBase.getFloatND (caller,
                command.arg4,
                " no input pivot x "),
				JalrinexCommandsHolderBase.getFloatND (caller,
                command.arg5,
                " no input pivot y "),
				JalrinexCommandsHolderBase.getFloat (command.arg6, 0),
				JalrinexCommandsHolderBase.getFloat (command.arg7, 0));
			JalrinexActorManager.Instance ().stackJalrinexActorCommand (caller,
				name,
				arg);
		}
		
		private static void cmd_asp(JalrinexRoutine caller, JalrinexCommand command)
		{
			string name = JalrinexCommandsHolderBase.getStringND (caller, command.arg1, " no input actor name ");
			// Pixel sizes are read as ints, so a float argument is truncated by toInt before it
			// reaches createScalePixel: 10.7 becomes 10.
			JalrinexActorCommandArg arg = JalrinexActorCommandArg.createScalePixel (JalrinexCommandsHolderBase.getIntND (caller,
				command.arg2,
				" no input scale pix w "),
				JalrinexCommandsHolderBase.getIntND (caller,
                command.arg3,
                " no input scale pix h "),
				0,
				0,
				JalrinexCommandsHolderBase.getFloat (command.arg4, 0),
				JalrinexCommandsHolderBase.getFloat (command.arg5, 0));
			JalrinexActorManager.Instance ().stackJalrinexActorCommand (caller,
				name,
				arg);
		}

		private static void cmd_asdp(JalrinexRoutine caller, JalrinexCommand command)
		{
			string name = JalrinexCommandsHolderBase.getStringND (caller, command.arg1, " no input actor name ");
			// Pixel form of asd: ints in arg2 and arg3, a required pivot in arg4 and arg5, and
			// time and wait in arg6 and arg7.
			JalrinexActorCommandArg arg = JalrinexActorCommandArg.createScalePixel (JalrinexCommandsHolderBase.getIntND (caller,
				command.arg2,
				" no input scale pix w "),
				JalrinexCommandsHolderBase.getIntND (caller,
                command.arg3,
                " no input scale pix h "),
				JalrinexCommandsHolderBase.getFloatND (caller,
                command.arg4,
                " no input pivot x "),
				JalrinexCommandsHolderBase.getFloatND (caller,
                command.arg5,
                " no input pivot y "),
				JalrinexCommandsHolderBase.getFloat (command.arg6, 0),
				JalrinexCommandsHolderBase.getFloat (command.arg7, 0));
			JalrinexActorManager.Instance ().stackJalrinexActorCommand (caller,
				name,
				arg);
		}

		private static void cmd_ac(JalrinexRoutine caller, JalrinexCommand command)
		{
			string name = JalrinexCommandsHolderBase.getStringND (caller, command.arg1, " no input actor name ");
			// All four channels are required ints in arg2 to arg5, with time and wait in arg6 and
			// arg7.
			JalrinexActorCommandArg arg = JalrinexActorCommandArg.createColor (JalrinexCommandsHolderBase.getIntND (caller,
				command.arg2,
				" no input r "),
				JalrinexCommandsHolderBase.getIntND (caller,
                command.arg3,
                " no input g "),
				JalrinexCommandsHolderBase.getIntND (caller,
                command.arg4,
                " no input b "),
				JalrinexCommandsHolderBase.getIntND (caller,
                command.arg5,
                " no input a "),
				JalrinexCommandsHolderBase.getFloat (command.arg6, 0),
				JalrinexCommandsHolderBase.getFloat (command.arg7, 0));
			JalrinexActorManager.Instance ().stackJalrinexActorCommand (caller, name,
				arg);
		}
		
		private static void cmd_aca(JalrinexRoutine caller, JalrinexCommand command)
		{
			string name = JalrinexCommandsHolderBase.getStringND (caller, command.arg1, " no input actor name ");
			// Builds the same COLOR command as ac from the same argument slots; createAlpha is not
			// used here.
			JalrinexActorCommandArg arg = JalrinexActorCommandArg.createColor (JalrinexCommandsHolderBase.getIntND (caller,
				command.arg2,
				" no input r "),
				JalrinexCommandsHolderBase.getIntND (caller,
                command.arg3,
                " no input g "),
				JalrinexCommandsHolderBase.getIntND (caller,
                command.arg4,
                " no input b "),
				JalrinexCommandsHolderBase.getIntND (caller,
                command.arg5,
                " no input a "),
				JalrinexCommandsHolderBase.getFloat (command.arg6, 0),
				JalrinexCommandsHolderBase.getFloat (command.arg7, 0));
			JalrinexActorManager.Instance ().stackJalrinexActorCommand (caller,
				name,
				arg);
		}
		
		private static void cmd_skip(JalrinexRoutine caller, JalrinexCommand command)
		{
			// No arguments are read.
			caller.corecmd_skip ();
		}
		
		private static void cmd_if(JalrinexRoutine caller, JalrinexCommand command)
		{
			// Unlike checkIf, no default check is made here. arg1 and arg3 pass their org text and
			// arg2 its toString value, so all three arguments must exist.
			JalrinexVariable left = JalrinexSystem.Instance ()._calcVariableSimple (caller,
				command.arg1.org,
				command.arg2.toString(),
				command.arg3.org);
			// A non-bool result is logged together with the three arguments and treated as false.
			if (left.type != JalrinexVariable.DAT_TYPE_BOOL) {
				caller.corecmd_put_error_log("[Error: unknown if]  : " + command.arg1.toString()
				                                           + " : " + command.arg2.toString()
				                                           + " : " + command.arg3.toString());					     
				// corecmd_nextif receives the branch outcome; the routine decides which block runs
				// next.
				caller.corecmd_nextif (false);

			} else {
				caller.corecmd_nextif (left.dat_b);
			}
		}
		
		private static void cmd_elif(JalrinexRoutine caller, JalrinexCommand command)
		{
			// Shares cmd_if entirely and adds no logic of its own.
			cmd_if (caller, command);
		}
		
		private static void cmd_else(JalrinexRoutine caller, JalrinexCommand command)
		{
			// else always reports true to corecmd_nextif.
			caller.corecmd_nextif (true);
		}
		
		/// <summary>
		/// Does nothing when run; the name is still registered through command_infos.
		/// </summary>
		private static void cmd_endif(JalrinexRoutine caller, JalrinexCommand command)
		{
			
		}
    }
}
