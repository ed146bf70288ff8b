/*
 * Gives command handler classes a registration hook and shared argument readers. Each reader first
 * asks isDefault whether a script argument was left out. The plain getters then return the
 * caller's default. The ND getters write an error through the routine's log and return 0, an empty
 * string or false, and the handler carries on with that value.
 */
namespace Jalrinex
{
    public class JalrinexCommandsHolderBase
    {
        public JalrinexCommandsHolderBase ()
        {
        }

        /// <summary>
        /// Empty here; subclasses override it to register their command tables.
        /// </summary>
        public virtual  void registerCommands ()
        {

        }
			
		protected static float getFloat(JalrinexVariable v, float default_val)
		{
			if (isDefault (v)) {
				return default_val;
			}
			return v.toFloat();	
		}

		protected static float getFloatND(JalrinexRoutine caller, JalrinexVariable v, string err_msg)
		{
			if (isDefault (v)) {
				// With v null and err_msg " no input x ", the log line reads "[Variable Err!]
				// [Name:Unknown] no input x ".
				caller.corecmd_put_error_log ("[Variable Err!] [Name:" + (null != v ? v.name : "Unknown") + "]" + err_msg);	
				return 0;
			}
			return v.toFloat();	
		}

		protected static int getInt(JalrinexVariable v, int default_val)
		{
			if (isDefault (v)) {
				return default_val;
			}
			return v.toInt();	
		}

		protected static int getIntND(JalrinexRoutine caller, JalrinexVariable v, string err_msg)
		{
			if (isDefault (v)) {
				caller.corecmd_put_error_log ("[Variable Err!] [Name:" + (null != v ? v.name : "Unknown") + "]" + err_msg);	
				return 0;
			}
			return v.toInt();	
		}
			
		protected static string getString(JalrinexVariable v, string default_val)
		{
			if (isDefault (v)) {
				return default_val;
			}
			return v.toString();	
		}

		protected static string getStringND(JalrinexRoutine caller, JalrinexVariable v, string err_msg)
		{
			if (isDefault (v)) {
				caller.corecmd_put_error_log ("[Variable Err!] [Name:" + (null != v ? v.name : "Unknown") + "]" + err_msg);	
				return string.Empty;
			}
			return v.toString();	
		}

		protected static bool getBool(JalrinexVariable v, bool default_val)
		{
			if (isDefault (v)) {
				return default_val;
			}
            // Int arguments count as true when nonzero; every other type returns dat_b as it
            // stands, with no conversion.
            if(v.type == JalrinexVariable.DAT_TYPE_INT)
            {
                return v.dat_i != 0;
            }
			return v.dat_b;	
		}

		protected static bool getBoolND(JalrinexRoutine caller, JalrinexVariable v, string err_msg)
		{
			if (isDefault (v)) {
				caller.corecmd_put_error_log ("[Variable Err!] [Name:" + (null != v ? v.name : "Unknown") + "]" + err_msg);	
				return false;
			}
            if(v.type == JalrinexVariable.DAT_TYPE_INT)
            {
                return v.dat_i != 0;
            }
			return v.dat_b;	
		}

		/// <summary>
		/// An argument counts as omitted when it is null, or when it is a string equal to "d" or
		/// empty. Values of other types are never treated as omitted, so an int 0 is a real value.
		/// </summary>
		protected static bool isDefault(JalrinexVariable v)
		{
			if (null == v) {
				return true;
			}
			
			switch (v.type) 
			{
            case JalrinexVariable.DAT_TYPE_STR:
				return ("d" == v.dat_s || string.Empty == v.dat_s);
			default:
				break;
			}
			return false;
		}
		
    }
}
