using UnityEngine;
#if UNITY_5
#endif
using System.IO.Compression;

namespace Jalrinex
{
	public class JalrinexInternalLibs
	{
		public JalrinexInternalLibs()
		{
		}

		public static  int fToI(float f)
		{
			return (int)(f * 10000.0f);
		}
		
		public static float iToF(int i)
		{
			return i / 10000.0f;
		}
	}
}
