namespace Param.Game
{
	/// <summary>
	/// カードデータ (Data/card の1行)
	/// rarityは0〜4 (Card.CARD_RAREITY). disp_idは図鑑リストの絵と既読フラグを選ぶ.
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
