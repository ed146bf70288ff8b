/*
 * A Button that reports push, hold, repeat, release and click to callbacks set from code, each
 * passed the game object and Arg, and plays a sound effect on click. Raycasts land on an invisible
 * child graphic sized by HitSize and made the target graphic, so the touch area can differ from
 * the visible art. Since the built-in transition then drives that child, the press, release,
 * enable and disable handlers tint or swap sprites on the base graphic themselves.
 */
using Jalrinex;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//ボタンリピート処理付きボタンクラス
[AddComponentMenu("UGUI/UGUIButton", 30), ExecuteInEditMode]
[Serializable()]
public class UGUIButton : Button
{
    /// <summary>
    /// Size of the invisible touch area; when no hit child is serialized, Awake overwrites it with
    /// this button's own sizeDelta before building the child.
    /// </summary>
    public Vector2 HitSize;
    public Sound.eSE PushSE = Sound.eSE.OK;

    //repeatの設定用
    public float RepeatStartTime = 0.5f;
    public float RepeatOneTime = 0.05f;

    [SerializeField()]
    Graphic base_graphic_;

    //リピート用
    float repeat_time_;

    //内部フラグ
    bool is_hold_now_;

    //ボタンのヒット範囲格納用オブジェクト
    [SerializeField()]
    UGUIButtonHitRect hit_rect_;
    Graphic this_graphic_;
    Image this_image_;
    SpriteRenderer this_sprren_;
    /// <summary>
    /// Sprite present at wake time, put back on release when the transition is SpriteSwap.
    /// </summary>
    Sprite base_sprite_;

    /// <summary>
    /// 引数
    /// </summary>
    public object Arg { get; set; }

    /// <summary>
    /// クリック
    /// </summary>
    public Action<GameObject, object> OnClickCB { get; set; }

    /// <summary>
    /// プッシュ
    /// </summary>
    public Action<GameObject, object> OnPushCB { get; set; }

    /// <summary>
    /// 押し続け
    /// </summary>
    public Action<GameObject, object> OnRepeatCB { get; set; }

    /// <summary>
    /// 押している間
    /// </summary>
    public Action<GameObject, object> OnHoldCB { get; set; }

    /// <summary>
    /// 解放
    /// </summary>
    public Action<GameObject, object> OnReleaseCB { get; set; }

    public Graphic BaseGraphic
    {
        get
        {
            return base_graphic_;
        }
        set
        {
            if (base_graphic_ != value)
            {
                base_graphic_ = value;
            }
        }
    }

    RectTransform tr_;
    RectTransform Tr
    {
        get
        {
            if (tr_ == null)
            {
                tr_ = GetComponent<RectTransform>();
            }

            return tr_;
        }
    }

    /// <summary>
    /// Finds or creates the hidden "____hit" child only when none was serialized, then caches the
    /// graphic to restyle: BaseGraphic if set, else this object's Graphic. On that graphic it
    /// caches an Image or, only when there is none, a SpriteRenderer, so at most one of the two is
    /// ever set.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (hit_rect_ == null)
        {
            var self = Tr;
            HitSize = self.sizeDelta;

            hit_rect_ = Libs.getChildComponent<UGUIButtonHitRect>(self, "____hit");

            if (hit_rect_ == null)
            {
                var obj = new GameObject("____hit");
                hit_rect_ = obj.AddComponent<UGUIButtonHitRect>();

                Libs.bindTransform(self, obj.transform);
            }

            reloadHitSize();
        }

        this_graphic_ = BaseGraphic;
        if (this_graphic_ == null)
        {
            this_graphic_ = GetComponent<Graphic>();
            BaseGraphic = this_graphic_;
        }

        if (BaseGraphic != null)
        {
            this_image_ = BaseGraphic.GetComponent<Image>();
            if (this_image_ == null)
            {
                this_sprren_ = BaseGraphic.GetComponent<SpriteRenderer>();
            }
        }

        if (this_image_ != null)
        {
            base_sprite_ = this_image_.sprite;
        }
        if (this_sprren_ != null)
        {
            base_sprite_ = this_sprren_.sprite;
        }

