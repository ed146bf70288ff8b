/*
 * A billboard that faces either the 3D camera or the menu camera, chosen by cam_type, before the
 * base rotation calculation runs.
 */
using UnityEngine;
#pragma warning disable 169

/// <summary>
/// ビルボード基本クラス
/// </summary>
[AddComponentMenu("Game/UI/AppliBillboard")]
public class AppliBillboard : Billboard
{
    // 基本3D、2Dカメラから選択
    public enum eCamera
    {
        Cam3D,
        Cam2D,
    }
    public eCamera cam_type;

    /// <summary>
    /// ビルボードの回転を計算
    /// 参照カメラをSceneBaseより取得
    /// </summary>
    public override void calcBillboard()
    {
        // The camera is fetched from SceneBase on every call, so a camera swapped in SceneBase
        // takes effect at the next calculation.
        switch (cam_type) {
            case eCamera.Cam2D:
                cameraToLookAt = SceneBase.MenuCamera;
                break;
            case eCamera.Cam3D:
                cameraToLookAt = SceneBase.Camera3D;
                break;
        }
        base.calcBillboard();
    }
}
