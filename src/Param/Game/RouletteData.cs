namespace Param.Game
{
	/// <summary>
	/// ルーレットデータ (Data/roulette の1行)
	/// board_eyes_id is the lamp 0–11; probability is its weight for double_up_num double-ups.
	/// </summary>
	public class RouletteData : JsonParamBase
	{
		public int double_up_num;
		public int board_eyes_id;
		public float probability;
	}
}