        // onClick fires after OnPointerUp, so the click callback and sound come after the release
        // callback.
        onClick.AddListener(onClickFunc);
    }


    protected override void OnEnable()
    {
        base.OnEnable();

        // Re-fitting here applies any HitSize change made while the button was disabled.
        reloadHitSize();
        graphicActiveButtonAction();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        graphicDisableButtonAction();
    }

    void onClickFunc()
    {
        if (OnClickCB != null)
        {
            OnClickCB(gameObject, Arg);
        }

        if (Sound.Instance != null)
        {
            Sound.Instance.playSE(PushSE);
        }

        // Resets the repeat clock so the next hold waits the full start delay again.
        repeat_time_ = 0;
    }

    void Update()
    {
        if (is_hold_now_)
        {
            if (OnRepeatCB != null)
            {
                repeat_time_ += Time.deltaTime;
                // With the defaults 0.5 and 0.05 and the clock at 0, the first timed repeat comes
                // after 0.55 s. repeat_time_ then drops to 0.5, so each later repeat comes every
                // 0.05 s. The clock only runs while OnRepeatCB is set.
                if ((repeat_time_) >= (RepeatStartTime + RepeatOneTime))
                {
                    repeat_time_ = RepeatStartTime;
                    OnRepeatCB(gameObject, Arg);
                }
            }

            // Runs every frame while held, independent of the repeat clock.
            if (OnHoldCB != null) OnHoldCB(gameObject, Arg);
        }

    }

    /// <summary>
    /// ヒットサイズの再計算
    /// </summary>
    public void reloadHitSize()
    {
        if (hit_rect_ != null)
        {
            RectTransform self = Tr;
            RectTransform clone_rect = hit_rect_.rectTransform;

            clone_rect.sizeDelta = HitSize;
            clone_rect.localPosition = Vector3.zero;
            clone_rect.anchorMin = self.anchorMin;
            clone_rect.anchorMax = self.anchorMax;
            clone_rect.localScale = Vector3.one;

            clone_rect.gameObject.hideFlags = HideFlags.HideInHierarchy;
            // Makes the invisible child the raycast and transition target, which is why visual
            // states are applied by hand below.
            targetGraphic = hit_rect_;
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);

        // Release fires only for a hold that OnPointerDown on this button started.
        if (is_hold_now_) if (OnReleaseCB != null) OnReleaseCB(gameObject, Arg);

        graphicReleaseButtonAction();
        is_hold_now_ = false;
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);

        if (OnPushCB != null)
        {
            OnPushCB(gameObject, Arg);
            // The input buffer is cleared only when a push callback was actually called.
            JalrinexInput.Instance().clearInputBuffer();
        }
        // One repeat fires at once on press; Update adds the timed ones.
        if (OnRepeatCB != null) OnRepeatCB(gameObject, Arg);

        graphicPressButtonAction();
        is_hold_now_ = true;
    }


    void swapSprite(Sprite sprite)
    {
        // A null sprite from an unset SpriteState leaves the current sprite in place.
        if (sprite == null){ return; }

        if(this_image_ != null){
            this_image_.sprite = sprite;
        }
        if(this_sprren_ != null){
            this_sprren_.sprite = sprite;
        }
    }

    void graphicReleaseButtonAction()
    {
        if(this_graphic_ != null){
            switch (transition)
            {
            case Transition.ColorTint:
                // ignoreTimeScale false and useAlpha true: the fade follows scaled time and blends
                // alpha as well.
                this_graphic_.CrossFadeColor(colors.normalColor, colors.fadeDuration, false, true);
                break;
            case Transition.SpriteSwap:
                swapSprite(base_sprite_);
                break;
            }
        }
    }

    void graphicPressButtonAction()
    {
        if(this_graphic_ != null){
            switch (transition)
            {
            case Transition.ColorTint:
                this_graphic_.CrossFadeColor(colors.pressedColor, colors.fadeDuration, false, true);
                break;
            case Transition.SpriteSwap:
                swapSprite(spriteState.pressedSprite);	//提供仕様が変わったのでしかたないw
                break;
            }
        }
    }

    void graphicActiveButtonAction()
    {
        if(this_graphic_ != null){
            switch (transition)
            {
            case Transition.ColorTint:
                this_graphic_.CrossFadeColor(colors.normalColor, colors.fadeDuration, false, true);
                break;
            case Transition.SpriteSwap:
                swapSprite(spriteState.highlightedSprite);	//提供仕様が変わったのでしかたないw
                break;
            }
        }
    }

    void graphicDisableButtonAction()
    {
        if(this_graphic_ != null){
            switch (transition)
            {
            case Transition.ColorTint:
                this_graphic_.CrossFadeColor(colors.disabledColor, colors.fadeDuration, false, true);
                break;
            case Transition.SpriteSwap:
                swapSprite(spriteState.disabledSprite);	//提供仕様が変わったのでしかたないw
                break;
            }
        }
    }
}


/// <summary>
/// Clearing the mesh leaves a graphic that draws nothing yet still has a rect for raycasts, giving
/// UGUIButton its invisible hit area.
/// </summary>
public class UGUIButtonHitRect : Graphic
{
    protected override void OnPopulateMesh(VertexHelper v)
    {
        base.OnPopulateMesh(v);
        v.Clear();
    }
}
