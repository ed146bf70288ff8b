/*
 * Runs the novel part as a singleton state machine driven by script commands and a per-frame
 * update. Commands send text, color and size through the text manager to the current text actor,
 * and the routine that issued them becomes the main routine, whose change reapplies the configured
 * text settings. sendPage, sendButton and sendButtonNewLine park the calling routine in
 * WAIT_EXTEND and show an icon through a callback. update then waits for the Next input, hides the
 * icon and sets the routine back to ACTIVE. Choices are delegated to a JalrinexNovelSelectorBase,
 * and save and load keep the wait state with the waiting routine's name.
 */
namespace Jalrinex
{

// ===================================================================
// ノベルパートの管理クラス。

public class JalrinexNovelManager
{
    //--------------------------------------------------------------
    public const string MAIN_TEXT_ACTOR_NAME = "MAIN_TEXT_ACTOR";

    //--------------------------------------------------------------

    public enum eIconType : int
    {
        Button = 0,
        Page,
        Cursor
    };
    //--------------------------------------------------------------

    protected enum eNovelState {
        Idle,
        PageWait,
        ButtonWait,
        ButtonWaitNewLine,
        Selector,
        Wait,
    };

    //--------------------------------------------------------------

    public enum eTextPositionType : int {
        Fixed = 0,
        NextLine,
        Tail
    }


    //--------------------------------------------------------------
    protected eNovelState state_;
    /// <summary>
    /// setState copies the old state here before each change; releaseAll resets both this and
    /// state_ to Idle.
    /// </summary>
    protected eNovelState prev_state_;

    /// <summary>
    /// The routine paused in WAIT_EXTEND until the Next input arrives; its name is what save
    /// writes.
    /// </summary>
    protected JalrinexRoutine now_routine_;
    protected int now_bg_id_;

    /// <summary>
    /// The routine whose calls last went through setMainNovelRoutine; text actor lookups and the
    /// CANCEL on Next in Idle both use it.
    /// </summary>
    protected JalrinexRoutine now_main_routine_;
    protected string now_main_text_actor_name_;

    protected JalrinexNovelSelectorBase novel_selector_instance_;

    ConfigParameter config_;




    /// <summary>
    /// Receives the icon positions (null when hiding), the icon type and whether to show it;
    /// without a callback every icon call does nothing.
    /// </summary>
    protected System.Action<int[], eIconType, bool> on_set_icon_cb_;


    //--------------------------------------------------------------
    protected class ConfigParameter {
        public int main_text_pos_x;
        public int main_text_pos_y;

        public int main_font_size;
        public float main_font_line_space;

        /// <summary>
        /// Select which getTextPosition case places the icon for page waits and for button waits.
        /// </summary>
        public eTextPositionType send_page_pos_type;
        public eTextPositionType send_btn_pos_type;


        public byte[] default_color;

        public int fixed_icon_pos_x;
        public int fixed_icon_pos_y;

        public int main_text_window_w;
        public int main_text_window_h;

        public int default_font_id;
    }

    //--------------------------------------------------------------
    // システムのシングルトン。

    static JalrinexNovelManager instance_ = null;
    public JalrinexNovelManager()
    {
        // Each construction overwrites the shared instance, so Instance returns the most recently
        // created manager, or null before any exists.
        instance_ = this;
    }
    public static JalrinexNovelManager Instance()
    {
        return instance_;
    }


    //--------------------------------------------------------------
    /**
     * 初期化処理
     */
    public virtual void initialize()
    {
        // テキスト対象をメインに。
        changeTextTarget(MAIN_TEXT_ACTOR_NAME);
    }
    /**
     * 破棄する。
     */
    public virtual void destroy()
    {
        if( novel_selector_instance_ != null )
        {
            novel_selector_instance_.destroy();
            novel_selector_instance_ = null;
        }
        // The selector is destroyed and detached first; the main text actor is then deleted under
        // the current main routine.
        var am = JalrinexActorManager.Instance();

        // アクター削除。
        am.deleteActor(now_main_routine_, MAIN_TEXT_ACTOR_NAME);
    }



    // ==============================================================
    // 外部参照用。

