namespace Param.Game
{
	/// <summary>
	/// ルーレットデータ (Data/roulette の1行)
	/// board_eyes_idはランプ0〜11. probabilityはダブルアップdouble_up_num回目でのその重み.
	/// </summary>
	public class RouletteData : JsonParamBase
	{
		public int double_up_num;
		public int board_eyes_id;
		public float probability;
	}
}
