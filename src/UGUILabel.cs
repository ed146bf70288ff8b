/*
 * A Text component that keeps the text as written in inner_text_ and shows a rearranged copy:
 * unchanged in Horizontal layout, or transposed into columns in Vertical layout. Setting text,
 * Layout or fontSize reruns setText, which marks the rect dirty so the next Update moves the pivot
 * to match the alignment. reload sets up the sibling LayoutElement and ContentSizeFitter and swaps
 * an Arial font for the manager's first font. While playing, it also pulls text from MessageSystem
 * by MsgID. Awake and every inspector edit call reload, and outline settings raise a flag that
 * Update applies.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;


/// <summary>
/// UGUIのみとなった時用のラベルクラス
///
///  デフォルトはHorizontalLayoutで生成される。
///  OnValidateが呼ばれる度に文章を一度ばらし、LayoutTypeに従い改行コードを調整する。
///
/// </summary>
[ExecuteInEditMode()]
[RequireComponent(typeof(LayoutElement))]
[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(CanvasRenderer))]
[RequireComponent(typeof(ContentSizeFitter))]
[AddComponentMenu("UGUI/UGUILabel", 30)]
[Serializable()]
public class UGUILabel : Text {

    public enum eLayout{
        Horizontal,
        Vertical,
    }

    [SerializeField()]
    public Vector2 Pos {
        get { return rect_tr_.anchoredPosition; }
        set { rect_tr_.anchoredPosition = value; }
    }

    // ばらした時の並べ順、文字の方向
    [SerializeField()]
    private eLayout layout_ = eLayout.Horizontal;
    [SerializeField()]
    public eLayout Layout
    {
        get{ return layout_; }
        set{ if(layout_ != value) {
                layout_ = value;
                // Rebuilds from inner_text_, the unrearranged text, so switching layout back and
                // forth never transposes text that is already transposed.
                setText(text);
            }
        }
    }

    [SerializeField()]
    private int msg_id_ = 0;
    [SerializeField()]
    public int MsgID
    {
        get { return msg_id_; }
        set {
            if(msg_id_ != value) {
                msg_id_ = value;
                // Reloads so that, while playing, a positive ID replaces the text with that
                // message.
                reload();
            }
        }

    }

    [SerializeField()]
    private string inner_text_;
    [SerializeField()]
    public override string text
    {
        // Returns the text as set, not the rearranged string the base Text draws; setting an equal
        // value does nothing.
        get { return inner_text_; }
        set{ if(inner_text_ != value){
                setText(value);
            }
        }
    }

    [SerializeField()]
    public new int fontSize
    {
        get { return base.fontSize; }
        set
        {
            if(base.fontSize != value)
            {
                base.fontSize = value;
                // Re-displays the stored text after a size change.
                setText(text);
            }
        }
    }

    // =========================================================================
    // 縁取り
    // =========================================================================

    [SerializeField()]
    private bool is_outline_;
    [SerializeField()]
    public bool isOutLine
    {
        get { return is_outline_; }
        set{ if(is_outline_ != value){
                is_outline_ = value;
                // Only flags the change; Update adds or removes the Outline.
                is_change_outline_ = true;
            }
        }
    }

    private bool is_change_outline_ = false;

    [SerializeField()]
    private Color outline_color_ = Color.black;
    [SerializeField()]
    public Color outlineColor
    {
        get { return outline_color_; }
        set{ if(outline_color_ != value){
                outline_color_ = value;
                is_change_outline_ = true;
            }
        }
    }

    [SerializeField()]
    private float outline_size_ = 2.5f;
    [SerializeField()]
    public float outlineSize
    {
        get { return outline_size_; }
        set{ if(outline_size_ != value){
                outline_size_ = value;
                is_change_outline_ = true;
            }
        }
    }

    [SerializeField()]
    private TextAnchor alignment_;
    [SerializeField()]
    public new TextAnchor alignment
    {
        get { return base.alignment; }
        set
        {
            if(base.alignment != value)
            {
                base.alignment = value;
                // Keeps the pivot on the aligned corner or edge, so size changes from the fitter
                // grow away from it.
                updateAlignment();
            }
        }
    }
    private RectTransform rect_tr_;

    private LayoutElement layout_element_;

    [SerializeField()]
    private Vector2 prev_raw_pos_;
    [SerializeField()]
    private string prev_text_;
    /// <summary>
    /// Set by setText and consumed by Update, which recomputes the pivot once per change.
    /// </summary>
    private bool is_durty_rect_;

    /// <summary>
    /// Hide flags given to the RectTransform and to each helper component the label adds; changing
    /// them reruns reload.
    /// </summary>
    [SerializeField()]
    private HideFlags debug_hide_flag_ = HideFlags.HideInInspector;
    public HideFlags debugHideFlag
    {
        get { return debug_hide_flag_; }
        set{
            debug_hide_flag_ = value;
            reload();
        }
    }

    /// <summary>
    ///生成直後などに使われる
    ///
    /// </summary>
    public void reload()
    {
        if(rect_tr_ == null) {
            rect_tr_ = GetComponent<RectTransform>();
        }
        rect_tr_.hideFlags = debug_hide_flag_;

        if(layout_element_ == null) {
            layout_element_ = Libs.attachComponent<LayoutElement>(gameObject);
        }
        // -1 leaves the preferred sizes unset, so layout uses the text's own preferred size.
        layout_element_.preferredHeight = -1;
        layout_element_.preferredWidth = -1;
        layout_element_.ignoreLayout = false;
        layout_element_.hideFlags = debug_hide_flag_;

        // 起動後の動的生成対応
        // テキストがMsgからの物なら再適応
        if(Application.isPlaying && MsgID > 0 && MessageSystem.Instance != null){
            MessageSystem.MessageData msg = MessageSystem.Instance.getMessage(MsgID);
            if(msg != null) {
                var format_str = msg.drawMsgData;

                setText(format_str);
            }
        }


        if(UGUIManager.Instance != null) {
            // A missing font, or one whose first name is "Arial", is replaced with the manager's
            // first font.
            if(font == null || (font != null && font.fontNames[0] == "Arial")
            ) {
                font = UGUIManager.Instance.Fonts[0];
            }
        }

        //縮小フィルターで値が切り分けられたりするので、必ず付ける
        ContentSizeFitter filter = Libs.attachComponent<ContentSizeFitter>(gameObject);
        filter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        filter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        filter.hideFlags = debug_hide_flag_;


        // Makes the next Update apply the current outline settings.
        is_change_outline_ = true;
        supportRichText = true;
    }

    // 縁取りを設定する
    public void setOutline(bool is_enable)
    {
        if(is_enable){
            Outline c = Libs.attachComponent<Outline>(gameObject);
            // A positive size offsets the outline right and down: 2.5 gives (2.5, -2.5).
            c.effectDistance = new Vector2(outline_size_, -outline_size_);
            c.hideFlags = debug_hide_flag_;
            c.effectColor = outline_color_;
            c.useGraphicAlpha = false;
        }else {
            Outline o = GetComponent<Outline>();
            if( o != null) {
                // Destroy is deferred and not allowed outside play mode, so edit mode removes the
                // component at once.
                if(Application.isPlaying) {
                    Destroy(o);
                }else{
                    DestroyImmediate(o, false);
                }
            }
        }
    }

    private void setText(string s)
    {
        if(rect_tr_ == null) {
            rect_tr_ = GetComponent<RectTransform>();
        }

        // A null string keeps both the stored and the displayed text.
        if(s == null){
            return;
        }

        // ばらす前は一時変数に保存
        inner_text_ = s;

        // ばらして並び替えたものを入れる
        string[] splits = s.Split('\n');

        // Example in Vertical with "ab\ncde": the longest line has 3 characters, so row i takes
        // character i from each line that has one, giving "ac", "bd" and "e", joined as
        // "ac\nbd\ne". The first written line becomes the first column.
        switch(Layout){
        case eLayout.Horizontal:
            lineSpacing = 1.0f;
            break;
        case eLayout.Vertical:
            {
                // 文字の最大数を書くページ調べる
                int max = 0;
                for(int i=0;i<splits.Length;++i) {
                    if(splits[i].Length > max) {
                        max = splits[i].Length;
                    }
                }

                StringBuilder builder = new StringBuilder();
                StringBuilder line_builder = new StringBuilder();
                for(int i=0;i<max;++i) {
                    for(int j=0;j<splits.Length;++j) {
                        if(splits[j].Length > i) {
                            line_builder.Append(splits[j].Substring(i, 1));
                        }
                    }

                    builder.Append(line_builder.ToString());

                    // 最後の１行だったら変えない
                    if( i < max - 1) {
                        builder.Append('\n');
                    }
                    line_builder.Remove(0, line_builder.Length);
                }

                // Tighter spacing for the one-character rows of the transposed text.
                lineSpacing = 0.7f;
                s = builder.ToString();
            }
            break;
        }


        base.text = s;

        // Holds the displayed string, which OnValidate compares with text.
        prev_text_ = s;

        is_durty_rect_ = true;
    }

    protected virtual void Update()
    {
        if(is_durty_rect_) {
            is_durty_rect_ = false;
            updateAlignment();
        }

        if(is_change_outline_) {
            // Runs on every frame the flag is set.
            setOutline(is_outline_);
        }
    }

    /// <summary>
    /// 縦横の寄せ、middleなどで実行、無ければ左上になる模様
    /// </summary>
    private void updateAlignment()
    {
        // For example, MiddleCenter gives (0.5, 0.5) and UpperLeft gives (0, 1).
        rect_tr_.pivot = Text.GetTextAnchorPivot(alignment);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Awake()
    {

        base.Awake();

        reload();
    }

    protected override void Start()
    {
        base.Start();
        // Rebuilds the displayed text from the serialized inner_text_ once the component starts.
        setText(inner_text_);
    }

    /// <summary>
    /// インスペクタ上で値が変化した時
    /// </summary>
    protected void OnValidate()
    {
        reload();

        // In Horizontal layout the two match unless text changed, so this only re-displays edited
        // text; in Vertical layout the transposed string usually differs, so setText reruns.
        if(prev_text_ != text){
            setText(text);
        }

    }
}
