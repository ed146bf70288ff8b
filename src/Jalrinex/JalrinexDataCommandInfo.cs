/*
 * Pairs a script command name with its handler delegate for registration tables.
 */
namespace Jalrinex
{
	public struct JalrinexDataCommandInfo
	{
		public JalrinexDataCommandInfo(string cmd_name, JalrinexCommandFunc func)
		{
			this.command_name = cmd_name;
			this.func = func;
		}
		
		public string command_name;
		public JalrinexCommandFunc func;
	}
}
