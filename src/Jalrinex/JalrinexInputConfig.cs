/*
 * Holds an array of key codes together with a single appcode value.
 */
namespace Jalrinex
{
	public class JalrinexInputConfig
	{
		public int[] keycode;
		public int appcode;

		public JalrinexInputConfig()
		{
		}
	}
}
