namespace Param.Game
{
	/// <summary>
	/// 実績データ (Data/achievement の1行)
	/// 配列は key_name_1, judge_type_1, judge_value_1 … から読み、N番目同士で一つの条件になる.
	/// </summary>
	public class AchievementData : JsonParamBase
	{
		public int id;
		public string[] array_key_name;
		public string[] array_judge_type;
		public int[] array_judge_value;
	}
}
