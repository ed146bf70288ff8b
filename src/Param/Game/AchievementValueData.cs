namespace Param.Game
{
	/// <summary>
	/// 実績の評価値データ (Data/achievement_value の1行)
	/// An empty key name means the row has no int or no bool value.
	/// </summary>
	public class AchievementValueData : JsonParamBase
	{
		public int id;
		public string int_value_key;
		public string bool_value_key;
	}
}
