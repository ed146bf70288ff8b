/*
 * Maps four script commands to static handlers that read each command's arguments, fill in
 * defaults and pass them to the sound manager singleton. registerCommands hands the whole table
 * and its length to the system singleton.
 */
using UnityEngine;
using Jalrinex;

/// <summary>
/// Registers the BGM and SE script commands and forwards them to JalrinexSoundManager.
/// </summary>
public class JalrinexCommandsHolderSound : JalrinexCommandsHolderBase
{
	JalrinexDataCommandInfo[] command_infos = new JalrinexDataCommandInfo[]{
		new JalrinexDataCommandInfo( "snd_bgm", cmd_snd_bgm ) ,
		new JalrinexDataCommandInfo( "snd_bgm_stop", cmd_snd_bgm_stop ) ,
		new JalrinexDataCommandInfo( "snd_se", cmd_snd_se ) ,
		new JalrinexDataCommandInfo( "snd_se_stop", cmd_snd_se_stop ) ,
	};

	public JalrinexCommandsHolderSound()
	{
	}

	public override void registerCommands()
	{
		JalrinexSystem.Instance().registerCommand( command_infos, command_infos.Length );
	}

	//------------------------------------------------------------------
	/*
	 * jalrinexSOUND
	 */
	public static void cmd_snd_bgm( JalrinexRoutine caller, JalrinexCommand command )
	{
		// arg1 is the BGM name, and getStringND reports it if missing. arg2 is the fade time in
		// seconds, defaulting to 0 for no fade; arg3 is the volume, defaulting to
		// JalrinexConfigs.BGM_VOLUME.
		JalrinexSoundManager.Instance().playBGM( caller,
			getStringND( caller, command.arg1, " no input play bgm id " ),
			getFloat( command.arg2, 0.0f ),
			getFloat( command.arg3, JalrinexConfigs.BGM_VOLUME ) );

	}

	public static void cmd_snd_bgm_stop( JalrinexRoutine caller, JalrinexCommand command )
	{
		// Deletes the BGM actor most recently started through playBGM.
		JalrinexSoundManager.Instance().stopBGM( caller );

	}

	public static void cmd_snd_se( JalrinexRoutine caller, JalrinexCommand command )
	{
		// arg3 selects looping and is off by default; arg2 is the volume, defaulting to
		// JalrinexConfigs.SE_VOLUME.
		bool is_loop = getBool( command.arg3, false );

		JalrinexSoundManager.Instance().playSE( caller, 
			getStringND( caller, command.arg1, " no input play se id " ),
			getFloat( command.arg2, JalrinexConfigs.SE_VOLUME ),
			is_loop );
	}

	public static void cmd_snd_se_stop( JalrinexRoutine caller, JalrinexCommand command )
	{
		JalrinexSoundManager.Instance().stopSE( caller,
			getStringND( caller, command.arg1, " no input play se id " ) );
	}

}//class JalrinexCommandsHolderSound
