namespace Param.Common
{
	public enum eBAN
	{
		None            = 0,
		/// <summary>
		/// These are bit flags and can be combined; the lowest one is 2, and bit 0 is never used.
		/// </summary>
		RougueDevice    = 1 << 1,
		MemoryRewrite   = 1 << 2,
		InvalidAppli    = 1 << 3,
	}
}
