/*
 * Builds the packed argument records that actor commands are queued with. Each static factory sets
 * cmd to one eJalrinexActorCommands value and stores time and wait through JalrinexLibs.secToMS in
 * the two long fields. It then spreads its own operands over arg1 to arg6. Fractional operands
 * such as pivots and scale factors go through JalrinexInternalLibs.fToI, which multiplies by 10000
 * and truncates, so 0.5 becomes 5000. Slots a factory does not set keep the struct default of 0.
 */
using UnityEngine;

namespace Jalrinex
{
    public struct JalrinexActorCommandArg
    {
        /// <summary>
        /// Holds an eJalrinexActorCommands value narrowed to short; it selects how arg1 to arg6 are
        /// to be read.
        /// </summary>
        public short cmd;
        public long time;
        public long wait_time;
        public int arg1;
        public int arg2;
        public int arg3;
        public int arg4;
        public int arg5;
        public int arg6;
			
		public static JalrinexActorCommandArg createTranslate(int target_x, int target_y, float time, float wait)
		{
			JalrinexActorCommandArg ret = new JalrinexActorCommandArg ();
			ret.time = JalrinexLibs.secToMS(time);
			ret.wait_time = JalrinexLibs.secToMS(wait);
			ret.cmd = (short)eJalrinexActorCommands.MOVE_POS;
            ret.arg1 = target_x;
			ret.arg2 = target_y;
			return ret;
		}
			
		public static JalrinexActorCommandArg createRotateZ(float rotate_deg, float pivot_x, float pivot_y, float time, float wait)
		{
			JalrinexActorCommandArg ret = new JalrinexActorCommandArg ();
			ret.time = JalrinexLibs.secToMS(time);
			ret.wait_time = JalrinexLibs.secToMS(wait);
			ret.cmd = (short)eJalrinexActorCommands.ROTATE;
			// The int cast truncates the angle to whole degrees, so 45.9 becomes 45, while the
			// pivot keeps four decimal places as fixed point.
			ret.arg1 = (int)rotate_deg;
			ret.arg2 = JalrinexInternalLibs.fToI(pivot_x);
			ret.arg3 = JalrinexInternalLibs.fToI(pivot_y);
			return ret;
		}
			
		public static JalrinexActorCommandArg createScale(float w_factor, float h_factor, float pivot_x, float pivot_y, float time, float wait)
		{
			JalrinexActorCommandArg ret = new JalrinexActorCommandArg ();
			ret.time = JalrinexLibs.secToMS(time);
			ret.wait_time = JalrinexLibs.secToMS(wait);
			ret.cmd = (short)eJalrinexActorCommands.SCALE_MAG;
			// Factors are fixed point: 1.5 is stored as 15000 and 0.25 as 2500.
			ret.arg1 = JalrinexInternalLibs.fToI(w_factor);
			ret.arg2 = JalrinexInternalLibs.fToI(h_factor);
			ret.arg3 = JalrinexInternalLibs.fToI(pivot_x);
			ret.arg4 = JalrinexInternalLibs.fToI(pivot_y);
			return ret;
		}
			
		public static JalrinexActorCommandArg createScalePixel(int w, int h, float pivot_x, float pivot_y, float time, float wait)
		{
			JalrinexActorCommandArg ret = new JalrinexActorCommandArg ();
			ret.time = JalrinexLibs.secToMS(time);
			ret.wait_time = JalrinexLibs.secToMS(wait);
			ret.cmd = (short)eJalrinexActorCommands.SCALE;
			// Pixel sizes are stored as given, with no fixed-point scaling, which is what
			// separates SCALE from SCALE_MAG.
			ret.arg1 = w;
			ret.arg2 = h;
			ret.arg3 = JalrinexInternalLibs.fToI(pivot_x);
			ret.arg4 = JalrinexInternalLibs.fToI(pivot_y);
			return ret;
		}
			
		public static JalrinexActorCommandArg createColor(int r, int g, int b, int a, float time, float wait)
		{
			JalrinexActorCommandArg ret = new JalrinexActorCommandArg ();
			ret.time = JalrinexLibs.secToMS(time);
			ret.wait_time = JalrinexLibs.secToMS(wait);
			ret.cmd = (short)eJalrinexActorCommands.COLOR;
			ret.arg1 = r;
			ret.arg2 = g;
			ret.arg3 = b;
			ret.arg4 = a;
			return ret;
		}
			
		public static JalrinexActorCommandArg createAlpha(int a, float time, float wait)
		{
			JalrinexActorCommandArg ret = new JalrinexActorCommandArg ();
			ret.time = JalrinexLibs.secToMS(time);
			ret.wait_time = JalrinexLibs.secToMS(wait);
			ret.cmd = (short)eJalrinexActorCommands.COLOR_A;
			// Only arg1 carries data; the other slots stay 0.
			ret.arg1 = a;
			return ret;
		}
    }
}
