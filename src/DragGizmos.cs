/*
 * Stores inspector settings for a gizmo's shape, camera, size and color, with no behaviour.
 */
using UnityEngine;

[AddComponentMenu("Game/UI/Gizmos")]
public class DragGizmos : MonoBehaviour
{
	public enum eGizmosType
	{
		Cube,
		WireCube,
	}
	public eGizmosType Type;
	public Camera DrawCam;
	public Vector3 Size = Vector3.one;
	public Color Color = Color.white;
	

}
