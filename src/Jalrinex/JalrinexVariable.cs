/*
 * Holds one script value as a tagged union. type names which of dat_i, dat_f, dat_s or dat_b is
 * meaningful, and toString, toInt and toFloat read that field with fixed conversions. org, name
 * and owner travel with the value. release, which the finalizer also runs, reports the variable
 * once through onDelete.
 */
using System;

namespace Jalrinex
{
    public class JalrinexVariable
    {
        // 型(eJalrinexVariableType).
        public const int DAT_TYPE_NULL = (int)eJalrinexVariableType.Invalid;
        public const int DAT_TYPE_FLOAT = (int)eJalrinexVariableType.Float;
        public const int DAT_TYPE_INT = (int)eJalrinexVariableType.Int;
        public const int DAT_TYPE_BOOL = (int)eJalrinexVariableType.Bool;
        public const int DAT_TYPE_STR = (int)eJalrinexVariableType.String;

        public int dat_i;
        public float dat_f;
        public string dat_s;
        public bool dat_b;
        public int type;
        public string name;
        public string org;
        public JalrinexRoutine owner;
        public System.Action<JalrinexVariable> onDelete;

        public JalrinexVariable ()
        {

        }

        ~JalrinexVariable ()
        {
            release ();
        }

        public void release ()
        {
            // Detaching the callback first makes a second release a no-op.
            System.Action<JalrinexVariable> onDeleteBack = this.onDelete;
            this.onDelete = null;

            if (null != onDeleteBack) {
                onDeleteBack (this);
            }
        }
			
		/// <summary>
		/// Resets dest and copies only the field matching src.type. The name and owner are not
		/// copied (dest keeps its owner, so an assigned variable stays in its scope), but the
		/// onDelete callback is shared.
		/// </summary>
		public static void copy(JalrinexVariable src, ref JalrinexVariable dest)
		{
			// Every data field is cleared before the one matching the new type is set, so no value
			// of an earlier type stays behind.
			dest.dat_i = 0;
			dest.dat_f = 0;
			dest.dat_s = null;
			dest.dat_b = false;
			dest.name = string.Empty;
			dest.type = src.type;
			dest.org = src.org;
			dest.onDelete = src.onDelete;
			switch (src.type) 
			{
            case DAT_TYPE_INT:
				dest.dat_i = src.dat_i;
				break;
            case DAT_TYPE_FLOAT:
				dest.dat_f = src.dat_f;
				break;
            case DAT_TYPE_BOOL:
				dest.dat_b = src.dat_b;
				break;
            case DAT_TYPE_STR:
				dest.dat_s = src.dat_s;
				break;
			default:
				break;
			}
		}
		
		public string toString()
		{
			// A null or unknown type gives an empty string, and a string variable returns dat_s as
			// is, which can be null. Float text follows the current culture's number format.
			string ret = string.Empty;
			switch (this.type) 
			{
            case DAT_TYPE_INT:
				ret = dat_i.ToString();
				break;
            case DAT_TYPE_FLOAT:
				ret = dat_f.ToString();
				break;
            case DAT_TYPE_BOOL:
				ret = (dat_b) ? "true" : "false";
				break;
            case DAT_TYPE_STR:
				ret = dat_s;
				break;
			default:
				break;
			}
			return ret;
		}
		
		public int toInt()
		{
			int ret = 0;
			switch (this.type) 
			{
            case DAT_TYPE_INT:
				ret = dat_i;
				break;
            case DAT_TYPE_FLOAT:
				// The cast truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
				ret = (int)dat_f;
				break;
            case DAT_TYPE_BOOL:
				ret = (dat_b) ? 1 : 0;
				break;
            case DAT_TYPE_STR:
				// Strings are not parsed, so "12" converts to 0.
				ret = 0;
				break;
			default:
				break;
			}
			return ret;
		}
		
		public float toFloat()
		{
			float ret = 0;
			switch (this.type) 
			{
            case DAT_TYPE_INT:
				// Ints above 2^24 (16777216) may lose precision when turned into a float.
				ret = dat_i;
				break;
            case DAT_TYPE_FLOAT:
				ret = dat_f;
				break;
            case DAT_TYPE_BOOL:
				ret = (dat_b) ? 1 : 0;
				break;
            case DAT_TYPE_STR:
				ret = 0;
				break;
			default:
				break;
			}
			return ret;
		}
    }
}
