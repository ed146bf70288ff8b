/// <summary>
/// カード
/// </summary>
public class Card
{
	/// <summary>
	/// レアリティ (CardData.rarityと図鑑のタブ番号も同じ0〜4)
	/// </summary>
	public enum CARD_RAREITY
	{
		rea1 = 0,	//星一つ
		rea2,		//星2つ
		rea3,		//星3つ
		rea4,		//星4つ
		rea5,		//星5つ
	}
}
