/*
 * Holds inspector settings: a camera, two screen sizes and their gizmo colors, with no behaviour.
 */
using UnityEngine;

public class DrawScreenGizmos : MonoBehaviour
{
	public Camera now_cam;
	public Vector2 InputScreenSize;
	public Vector2 DrawScreenSize;
	public Color InputScreenGizmosColor = Color.blue;
	public Color DrawScreenGizmosColor = Color.red;
}
