namespace Param.Game
{
	/// <summary>
	/// 実績の評価値データ (Data/achievement_value の1行)
	/// キー名が空ならその行にintまたはboolの値はない.
	/// </summary>
	public class AchievementValueData : JsonParamBase
	{
		public int id;
		public string int_value_key;
		public string bool_value_key;
	}
}
