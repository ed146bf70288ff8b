namespace Param.Game
{
	/// <summary>
	/// ガチャデータ (Data/gacha の1行): 1回引くのに払うコイン
	/// </summary>
	public class GachaData : JsonParamBase
	{
		public int id;
		public int pay_coin;
	}
}