    /**
     * 選択肢機構のインスタンスを設定する。
     */
    public virtual void setNovelSelectorInstance(JalrinexNovelSelectorBase inst)
    {
        novel_selector_instance_ = inst;
        // Passing null detaches the selector. After that, startSelector, addSelector and
        // runSelector do nothing.
        if( novel_selector_instance_!=null ){
            novel_selector_instance_.initialize();
        }
    }

    /**
     * テキストの描画対象を切り替える。
     */
    public virtual void changeTextTarget(string actor_name)
    {
        now_main_text_actor_name_ = actor_name;
        // Switching targets reapplies the text settings only when a main routine is set; otherwise
        // updateTextParam does nothing.
        updateTextParam();
    }

    /**
     * アイコンを設定する。
     */
    void setIcon(eTextPositionType postype, eIconType type)
    {
        var poss = getTextPosition(postype);
        _setEnableIcon(poss, type, true);
    }

    /**
     * ページ送り待ちに入る。
     */
    public virtual void sendPage(JalrinexRoutine caller)
    {
        setMainNovelRoutine(caller);
        addText(caller, string.Empty);

        now_routine_ = caller;
        // WAIT_EXTEND keeps the routine paused until update sees Next in PageWait, clears the text
        // and sets the routine back to ACTIVE.
        now_routine_.setState(JalrinexRoutine.eState.WAIT_EXTEND);
        setState(eNovelState.PageWait);

        // Runs after the append, so a Tail or NextLine icon is placed from the text as it stands;
        // config_ must already be set here.
        setIcon(config_.send_page_pos_type, eIconType.Page);
    }
    /**
     * ボタン待ちに入る。
     */
    public virtual void sendButton(JalrinexRoutine caller)
    {
        setMainNovelRoutine(caller);
        addText(caller, string.Empty);

        now_routine_ = caller;
        now_routine_.setState(JalrinexRoutine.eState.WAIT_EXTEND);
        setState(eNovelState.ButtonWait);

        setIcon(config_.send_btn_pos_type, eIconType.Button);
    }

    public virtual void sendButtonNewLine(JalrinexRoutine caller)
    {
        setMainNovelRoutine(caller);
        addText(caller, string.Empty);

        now_routine_ = caller;
        now_routine_.setState(JalrinexRoutine.eState.WAIT_EXTEND);
        // Same as sendButton, except that update appends a newline when this wait ends.
        setState(eNovelState.ButtonWaitNewLine);

        setIcon(config_.send_btn_pos_type, eIconType.Button);
    }

    /**
     * メインのテキストをクリアする。
     */
    public virtual void clearText(JalrinexRoutine caller)
    {
        setMainNovelRoutine(caller);

        // A null caller still clears the main routine above, but leaves the text untouched.
        if( caller == null ){
            return;
        }

        var tm = JalrinexTextManager.Instance();
        tm.setText(now_main_routine_, now_main_text_actor_name_, string.Empty);
    }

    /**
     * テキストを追加する。
     */
    public virtual void addText(JalrinexRoutine caller, string text)
    {
        setMainNovelRoutine(caller);

        var tm = JalrinexTextManager.Instance();
        // Uses caller, which setMainNovelRoutine has just stored as now_main_routine_, so it
        // matches the routine the other text calls pass.
        tm.addText(caller, now_main_text_actor_name_, text);
    }

    /**
     * テキストの色を変更する。
     */
    public virtual void addColorTag(JalrinexRoutine caller, byte[] colors)
    {
        setMainNovelRoutine(caller);

        var tm = JalrinexTextManager.Instance();
        tm.addColorTag(now_main_routine_, now_main_text_actor_name_, colors);
    }

    /**
     * テキストのサイズを変更する。
     */
    public virtual void addSizeTag(JalrinexRoutine caller, int size)
    {
        setMainNovelRoutine(caller);

        var tm = JalrinexTextManager.Instance();
        tm.addSizeTag(now_main_routine_, now_main_text_actor_name_, size);
    }


    /**
     *  選択肢モードに入る。
     */
    public virtual void startSelector(JalrinexRoutine caller, string selector_name)
    {
        // メインのノベルルーチンを選択する。
        setMainNovelRoutine(caller);

        if( novel_selector_instance_ == null ){
            return;
        }

        novel_selector_instance_.setSelectorName(selector_name);
    }

