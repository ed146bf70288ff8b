namespace Param.Game
{
	/// <summary>
	/// じゃんけん勝敗データ (Data/janken の1行)
	/// judge_id is a JudgeResult value; probability is its weight for double_up_num double-ups, lowered by
	/// probability_rate_dec in double-up rounds.
	/// </summary>
	public class JankenData : JsonParamBase
	{
		public int double_up_num;
		public int judge_id;
		public float probability;
		public float probability_rate_dec;
	}
}
