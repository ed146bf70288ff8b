/*
 * Gives the on-screen info list a stored info string, always drawn in white.
 */
using UnityEngine;

public class GameInfo_Server : GameInfoBase
{ 
	public GameInfo_Server()
	{
		
	}

	public override string getInfo()
	{
		return last_info_;
	}

	public override Color getNowColor()
	{
		return Color.white;
	}

	private string last_info_ = string.Empty;
}
