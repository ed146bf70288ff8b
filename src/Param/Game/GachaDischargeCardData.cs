namespace Param.Game
{
	/// <summary>
	/// ガチャ排出データ (Data/gacha_discharge_card の1行)
	/// emission_probability is the card's base weight within its rarity, used until a draw stores its own weight.
	/// </summary>
	public class GachaDischargeCardData : JsonParamBase
	{
		public int card_id;
		public float emission_probability;
	}
}
