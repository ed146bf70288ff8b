namespace Param.Game
{
	/// <summary>
	/// カードデータ (Data/card の1行)
	/// rarity is 0–4 (Card.CARD_RAREITY); disp_id picks the art and the seen flag in the collection list.
	/// </summary>
	public class CardData : JsonParamBase
	{
		public int id;
		public int disp_id;
		public int rarity;
		public string name;
		public string description;
	}
}
