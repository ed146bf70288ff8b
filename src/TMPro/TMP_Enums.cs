/*
 * Four small enums; the MaskingTypes values are fixed at 0, 1 and 2.
 */
namespace TMPro
{
	public enum Compute_DistanceTransform_EventTypes { Processing, Completed }
	public enum MaskingTypes { MaskOff = 0, MaskHard = 1, MaskSoft = 2 }
	public enum MaskingOffsetMode { Percentage, Pixel }

	public enum CaretPosition { None, Left, Right }
}
