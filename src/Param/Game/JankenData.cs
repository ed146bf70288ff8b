namespace Param.Game
{
	/// <summary>
	/// じゃんけん勝敗データ (Data/janken の1行)
	/// judge_idはJudgeResultの値. probabilityはダブルアップdouble_up_num回目でのその重みで、
	/// ダブルアップの回ではprobability_rate_decだけ下がる.
	/// </summary>
	public class JankenData : JsonParamBase
	{
		public int double_up_num;
		public int judge_id;
		public float probability;
		public float probability_rate_dec;
	}
}
