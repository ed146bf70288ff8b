/*
 * Letterboxes the camera to the ScreenSize design aspect. Awake compares the screen's aspect with
 * the design aspect and publishes both aspects and the design size in static properties. It then
 * either narrows the camera to a centred strip or restores the full viewport.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AspectRatioController : MonoBehaviour
{
	public Vector2 ScreenSize = new Vector2(800.0f, 480.0f);
	public static float NowScreenAspect { get; private set; }
	public static float OrgScreenAspect { get; private set; }
	public static Vector2 NowScreenSize { get; private set; }
	public bool IsDrawLayoutGizmos = true;

	void Awake()
	{
		this.adjustmentViewPort(Screen.width, Screen.height);
	}

	void Update()
	{
	}

	public Vector2 getNowScreenSize()
	{
		Vector2 nowScreenSize = new Vector2(GetComponent<Camera>().pixelRect.width, GetComponent<Camera>().pixelRect.height);
		return nowScreenSize;
	}

	public void adjustmentViewPort(int w, int h) {
	    float orgScreenAspect = (float)w / (float)h;
		float nowScreenAspect = this.ScreenSize.x / this.ScreenSize.y;
		AspectRatioController.NowScreenAspect = nowScreenAspect;
		AspectRatioController.OrgScreenAspect = orgScreenAspect;
		AspectRatioController.NowScreenSize = this.ScreenSize;

		if(orgScreenAspect < nowScreenAspect)
		{
			// Example: a design of 800x480 (aspect 1.67) on a 1024x768 screen (aspect 1.33) gives
			// a height of 1024*480/800 = 614.4 px, set (768-614.4)/2 = 76.8 px up from the bottom.
			float nowHeight = Screen.width * this.ScreenSize.y / this.ScreenSize.x;
			Rect rect = new Rect(0, (Screen.height - nowHeight) / 2.0f, (float)Screen.width, nowHeight);
			gameObject.GetComponent<Camera>().pixelRect = rect;
		}
		else
		{
			GetComponent<Camera>().rect = new Rect(0,0,1.0f,1.0f);
			GetComponent<Camera>().orthographicSize = 1.0f;
		}
	}
}
