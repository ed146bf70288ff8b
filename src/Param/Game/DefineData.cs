namespace Param.Game
{
	/// <summary>
	/// 定数データ (Data/define の1行)
	/// ログインボーナス: lb_default + 連続日数 * lb_1day、最大 lb_max
	/// </summary>
	public class DefineData : JsonParamBase
	{
		public int lb_default;
		public int lb_1day;
		public int lb_max;
	}
}
