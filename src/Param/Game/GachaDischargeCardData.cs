namespace Param.Game
{
	/// <summary>
	/// ガチャ排出データ (Data/gacha_discharge_card の1行)
	/// emission_probabilityはレアリティ内でのカードの基本の重み. 引いて重みが保存されるまで使う.
	/// </summary>
	public class GachaDischargeCardData : JsonParamBase
	{
		public int card_id;
		public float emission_probability;
	}
}