    public virtual void addSelector(JalrinexRoutine caller, JalrinexNovelSelectorData ns)
    {
        setMainNovelRoutine(caller);

        if( novel_selector_instance_ == null ){
            return;
        }

        novel_selector_instance_.addSelector(caller, ns);
    }

    public virtual void runSelector(JalrinexRoutine caller)
    {
        setMainNovelRoutine(caller);

        if( novel_selector_instance_ == null ){
            return;
        }

        novel_selector_instance_.run(caller);
        // Only reached with a selector attached, so the Selector case in update can call it every
        // frame until it reports the choice finished.
        setState( eNovelState.Selector );
    }

    // ==============================================================
    // 基本処理

    /**
     * メインのノベル担当ルーチンを設定する。
     */
    public virtual void setMainNovelRoutine(JalrinexRoutine caller)
    {
        var prev = now_main_routine_;
        now_main_routine_ = caller;
        // Reapplies settings only when the routine changes, so repeated commands from one routine
        // do not reset position, color or font.
        if( prev != now_main_routine_ ){
            updateTextParam();
        }
    }


    /**
     * テキストパラメータを更新する。
     */
    protected virtual void updateTextParam()
    {
        // With a main routine set, config_ must not be null, since its fields are read without a
        // check; setConfig is where it is supplied.
        if( now_main_routine_!=null )
        {
            var tm = JalrinexTextManager.Instance();
            var ta = tm.checkActor(now_main_routine_, now_main_text_actor_name_);
            ta.setSortLayer(JalrinexConfigs.PRIO_NOVEL_TEXT);
            ta.setPosition( config_.main_text_pos_x, config_.main_text_pos_y );
            ta.setColor( config_.default_color );
            ta.setFontSize( config_.main_font_size );
            ta.setFontLineSpace( config_.main_font_line_space );
            ta.setWindowSize(config_.main_text_window_w, config_.main_text_window_h);
            ta.setFont(getNovelFont(config_.default_font_id));
        }
    }

    // ==============================================================

    /**
     * ユーザーデータを全て破棄して待機状態に以降する
     */
    public virtual void releaseAll()
    {
        if( novel_selector_instance_!=null ){
            novel_selector_instance_.releaseAll();
        }

        // setState here records the old state, but the lines below then set both state_ and
        // prev_state_ to Idle.
        setState(eNovelState.Idle);
        now_routine_ = null;

        now_bg_id_ = 0;
        now_main_routine_ = null;
        now_main_text_actor_name_ = string.Empty;

        prev_state_ = eNovelState.Idle;
        state_ = eNovelState.Idle;
    }

    /**
     * ページ/ボタン待ちをセーブする（状態と待っているルーチン名）。
     */
    public virtual string save()
    {
        // The format is the state number, the separator, then the routine name: a PageWait on
        // routine "a" saves as "1|a", and Idle with no waiting routine saves as "0|".
        return (int)state_ + JalrinexConfigs.SAVE_SEPARATOR.ToString() + (now_routine_ != null ? now_routine_.getName() : string.Empty);
    }

    /**
     * ページ/ボタン待ちをロードする。ルーチンを読み込んだ後に呼ぶ。
     */
    public virtual void load(string v)
    {
        // With no waiting routine (text, a selector) the manager goes back to Idle.
        string[] vs = v.Split(JalrinexConfigs.SAVE_SEPARATOR);
        // A string without the separator has no vs[1] and throws IndexOutOfRangeException here.
        now_routine_ = JalrinexSystem.Instance().getRoutine(vs[1]);
        // A non-numeric state text parses to 0, which is Idle.
        setState(now_routine_ != null ? (eNovelState)JalrinexLibs.sToI(vs[0]) : eNovelState.Idle);
    }

