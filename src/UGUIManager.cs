/*
 * Holds the scene's fonts, default sprite and TextMeshPro data table. Instance is the first
 * UGUIManager to wake or be validated in the editor, and UGUICamera forwards SceneBase.MenuCamera.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

[Serializable]
[ExecuteInEditMode]
public class UGUIManager : MonoBehaviour
{
    [Serializable]
    public struct TMProData
    {
        public string str;
        public int code;
        public float scale;
    }
    
	public UnityEngine.Font[] Fonts;
	public UnityEngine.Sprite DefaultSprite;

	public TMProData[] TmpDatas;

	public static UGUIManager Instance
	{
		get;
		private set;
	}

	public static Camera UGUICamera
	{
		get
		{
			return SceneBase.MenuCamera;
		}
	}

	private void Awake()
	{
		if (Instance == null)
		{
			Instance=this;
		}
	}
	private void OnValidate()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

}
