/*
 * 
 * StateMessage
 * ・State同士が通信を行うための定義
 * ・基本構造は、自作文字列コード、任意の値、そしてメッセージを発送したStateへの参照を持つ
 * 
 */
public class StateMessage
{
	/*-----------------------------------------*/
	public StateMessage()
	{
		// A default message has an empty code and no value.
		msgCode = string.Empty;
		msgValue = null;
		srcState = null;
	}
	
	/*-----------------------------------------*/
	public StateMessage(string _msgCode, object _msgValue)
	{
		msgCode = _msgCode;
		msgValue = _msgValue;
		srcState = null;
	}
	
	/*-----------------------------------------*/
	
	public string msgCode;
	public object msgValue;
	/// <summary>
	/// Filled in by StateSystem.sendMessage, so both constructors leave it null.
	/// </summary>
	public StateBase srcState;
}
