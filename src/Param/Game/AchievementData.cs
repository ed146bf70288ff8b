namespace Param.Game
{
	/// <summary>
	/// 実績データ (Data/achievement の1行)
	/// The arrays are read from key_name_1, judge_type_1, judge_value_1 and so on; the Nth entries make one condition.
	/// </summary>
	public class AchievementData : JsonParamBase
	{
		public int id;
		public string[] array_key_name;
		public string[] array_judge_type;
		public int[] array_judge_value;
	}
}
