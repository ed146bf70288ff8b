using UnityEngine;

/// <summary>
/// 入力軸の種類.
/// </summary>
public enum AxisType
{
	/// <summary>
	/// Values are written out explicitly, so the numbers do not change if the members are
	/// reordered.
	/// </summary>
	KeyOrMouseButton = 0,
	MouseMovement = 1,
	JoystickAxis = 2,
}
