/*
 * Screen shake: iTween shakes this object's transform, and each frame its world x and y are copied
 * into the core, which blits the image through ScrEff/Quake with them as _X and _Y. When the shake
 * ends, the offsets and local position return to zero and the effect asks PostEffectManager to
 * remove it; remove cancels any running shake first. Subclasses change only amplitude and duration
 * before calling the base apply.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;

namespace Post_Inner
{
    public class PowerEffect_Quake_Core : ImageEffectBase
    {
        //
        // メンバ変数
        //
        private float x_;
        private float y_;

        //
        // 公開メソッド
        //
        protected void Awake()
        {
            shader = Shader.Find("ScrEff/Quake");
        }

        public void setX(float x)
        {
            x_ = x;
        }

        public void setY(float y)
        {
            y_ = y;
        }

        //
        // プライベートメソッド
        //
        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            material.SetFloat("_X", x_);
            material.SetFloat("_Y", y_);

            Graphics.Blit(source, destination, material);
        }
    }
}
/// <summary>
/// 画面を揺らすエフェクト
/// </summary>
public class PostEffect_QuakeBase : PostEffectBase
{
    /// <summary>
    /// Shake amplitude per axis and duration in seconds; subclasses overwrite them before
    /// base.apply, which reads them.
    /// </summary>
    protected float POWER_X = 0.1f;
    protected float POWER_Y = 0.1f;
    protected float TIME = 1.5f;

    #region 公開メソッド
    public override void apply(Camera target, PostEffectManager.PostEffectID id)
    {
        this.effect_type_ = typeof(Post_Inner.PowerEffect_Quake_Core);

        base.apply(target, id);

        float x = Random.Range(-POWER_X, POWER_X);
        float y = Random.Range(-POWER_Y, POWER_Y);

        StartCoroutine(quake(x, y));
    }

    // @override
    public override void remove()
    {
        iTween it = gameObject.GetComponent<iTween>();

		if (it != null) {
            // Destroying the iTween component stops the shake and ends the quake loop on its next
            // frame.
            Destroy(it);
        }
        
        transform.localPosition = Vector3.zero;

        base.remove();
    }
    #endregion
    
    #region プライベートメソッド
    private IEnumerator quake(float x, float y) {
        Post_Inner.PowerEffect_Quake_Core cmp = this.core_ as Post_Inner.PowerEffect_Quake_Core;
        Transform tr = transform;

        // ShakePosition adds an iTween component to this object, fetched next so the loop can
        // watch it.
        iTween.ShakePosition(gameObject, new Vector3(POWER_X, POWER_Y), TIME);
        iTween it = gameObject.GetComponent<iTween>();

        // Unity's overloaded null check becomes true once iTween destroys its component at the end
        // of the shake, or once remove destroys it.
        while (it != null) {
            cmp.setX(tr.position.x);
            cmp.setY(tr.position.y);
            yield return null;
        }

        cmp.setX(0.0f);
        cmp.setY(0.0f);

        // Clears any offset the shake left on the transform.
        tr.localPosition = Vector3.zero;

        PostEffectManager.Instance.remove(this.ID);
    }
    #endregion
}

// 横揺れ大
public class PostEffect_Quake_200 : PostEffect_QuakeBase
{
    #region 公開メソッド
    public override void apply(Camera target, PostEffectManager.PostEffectID id)
    {
        // Amplitude 0.05 on each axis for 5 seconds; 201 uses 0.01 for 5 seconds, 210 uses 0.1 for
        // 0.4 seconds, and 211 uses 0.01 by 0.02 for 0.25 seconds.
        this.POWER_X = 0.05f;
        this.POWER_Y = 0.05f;
        this.TIME = 5.0f;

        base.apply(target, id);
    }
    #endregion
}

// 横揺れ小
public class PostEffect_Quake_201 : PostEffect_QuakeBase
{
    #region 公開メソッド
    public override void apply(Camera target, PostEffectManager.PostEffectID id)
    {
        this.POWER_X = 0.01f;
        this.POWER_Y = 0.01f;
        this.TIME = 5.0f;

        base.apply(target, id);
    }
    #endregion
}

// 画面端で発動する揺れ大
public class PostEffect_Quake_210 : PostEffect_QuakeBase
{
    #region 公開メソッド
    public override void apply(Camera target, PostEffectManager.PostEffectID id)
    {
        this.POWER_X = 0.1f;
        this.POWER_Y = 0.1f;
        this.TIME = 0.4f;

        base.apply(target, id);
    }
    #endregion
}

// 画面端で発動する揺れ小
public class PostEffect_Quake_211 : PostEffect_QuakeBase
{
    #region 公開メソッド
    public override void apply(Camera target, PostEffectManager.PostEffectID id)
    {
        this.POWER_X = 0.01f;
        this.POWER_Y = 0.02f;
        this.TIME = 0.25f;

        base.apply(target, id);
    }
    #endregion
}
