using UnityEngine;
using Jalrinex;

/// <summary>
/// Registers the "im" script command, which sets an image resource on a named 2D actor.
/// </summary>
public class JalrinexCommandsHolder2D : JalrinexCommandsHolderBase
{
	JalrinexDataCommandInfo[] command_infos = new JalrinexDataCommandInfo[]{
		new JalrinexDataCommandInfo( "im", cmd_im ) ,
	};

	public JalrinexCommandsHolder2D()
	{
	}

	public override void registerCommands()
	{
		JalrinexSystem.Instance().registerCommand( command_infos, command_infos.Length );
	}

	//------------------------------------------------------------------
	/*
	 * jalrinex2D
	 */
	public static void cmd_im( JalrinexRoutine caller, JalrinexCommand command )
	{
		// arg3 and arg4 are the x and y position of the actor; both default to 0.
		int x = getInt( command.arg3, 0 );
		int y = getInt( command.arg4, 0 );
		Jalrinex2DManager.Instance().setResource(
			caller,
			getStringND( caller, command.arg1, " no input actor name " ),
			getStringND( caller, command.arg2, " no input resource name " ),
			x, y
			);
	}

}//class JalrinexCommandsHolder2D
