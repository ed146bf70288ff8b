/*
 * Sets fixed settings on a panel's Canvas, CanvasScaler, GraphicRaycaster, RectTransform and
 * CanvasGroup each time apply runs, which happens on Awake and on every inspector validation.
 * Sorting order comes from Priority, the scaler matches Configs.BASE_RESOLUTION, and DrawMode
 * chooses the camera and render mode. setCamera later rebinds the panel to another camera, and
 * OnEvent relays strings to OnEventCB.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

[Serializable]
[RequireComponent(typeof(CanvasScaler))]
[RequireComponent(typeof(Canvas))]
[ExecuteInEditMode]
[RequireComponent(typeof(GraphicRaycaster))]
[RequireComponent(typeof(CanvasGroup))]
[AddComponentMenu("UGUI/UGUIPanel", 1)]
public class UGUIPanel : MonoBehaviour
{
	public enum eDrawMode
	{
		_3D=0,
		_2D,
		_Custom,
	}

	[SerializeField]
	public eDrawMode DrawMode = eDrawMode._2D;
	[SerializeField]
	public int Priority;

	[SerializeField]
	[HideInInspector]
	public bool IsInited
	{
		get;
		private set;
	}
	[SerializeField]
	public System.Action<String> OnEventCB;

	Canvas canvas_;
	public Canvas PanelCanvas
	{
		get
		{
			return canvas_;
		}
	}

	public HideFlags HIDE_FLAGS = HideFlags.HideInInspector;


	public void apply(Vector2 base_resolution)
	{
		// IsInited is set before the try block, so it reads true even when a step throws. An
		// exception skips the rest of the setup and is not rethrown.
		IsInited = true;
		try
		{
			canvas_ = Libs.attachComponent<Canvas>(gameObject);
			var canvas = canvas_;
			canvas.hideFlags = HIDE_FLAGS;
			canvas.sortingLayerName = "Default";
			canvas.pixelPerfect = true;
			canvas.planeDistance = 10;
			canvas.sortingOrder = Priority;

			CanvasScaler scaler = GetComponent<CanvasScaler>();
			scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			scaler.referenceResolution = base_resolution;
			scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
			scaler.referencePixelsPerUnit = 100;
			scaler.hideFlags = HIDE_FLAGS;

			GraphicRaycaster rayer = GetComponent<GraphicRaycaster>();
			rayer.ignoreReversedGraphics = true;
			rayer.blockingObjects = GraphicRaycaster.BlockingObjects.TwoD;
			rayer.hideFlags = HIDE_FLAGS;

			RectTransform rt = GetComponent<RectTransform>();
			rt.hideFlags = HIDE_FLAGS;

			switch (DrawMode)
			{
				case eDrawMode._2D:
					canvas.worldCamera = SceneBase.MenuCamera;
					canvas.renderMode = RenderMode.ScreenSpaceCamera;
					setLayer(Configs.UI_LAYER_NAME);
					break;
				case eDrawMode._3D:
					canvas.worldCamera = SceneBase.Camera3D;
					canvas.renderMode = RenderMode.WorldSpace;
					setLayer(Configs.UI_LAYER_NAME);
					break;
				// Custom leaves the camera, render mode and layer untouched and shows the Canvas
				// in the inspector again.
				case eDrawMode._Custom:
					canvas.hideFlags = HideFlags.None;
						break;
			}

			CanvasGroup groups = Libs.attachComponent<CanvasGroup>(gameObject);
			groups.blocksRaycasts = true;
			groups.hideFlags = HIDE_FLAGS;
		}
		catch
		{

		}
	}

	public void setLayer(String layer_name)
	{
		Libs.SetLayer(this.gameObject, UnityEngine.LayerMask.NameToLayer(layer_name));
	}

	/// <summary>
	/// Relies on canvas_ having been set by apply. A camera that clears only depth or to a solid
	/// colour gets ScreenSpaceCamera, and any other clear flag makes the canvas world-space.
	/// </summary>
	public void setCamera(UnityEngine.Camera cam) 
	{
		if(cam==null )
		{
			return;
		}
        canvas_.worldCamera = cam;
        
		Transform tr=transform;
		Libs.clearCloneName(tr);
		Libs.bindTransform(cam.transform,tr);

		if (cam.clearFlags == CameraClearFlags.Depth || cam.clearFlags == CameraClearFlags.SolidColor)
		{
			canvas_.renderMode = UnityEngine.RenderMode.ScreenSpaceCamera;
		}else
		{
			canvas_.renderMode = UnityEngine.RenderMode.WorldSpace;
		}
	}

	public void apply()
	{
		apply(Configs.BASE_RESOLUTION);
	}

	private void Awake()
	{
		apply();
	}

	private void OnValidate()
	{
		apply();
	}

	public void OnEvent(String msg)
	{
		if (OnEventCB != null)
		{
			OnEventCB(msg);
		}
	}

	/// <summary>
	/// Sends Update to every component on this GameObject, with no error when none of them handles
	/// it.
	/// </summary>
	public void forceUpdate()
	{
		SendMessage("Update", UnityEngine.SendMessageOptions.DontRequireReceiver);
	}
}
