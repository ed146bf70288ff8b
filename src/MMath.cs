/*
 * Collects static helpers for wrapping, ratio, remainder, interpolation, random vectors and
 * decimal rounding of ints, floats, vectors, colors and rectangles. Some interpolations clamp t to
 * 0..1 through Mathf.Lerp, while others extrapolate through the local lerp.
 */
using UnityEngine;

public class MMath
{
	public MMath()
	{
	}

	/// 曲げる
	public static int loop(int now, int max, int min)
	{
		// Adds min + 1 after the remainder: loop(7, 5, 0) = 7 % 5 + 0 + 1 = 3, so with min 0 and
		// non-negative now, results run 1 to max. C#'s % keeps the sign of now, so a negative now
		// can fall below min + 1.
		return now % (max - min) + min + 1;
	}


	/// start-end間でのnowが占める割合
	public static float facter(float start, float end, float now)
	{
		// facter(10, 20, 15) = 5 / 10 = 0.5. A zero span returns 0 instead of dividing by zero,
		// and the result is not clamped.
		now -= start;
		end -= start;

		if(now == 0.0f || end == 0.0f)
		{
			return .0f;
		}
		return now / end;
	}

	public static float fmod(float x, float y)
	{
		// The int cast truncates the quotient toward zero, so the result takes the sign of x:
		// fmod(-7, 3) = -7 - 3 * -2 = -1.
		return x - y * (int)(x /y);
	}

	public static double fmod(double x, double y)
	{
		return x - y * (int)(x /y);
	}

	/// (min + max) / 2
	public static int average(int min, int max)
	{
		// Integer division truncates toward zero: average(1, 4) is 2 and average(-3, 0) is -1.
		// Operands near the int limits overflow the sum.
		return (min + max) / 2;
	}

	public static float lerp(float s ,float e,float t)
	{
		// Unclamped, so t outside 0..1 extrapolates: lerp(0, 10, 1.5) = 15.
		return s * (1.0f - t) + e * t;
	}

	public static Color lerpColor(Color start , Color end, float t)
	{
		Color ret = Color.clear;
		
		// Mathf.Lerp clamps t to 0..1, so every channel, alpha included, stays between start and
		// end.
		ret.r = Mathf.Lerp(start.r , end.r , t);
		ret.g = Mathf.Lerp(start.g , end.g , t);
		ret.b = Mathf.Lerp(start.b , end.b , t);
        ret.a = Mathf.Lerp(start.a , end.a , t);
		
		return ret;
	}

	public static Vector3 lerpVector3(Vector3 start , Vector3 end , float t)
	{
		Vector3 ans = Vector3.zero;
		// Negative t extrapolates before start, but t above 1 stops at end: between 0 and 10, t =
		// -0.5 gives -5 while t = 1.5 gives 10.
		if (t < 0)
		{
			// 値が外挿になる場合はlerpで計算
			ans.x = lerp(start.x , end.x , t);
			ans.y = lerp(start.y , end.y , t);
			ans.z = lerp(start.z , end.z , t);
		}
		else
		{
			ans.x = Mathf.Lerp(start.x , end.x , t);
			ans.y = Mathf.Lerp(start.y , end.y , t);
			ans.z = Mathf.Lerp(start.z , end.z , t);
		}
		
		return ans;
	}
	
	public static Rect lerpRect(Rect start , Rect end , float t)
	{
		Rect ret 	= new Rect();
		// All four fields extrapolate, so t outside 0..1 can give a negative width or height.
		ret.x 		= lerp(start.x , end.x , t);
		ret.y 		= lerp(start.y , end.y , t);
		ret.width 	= lerp(start.width , end.width , t);
		ret.height 	= lerp(start.height , end.height , t);
		return ret;
	}

  public static Vector3 getRandomVector3_ZeroZ(float min, float max)
  {
    // Float Random.Range includes both min and max.
    return new Vector3(UnityEngine.Random.Range(min, max), UnityEngine.Random.Range(min, max), .0f);
  }
  
  
  /// 2進数を10進数に変換
  public static long two2Ten(int twoVal)
  {
    long tenVal = 0;
    
    for(int i = 0; i < 16; ++i)
    {
		// Each set bit i becomes a decimal 1 at 10^i: 5 (binary 101) gives 101. Only the low 16
		// bits are read, so the result reaches 10^15, past the int range and float's exact powers.
		tenVal += ((twoVal & (1 << i)) != 0) ? (long)System.Math.Pow(10, i) : 0;
    }
    return tenVal;
  }

  public static float dev(float l , float r)
  {
    // Returns 0 when either operand is 0, so a zero divisor gives 0 rather than infinity or NaN:
    // dev(6, 0) = 0 and dev(6, 3) = 2.
    return (l == 0.0f || r == 0.0f) ? 0.0f : l/r;
  }

  public static Vector3 mul(Vector3 a , Vector3 b)
  {
    return new Vector3(a.x*b.x,a.y*b.y,a.z*b.z);
  }

  public static float Ceil(float value,int digit)
  {
        // Scales by 10^digit, rounds up, then scales back: Ceil(1.231f, 2) = ceil(123.1) / 100 =
        // 1.24. A negative digit rounds up to tens, hundreds and so on.
        float p = Mathf.Pow(10, digit);
        float n = Mathf.Ceil(value * p);
        n /= p;
        return n;
  }

  public static float Floor(float value, int digit)
  {
        // Rounds toward negative infinity: Floor(-1.231f, 1) = floor(-12.31) / 10 = -1.3.
        float p = Mathf.Pow(10, digit);
        float n = Mathf.Floor(value * p);
        n /= p;
        return n;
  }
}
