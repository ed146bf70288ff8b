/// <summary>
/// じゃんけんの判定結果. じゃんけんテーブルのjudge_idとアニメーターのresultと同じ値.
/// </summary>
public enum JudgeResult
{
	WIN = 0,
	DRAW = 1,
	LOSE = 2,
}

/// <summary>
/// じゃんけんの手.
/// </summary>
public enum JankenPattern
{
	GOO = 0,
	CHOKI = 1,
	PA = 2,
}

/// <summary>
/// 勝負を続けるかどうかの選択.
/// </summary>
public enum Continue
{
	CONINUE = 0,
}

/// <summary>
/// ルーレットのランプ.
/// </summary>
public enum RouletteResultRotateLight
{
	WIN1 = 0,
	WIN2,
	WIN3,
	WIN4,
	WIN5,
	WIN6,
	WIN7,
	WIN8,
	WIN9,
	WIN10,
	WIN11,
	WIN12,
}

/// <summary>
/// ルーレットのランプごとの倍率.
/// </summary>
public enum RouletteResultRatePartTable
{
	WIN1Rate = 1,
	WIN2Rate = 2,
	WIN3Rate = 3,
	WIN4Rate = 4,
	WIN8Rate = 8,
}