    /**
     * 更新処理。
     */
    public virtual void update(long delta)
    {
        // The Next input is read once per update and shared by every case below.
        bool next_input = JalrinexInput.Instance().isReleaseKey((int)JalrinexConfigs.eInputAppCode.Next);

        switch(state_)
        {
            case eNovelState.Idle:
                // In Idle, Next sets the main routine to CANCEL if it is ACTIVE or WAIT; routines
                // in other states are left alone.
                if( next_input && now_main_routine_!=null )
                {
                    switch(now_main_routine_.getRoutineState())
                    {
                        case JalrinexRoutine.eState.ACTIVE:
                        case JalrinexRoutine.eState.WAIT:
                            now_main_routine_.setState(JalrinexRoutine.eState.CANCEL);
                            break;
                    }
                }
                break;


            case eNovelState.PageWait:
                if( next_input ){
                    if( now_routine_ != null ){
                        // Null positions hide the icon; the text is cleared before the routine
                        // resumes, so the next page starts empty.
                        _setEnableIcon(null, eIconType.Page, false);
                        clearText(now_routine_);
                        now_routine_.setState(JalrinexRoutine.eState.ACTIVE);
                        now_routine_ = null;
                    }

                    setState(eNovelState.Idle);
                }
                break;

            case eNovelState.ButtonWait:
            case eNovelState.ButtonWaitNewLine:
                if( next_input ){
                    if( now_routine_ != null ){
                        _setEnableIcon(null, eIconType.Button, false);
                        now_routine_.setState(JalrinexRoutine.eState.ACTIVE);
                        // state_ still holds the wait state here because setState runs only
                        // afterwards, so this check works; the newline goes in after the routine
                        // is set ACTIVE.
                        if( state_ == eNovelState.ButtonWaitNewLine ){ // 改行付き。
                            Instance().addText(now_routine_, "\n");
                        }
                        now_routine_ = null;
                    }

                    setState(eNovelState.Idle);
                }
                break;
            case eNovelState.Selector:
                // delta is used only here; the manager stays in Selector until the selector
                // returns true.
                if(novel_selector_instance_.update(delta)){
                    setState(eNovelState.Idle);
                }



                break;
        }
    }

    // ==============================================================
    // アクセサ

    /**
     * 現在のノベル担当ルーチンを取得する
     */
    public virtual JalrinexRoutine getNovelMainRoutine()
    {
        return now_main_routine_;
    }

    /**
     * 現在のテキストソースの位置情報を元に表示位置を取得する
     */
    public virtual int[] getTextPosition(eTextPositionType type)
    {

        // 未入力。
        if( config_ == null ){
            // Before setConfig, every type returns (0, 0) rather than reading the text actor.
            return new int[2]{0, 0};
        }

        var ta = JalrinexTextManager.Instance().checkActor(now_main_routine_, now_main_text_actor_name_);
        int[] pos = null;
        switch(type){
            case eTextPositionType.Fixed:
                pos = new int[2];
                pos[0] = config_.fixed_icon_pos_x;
                pos[1] = config_.fixed_icon_pos_y;
                break;

            case eTextPositionType.NextLine:
                // NextLine and Tail ask the text actor for this routine and name; Fixed uses only
                // the configured coordinates.
                pos = ta.getNextLinePos();
                break;

            case eTextPositionType.Tail:
                pos = ta.getTailPos();
                break;
        }

        return pos;
    }

    /**
     * 現在のタグを取得する。
     */
    public virtual string getNowTag()
    {
        if( now_main_routine_ == null ){
            return null;
        }

        // Returns null when there is no main routine or no tag data at the routine's current
        // index.
        var tag = now_main_routine_.getScript().getTagData(now_main_routine_.getCurrentIndex());
        if( tag == null ){
            return null;
        }

        return tag.tag;
    }

    // ==============================================================

    /**
     * アイコンの有効化を全部変更する。
     */
    virtual public void _setEnableIcon(int[] poss, eIconType type, bool is_enable)
    {
        if( on_set_icon_cb_ != null )
        {
            on_set_icon_cb_(poss, type, is_enable);
        }
    }

    // システムパラメータの変更。
    protected void setConfig(ConfigParameter config)
    {
        config_ = config;
        // Applies the new config to the text actor at once if a main routine is set.
        updateTextParam();
    }

    // ノベルコンフィグ固有のアクセス。
    public byte[] getNowDefaultColor()
    {
        return config_.default_color;
    }
    public int getNowFontSize()
    {
        return config_.main_font_size;
    }
    public void setIconEnableCB(System.Action<int[], eIconType, bool> cb)
    {
        on_set_icon_cb_ = cb;
    }

    // ==============================================================
    // 内部用。

    protected void setState(eNovelState state)
    {
        prev_state_ = state_;
        state_ = state;
    }

    protected virtual System.Object getNovelFont(int font_id)
    {
        // No font by default; a subclass can override this to map default_font_id to a font object
        // for setFont.
        return null;
    }
}

} // end namespace.
