/*
 * Runs a coin-staked rock-paper-scissors mini-game scene. The outcome of each hand is drawn first
 * by weighted lottery, and the opponent's hand is then derived to match it. A win spins a ring of
 * lights whose stop multiplies the stake and then offers a double-up or a payout. A loss offers
 * continue or end, and a draw replays the hand. Most steps are coroutines that set Animator
 * parameters and poll until a named animator state is reached, sharing the stop flag, bet flag,
 * stake, last result and double-up count held in fields. setup, which calls SetTransform, must run
 * before anything that indexes the cached transforms array.
 */
using Param.Game;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class MiniGameSceneManager : SceneManagerBase<MiniGameSceneManager>
{
    // Transformにはりついてるゲームオブジェクト達
    private enum JankenTransfroms
    {
        /// <summary>
        /// Each member is a slot in the transforms array filled by SetTransform. RotateLightsOn0 to
        /// RotateLightsOn11 must stay consecutive, because the roulette code reaches them as
        /// RotateLightsOn0 plus an offset.
        /// </summary>
        Root,

        JankenGame,

        CoinRoot,
        Coin,
        Bet,

        Buttons,
        BackButton,

        ContinueRoot,
        ContinueBtnRoot,
        AgainBackGround,
        Again,
        AgainCoin,
        Continue,
        End,

        ContinueBg,

        NumberLightsRoot,
        RotateLightsOn0,
        RotateLightsOn1,
        RotateLightsOn2,
        RotateLightsOn3, 
        RotateLightsOn4,
        RotateLightsOn5,
        RotateLightsOn6,
        RotateLightsOn7,
        RotateLightsOn8,
        RotateLightsOn9,
        RotateLightsOn10,
        RotateLightsOn11,

        CenterPatternsRoot,
        CenterPatternsGoo,
        CenterPatternsChoki,
        CenterPatternsPar,

        JankenButtonsPatternRoot,
        JankenButtonsPatternGoo,
        JankenButtonsPatternChoki,
        JankenButtonsPatternPar,

        JankenLightsRoot,
        JankenLightsWin0,
        JankenLightsWin1,
        JankenLightsDraw,
        JankenLightsLose,

        ResultEffects,

        ResultEffectsWin,
        ResultEffectsDraw,
        ResultEffectsLose,

        ResultEffectsWin0,
        ResultEffectsWin1,

        ResultEffectsDraw0,
        ResultEffectsDraw1,
        ResultEffectsDraw2,

        ResultEffectsLose0,
        ResultEffectsLose1,



        MovieObject,
        StartButton,

        /// <summary>
        /// Not a transform slot: it sizes the transforms array, so new slots must be added above
        /// it.
        /// </summary>
        Max,
    }
    
    // ステート一覧
    public enum eState
    {
        /// <summary>
        /// Main is the only state; MAX is passed to setupBase as the state count.
        /// </summary>
        Main, 

        MAX,
    }
    /// <summary>
    /// Each panel id needs a prefab registered in initInstance and a component case in
    /// attachPanelComponent; MAX is passed to setupBase as the panel count.
    /// </summary>
    public enum ePanel
    {
        MiniGame,
        GetCoin,
        WatchedMovie,

        MAX,
    }
    /// <summary>
    /// Beyond the starting stake, this is the value the stake returns to after a payout or a loss.
    /// It is also the coin count below which continuing needs the reward movie and ending leaves
    /// the scene, and the divisor for how many coin sounds a payout plays.
    /// </summary>
    const int BET_DEFAULT = 10;           // かける枚数の初期値
    /// <summary>
    /// DoubleUpState pays the stake out and ends the game once it reaches or passes this value.
    /// </summary>
    const int UPPER_LIMIT_BET = 10000;       // かける枚数の上限

    /// <summary>
    /// While true, TapStart does nothing. StartUp sets it, and Reset and EndPreparationState clear
    /// it.
    /// </summary>
    private bool is_startup;                 // ゲームが始まっているか
    /// <summary>
    /// Shared stop signal for the two spinning coroutines. ResultState sets it to freeze the centre
    /// hand, and startLightRotate sets it when the roulette lands. Every path that starts a new
    /// spin clears it first, or the spin loop would exit at once.
    /// </summary>
    private bool is_stop;                  // ゲームが止まっているか
    /// <summary>
    /// Holds the JudgeResult value of the last hand. startContinue, ContinueState and
    /// SetActiveResult read it later, so startPattern must have set it before they run.
    /// </summary>
    private int result;                     // ゲームの結果情報
    /// <summary>
    /// Current stake: bet() subtracts it from the coin count, the roulette multiplies it, and a
    /// payout adds it back before it resets to BET_DEFAULT.
    /// </summary>
    private int bet_coin;                   // かけているコイン枚数
    /// <summary>
    /// Length of the current double-up streak. It selects the lottery tables in Judge and
    /// startLightRotate, stops bet() from charging again inside a streak, and keeps the back button
    /// disabled in Reset.
    /// </summary>
    private int double_up_count;            // ダブルアップした回数

    /// <summary>
    /// Popup result polled by SetActiveMoviePopup: 0 while the GetCoin popup is open, 1 after
    /// GetCoinPlay, 2 after GetCoinClose.
    /// </summary>
    private int movie_state;

    /// <summary>
    /// Both lists are loaded in setup and replaced by the filtered table on each draw in
    /// startLightRotate and Judge.
    /// </summary>
    private List<RouletteData> roulette_data;
    private List<JankenData> janken_data;
    /// <summary>
    /// Indexed by JankenTransfroms; null until SetTransform runs.
    /// </summary>
    private Transform[] transforms;

    /// <summary>
    /// True once the stake for the current game has been charged, or while a double-up streak
    /// carries it. This stops TapStart and startPattern from charging twice, and Update blocks
    /// Escape while it is set.
    /// </summary>
    private bool is_betted_nowgame_;

    /// <summary>
    /// setupBase must size the panel and state tables before the state type and the three panel
    /// prefabs are registered by index.
    /// </summary>
    protected override void initInstance()
    {
        setupBase( (int)ePanel.MAX, (int)eState.MAX );

        setStateType( (int)eState.Main, typeof( MiniGameSceneState_Main ) );

        setPanel((int)ePanel.MiniGame, Resources.Load(ResourcesPath.Prefabs.Menu.MiniGame.Main) as GameObject);
        setPanel((int)ePanel.GetCoin, Resources.Load(ResourcesPath.Prefabs.Menu.MiniGame.GetCoin) as GameObject);
        setPanel((int)ePanel.WatchedMovie, Resources.Load(ResourcesPath.Prefabs.Menu.MiniGame.WatchedMovie) as GameObject);

    }


    public override void end()
    {
        base.end();
    }

    /// <summary>
    /// Maps a panel id to the menu component it adds to the loaded panel object; an id with no case
    /// returns null.
    /// </summary>
    protected override MenuBase attachPanelComponent( int panel, bool isActive, GameObject panelObj )
    {
        MenuBase menu = null;

        switch( (ePanel)panel )
        {
            case ePanel.MiniGame:
                menu = Libs.attachComponent<Menu_MiniGame>(panelObj);
                break;
            case ePanel.GetCoin:
                menu = Libs.attachComponent<Menu_GetCoin>(panelObj);
                break;
            case ePanel.WatchedMovie:
                menu = Libs.attachComponent<Menu_WatchedMovie>(panelObj);
                break;
        }

        return menu;
    }

    /// <summary>
    /// Caches every UI transform the game touches. It looks up the Menu_MiniGame instance in the
    /// scene, so that panel must already exist, and every child name here, spellings included, must
    /// match the prefab hierarchy.
    /// </summary>
    public void SetTransform()
    {
        transforms = new Transform[(int)JankenTransfroms.Max];

        transforms[(int)JankenTransfroms.Root] = FindObjectOfType<Menu_MiniGame>().transform;

        transforms[(int)JankenTransfroms.JankenGame] = transforms[(int)JankenTransfroms.Root].FindChild("JankenGame");

        transforms[(int)JankenTransfroms.CoinRoot] = transforms[(int)JankenTransfroms.Root].FindChild("coin");
        transforms[(int)JankenTransfroms.Coin] = transforms[(int)JankenTransfroms.CoinRoot].FindChild("Coin");
        transforms[(int)JankenTransfroms.Bet] = transforms[(int)JankenTransfroms.CoinRoot].FindChild("Bet");

        transforms[(int)JankenTransfroms.Buttons] = transforms[(int)JankenTransfroms.Root].FindChild("Buttons");
        transforms[(int)JankenTransfroms.BackButton] = transforms[(int)JankenTransfroms.Buttons].FindChild("BackButton");

        transforms[(int)JankenTransfroms.ContinueRoot] = transforms[(int)JankenTransfroms.JankenGame].FindChild("Contenue");
        transforms[(int)JankenTransfroms.ContinueBtnRoot] = transforms[(int)JankenTransfroms.ContinueRoot].FindChild("ContenueBtn");
        transforms[(int)JankenTransfroms.AgainBackGround] = transforms[(int)JankenTransfroms.ContinueRoot].FindChild("AgainBackGround");
        transforms[(int)JankenTransfroms.Again] = transforms[(int)JankenTransfroms.ContinueRoot].FindChild("Again");
        transforms[(int)JankenTransfroms.AgainCoin] = transforms[(int)JankenTransfroms.ContinueRoot].FindChild("Coin");
        transforms[(int)JankenTransfroms.Continue] = transforms[(int)JankenTransfroms.ContinueBtnRoot].FindChild("contenue");
        transforms[(int)JankenTransfroms.End] = transforms[(int)JankenTransfroms.ContinueBtnRoot].FindChild("end");
        transforms[(int)JankenTransfroms.ContinueBg] = transforms[(int)JankenTransfroms.ContinueRoot].FindChild("bg");

        transforms[(int)JankenTransfroms.NumberLightsRoot] = transforms[(int)JankenTransfroms.JankenGame].FindChild("number_light");

        // Integer division halves the count of Transforms under the root, which includes the root
        // itself. With twelve numbered children each holding one "on" child, that is 1 + 12 + 12 =
        // 25, and 25 / 2 = 12, matching the twelve RotateLightsOn slots.
        int length = transforms[(int)JankenTransfroms.NumberLightsRoot].GetComponentsInChildren<Transform>().Length / 2;
        for (int i = 0; i < length; i++)
        {
            // Child names are zero-padded to two digits: i = 7 gives "07", and i = 11 gives "11".
            string name = string.Format("{0:D2}", i);
            transforms[(int)JankenTransfroms.RotateLightsOn0 + i] =
            transforms[(int)JankenTransfroms.NumberLightsRoot].FindChild(name).FindChild("on");
        }

        transforms[(int)JankenTransfroms.CenterPatternsRoot] = transforms[(int)JankenTransfroms.JankenGame].FindChild("center_janken");
        transforms[(int)JankenTransfroms.CenterPatternsGoo] = transforms[(int)JankenTransfroms.CenterPatternsRoot].FindChild("gu");
        transforms[(int)JankenTransfroms.CenterPatternsChoki] = transforms[(int)JankenTransfroms.CenterPatternsRoot].FindChild("choki");
        transforms[(int)JankenTransfroms.CenterPatternsPar] = transforms[(int)JankenTransfroms.CenterPatternsRoot].FindChild("pa");

        transforms[(int)JankenTransfroms.JankenButtonsPatternRoot] = transforms[(int)JankenTransfroms.JankenGame].FindChild("JankenButtons");
        transforms[(int)JankenTransfroms.JankenButtonsPatternGoo] = transforms[(int)JankenTransfroms.JankenButtonsPatternRoot].FindChild("gu");
        transforms[(int)JankenTransfroms.JankenButtonsPatternChoki] = transforms[(int)JankenTransfroms.JankenButtonsPatternRoot].FindChild("choki");
        transforms[(int)JankenTransfroms.JankenButtonsPatternPar] = transforms[(int)JankenTransfroms.JankenButtonsPatternRoot].FindChild("pa");

        transforms[(int)JankenTransfroms.JankenLightsRoot] = transforms[(int)JankenTransfroms.JankenGame].FindChild("Janken_light");
        // Each lamp caches its "on" child, so lighting a lamp is just enabling that child's Image.
        transforms[(int)JankenTransfroms.JankenLightsWin0] = transforms[(int)JankenTransfroms.JankenLightsRoot].FindChild("win00").FindChild("on");
        transforms[(int)JankenTransfroms.JankenLightsWin1] = transforms[(int)JankenTransfroms.JankenLightsRoot].FindChild("win01").FindChild("on");
        transforms[(int)JankenTransfroms.JankenLightsDraw] = transforms[(int)JankenTransfroms.JankenLightsRoot].FindChild("draw").FindChild("on");
        transforms[(int)JankenTransfroms.JankenLightsLose] = transforms[(int)JankenTransfroms.JankenLightsRoot].FindChild("lose").FindChild("on");

        transforms[(int)JankenTransfroms.ResultEffects] = transforms[(int)JankenTransfroms.JankenGame].FindChild("ResultEffect");

        transforms[(int)JankenTransfroms.ResultEffectsWin] = transforms[(int)JankenTransfroms.ResultEffects].FindChild("win");
        transforms[(int)JankenTransfroms.ResultEffectsDraw] = transforms[(int)JankenTransfroms.ResultEffects].FindChild("draw");
        transforms[(int)JankenTransfroms.ResultEffectsLose] = transforms[(int)JankenTransfroms.ResultEffects].FindChild("lose");

        transforms[(int)JankenTransfroms.ResultEffectsWin0] = transforms[(int)JankenTransfroms.ResultEffectsWin].FindChild("win00");

        transforms[(int)JankenTransfroms.ResultEffectsDraw0] = transforms[(int)JankenTransfroms.ResultEffectsDraw].FindChild("draw00");

        transforms[(int)JankenTransfroms.ResultEffectsLose0] = transforms[(int)JankenTransfroms.ResultEffectsLose].FindChild("lose00");

        transforms[(int)JankenTransfroms.MovieObject] = transforms[(int)JankenTransfroms.Root].FindChild("MovieObject");
        transforms[(int)JankenTransfroms.StartButton] = transforms[(int)JankenTransfroms.Buttons].FindChild("StartButton");
    }

    /// <summary>
    /// Input is blocked for one frame while the Main state is entered, and only then are the game
    /// fields and UI initialised. The order matters: SetTransform must run before any text,
    /// animator or reset call below.
    /// </summary>
    public IEnumerator setup()
    {
        Main.Instance.setEnableInput(false );

        yield return null;

        changeState( (int)eState.Main );

        Main.Instance.setEnableInput(true);

        is_startup = false;
        is_stop = false;
        double_up_count = 0;
        bet_coin = BET_DEFAULT;

        SetTransform();
        // Hands the cached movie object to the reward-movie utility so reward playback can report
        // to it.
        AdfurikunMovieRewardUtility.instance.setMovieRewardSrcObject(transforms[(int)JankenTransfroms.MovieObject].gameObject);

        var text = transforms[(int)JankenTransfroms.Bet].GetComponent<TextMeshProUGUI>();
        text.text = bet_coin.ToString();

        text = transforms[(int)JankenTransfroms.Coin].GetComponent<TextMeshProUGUI>();
        text.text = GP.Instance.getCoin().ToString();

        // Speed is set back to 1 because EndPreparationState freezes the animator at 0 before
        // leaving the scene.
        var anim = transforms[(int)JankenTransfroms.Root].GetComponent<Animator>();
        anim.speed = 1;

        SetActiveCenterMark(false);

        // Reset clears lamps and the continue UI, and ButtonReset(false) keeps the hand buttons
        // inert until TapStart enables them.
        Reset();
        ButtonReset(false);

        janken_data = new List<JankenData>();
        janken_data = GP.Instance.getJankenDataAll();
        roulette_data = new List<RouletteData>();
        roulette_data = GP.Instance.getRoulleteDataAll();

        // Nothing has been charged yet, so Escape in Update can still leave the scene.
        is_betted_nowgame_ = false;

        is_stop = false;
        yield return null;
    }

    /// <summary>
    /// Leaves for the gacha scene: it hides the selected banner ad view if there is one, waits half
    /// a second, runs the global fade-out, waits another half second, then starts the next scene
    /// with the same fade type.
    /// </summary>
    public IEnumerator backGachaScene()
    {
        AdManager adManager = AdManager.GetInstance();
        if (adManager.SelectedAdInfo != null)
        {
            IMobileSdkAdsUnityPlugin.setVisibility(adManager.SelectedAdInfo.AdViewId.Value, false);
        }

        yield return new WaitForSeconds(0.5f);

        yield return StartCoroutine(FadeSystem.Instance.fadeOut(FadeSystem.eType.Global));

        yield return new WaitForSeconds(0.5f);

        // 次シーンへ遷移する.
        SceneBase.startNextScene(SceneBase.eScene.Gacha, FadeSystem.eType.Global);
    }

    /// <summary>
    /// Spins the ring of number lights and ends with the chosen light index as its last yielded
    /// value. The stop position is drawn before the spin, so the animation only shows an outcome
    /// that is already fixed.
    /// </summary>
    public IEnumerator startLightRotate()
    {
        int index = 0;

        bool is_start = false;

        // Every light is switched off first, so a light left on by the previous spin doesn't stay
        // lit.
        int length = transforms[(int)JankenTransfroms.NumberLightsRoot].GetComponentsInChildren<Transform>().Length / 2;
        for (var i = 0; i < length; ++i)
        {
            transforms[(int)JankenTransfroms.RotateLightsOn0 + i].GetComponent<Image>().enabled = false;
        }

        var index_table = new Dictionary<string, int>();

        // The roulette table is looked up with the streak clamped to 4: a streak of 6 uses the
        // same table as a streak of 4.
        int cnt = double_up_count > 4 ? 4 : double_up_count; // 最大4回

        roulette_data = GP.Instance.getRouletteDataByDoubleUpNum(cnt);
        foreach (var data in roulette_data)
        {
            var probability = (int)data.probability;

            // board_eyes_id values must be distinct, because Dictionary.Add rejects a key that is
            // already present.
            index_table.Add(data.board_eyes_id.ToString(), probability);
        }


        int stop_id = LotteryToInt(index_table);

        int rotate_cnt = 0;
        int total_cnt = 0;
        var f_wait = 0.05f;
        var add_speed = 0.1f;

        var input = Jalrinex.JalrinexInput.Instance();

        while (!is_stop)
        {
            Sound.Instance.playSE(Sound.eSE.Roulette);
            transforms[(int)JankenTransfroms.RotateLightsOn0 + index].GetComponent<Image>().enabled = true;

            // On the first pass only the light at index 0 comes on; the early-stop and
            // trailing-light logic starts on the next pass.
            if (!is_start)
            {
                is_start = true;
            }
            else
            {
                // Holding Circle cuts the spin short: the current light goes off, the pre-drawn
                // stop light comes on, and the loop ends after this pass.
                if (input.isRepeatKey(Jalrinex.JalrinexInput.Key.Circle) == true)
                {
                    transforms[(int)JankenTransfroms.RotateLightsOn0 + index].GetComponent<Image>().enabled = false;
                    transforms[(int)JankenTransfroms.RotateLightsOn0 + stop_id].GetComponent<Image>().enabled = true;

                    is_stop = true;
                }

                // Switches off the light one step behind. At index 0 the one behind is slot 11, so
                // the ring wraps.
                int add = 0;
                if (index == 0)
                {
                    add = (int)JankenTransfroms.RotateLightsOn11;
                }
                else
                {
                    add = (int)JankenTransfroms.RotateLightsOn0 + (index - 1);
                }
                transforms[add].GetComponent<Image>().enabled = false;


                // The stop check only starts once two full laps have finished, so the ring always
                // goes around at least twice before landing on stop_id.
                if (rotate_cnt >= 2)
                {
                    if(index == stop_id)
                    {
                        yield return new WaitForSeconds(0.05f);
                        transforms[(int)JankenTransfroms.RotateLightsOn0 + index].GetComponent<Image>().enabled = false;
                        yield return new WaitForSeconds(0.05f);
                        Sound.Instance.playSE(Sound.eSE.Roulette);
                        transforms[(int)JankenTransfroms.RotateLightsOn0 + index].GetComponent<Image>().enabled = true;
                        yield return new WaitForSeconds(0.05f);
                        transforms[(int)JankenTransfroms.RotateLightsOn0 + index].GetComponent<Image>().enabled = false;
                        yield return new WaitForSeconds(0.05f);
                        Sound.Instance.playSE(Sound.eSE.Roulette);
                        transforms[(int)JankenTransfroms.RotateLightsOn0 + index].GetComponent<Image>().enabled = true;

                        is_stop = true;
                    }
                }
            }

            // total_cnt counts every step taken, while rotate_cnt counts completed laps whenever
            // index wraps to 0.
            ++index;
            ++total_cnt;
            if (index >= length)
            {
                index = 0;
                ++rotate_cnt;
            }

            // Slowdown trace with twelve lights and stop_id 3: from the step where total_cnt
            // reaches 22, each wait grows by 0.1 s (0.15, 0.25 and so on). After six slower steps
            // the light reaches index 3 on the third lap, at step 27, blinks, and stops.
            if (total_cnt >= stop_id + (24 - 5))
            {
                f_wait += add_speed;
            }

            yield return new WaitForSeconds(f_wait);
        }

        // The last value yielded; RouletteState reads it through the enumerator's Current after
        // the coroutine finishes.
        yield return stop_id;
    }

    /// <summary>
    /// Cycles the centre hand images every 0.05 s until is_stop is set, which ResultState does once
    /// the result is shown.
    /// </summary>
    public IEnumerator startJankenRotate()
    {
        // The push sound of the three hand buttons depends on whether se_1003 is already playing.
        // When it is not, the Janken sound is started here.
        if(!Sound.Instance.isPlayingSE(Sound.eSERoot.se_1003))
        {
        Sound.Instance.playSE(Sound.eSE.Janken);
            transforms[(int)JankenTransfroms.JankenButtonsPatternGoo].gameObject.GetComponent<UGUIButton>().PushSE = Sound.eSE.Pon;
            transforms[(int)JankenTransfroms.JankenButtonsPatternChoki].gameObject.GetComponent<UGUIButton>().PushSE = Sound.eSE.Pon;
            transforms[(int)JankenTransfroms.JankenButtonsPatternPar].gameObject.GetComponent<UGUIButton>().PushSE = Sound.eSE.Pon;
        }
        else
        {
            transforms[(int)JankenTransfroms.JankenButtonsPatternGoo].gameObject.GetComponent<UGUIButton>().PushSE = Sound.eSE.Sho;
            transforms[(int)JankenTransfroms.JankenButtonsPatternChoki].gameObject.GetComponent<UGUIButton>().PushSE = Sound.eSE.Sho;
            transforms[(int)JankenTransfroms.JankenButtonsPatternPar].gameObject.GetComponent<UGUIButton>().PushSE = Sound.eSE.Sho;
        }

        int index = 0;
        // index steps 0, 1, 2, 0, and so on, so exactly one centre image is shown on each pass.
        while (!is_stop)
        {
            switch (index)
            {
                case 0:
                    transforms[(int)JankenTransfroms.CenterPatternsGoo].GetComponent<Image>().enabled = true;
                    transforms[(int)JankenTransfroms.CenterPatternsChoki].GetComponent<Image>().enabled = false;
                    transforms[(int)JankenTransfroms.CenterPatternsPar].GetComponent<Image>().enabled = false;
                    break;
                case 1:
                    transforms[(int)JankenTransfroms.CenterPatternsGoo].GetComponent<Image>().enabled = false;
                    transforms[(int)JankenTransfroms.CenterPatternsChoki].GetComponent<Image>().enabled = true;
                    transforms[(int)JankenTransfroms.CenterPatternsPar].GetComponent<Image>().enabled = false;
                    break;
                case 2:
                    transforms[(int)JankenTransfroms.CenterPatternsGoo].GetComponent<Image>().enabled = false;
                    transforms[(int)JankenTransfroms.CenterPatternsChoki].GetComponent<Image>().enabled = false;
                    transforms[(int)JankenTransfroms.CenterPatternsPar].GetComponent<Image>().enabled = true;
                    break;
            }

            index++;
            if (index >= 3)
            {
                index = 0;
            }
            yield return new WaitForSeconds(0.05f);

        }

    }

    /// <summary>
    /// Handles the start button, and only when no game is running. It locks the button, runs the
    /// intro animation until the looping janken_roop state, then starts the round and enables the
    /// hand buttons.
    /// </summary>
    public IEnumerator TapStart()
    {
        if (!is_startup)
        {
            transforms[(int)JankenTransfroms.StartButton].GetComponent<UGUIButton>().enabled = false;

            var anim = transforms[(int)JankenTransfroms.Root].GetComponent<Animator>();

            anim.SetBool("is_first_start", true);

            // The Animator parameter takes effect over later frames, so the state is polled once
            // per frame rather than assumed.
            while (true)
            {
                var info = anim.GetCurrentAnimatorStateInfo(0);
                if (info.IsName("janken_roop"))
                {
                    break;

                }

                yield return null;
            }

            anim.SetBool("is_first_start", false);

            // StartUp also launches startJankenRotate without waiting for it, so the centre hands
            // keep spinning while the player chooses.
            yield return StartCoroutine(StartUp());

            if (!is_betted_nowgame_)
            {
                // ウィンダブルする場合はBetはされないので,ウィンダブルが終了時に行うようにする
                if (double_up_count == 0)
                {
                    bet();
                }

                is_betted_nowgame_ = true;
            }

            // The start button is hidden, and the back button is disabled, for as long as the hand
            // buttons are live.
            Libs.SetActive(transforms[(int)JankenTransfroms.StartButton].gameObject, false);

            ButtonReset(true);

            transforms[(int)JankenTransfroms.BackButton].GetComponent<UGUIButton>().enabled = false;
        }
    }

    /// <summary>
    /// Plays one hand for the player's choice p_pattern. Draws the result, shows it, then branches:
    /// a draw replays the hand, a win runs the roulette and the double-up offer, and a loss runs
    /// the continue offer.
    /// </summary>
    public IEnumerator startPattern(int p_pattern)
    {
        Libs.VeryLightGC();

        // This charge only fires if TapStart didn't already charge the game, so the stake is taken
        // at most once whichever entry point runs first.
        if(!is_betted_nowgame_)
        {
            // ウィンダブルする場合はBetはされないので,ウィンダブルが終了時に行うようにする
            if (double_up_count == 0)
            {
                bet();
            }

            is_betted_nowgame_ = true;
        }

        var anim = transforms[(int)JankenTransfroms.Root].GetComponent<Animator>();

        // Hand buttons are locked while the result plays, so a second tap can't start another
        // hand.
        ButtonReset(false);

        transforms[(int)JankenTransfroms.BackButton].GetComponent<UGUIButton>().enabled = false;

        yield return new WaitForSeconds(0);

        // The result is drawn first, and the opponent's hand is derived to match it: choosing GOO
        // with a drawn WIN makes the opponent CHOKI.
        result = Judge(p_pattern);
        int e_pattern = calcPatten(p_pattern, result);

        yield return StartCoroutine(ResultState(p_pattern, e_pattern, result));

        yield return new WaitForSeconds(0);

        anim.SetInteger("result", result);

        // あいこ
        if (result == (int)JudgeResult.DRAW)
        {
            // On a draw the animator loops back and the lamps and effects are cleared. is_stop is
            // cleared before the centre spin restarts, because the spin loop exits at once while
            // it is set.
            anim.SetBool("is_retry", true);

            while (true)
            {
                var info = anim.GetCurrentAnimatorStateInfo(0);
                if (info.IsName("janken_roop"))
                {
                    break;

                }

                yield return null;
            }

            DrawReset();

            is_stop = false;

            Sound.Instance.playSE(Sound.eSE.Aikode);

            // The spin isn't awaited; it runs until the next ResultState sets is_stop.
            StartCoroutine(startJankenRotate());

            anim.SetBool("is_retry", false);

            yield break;
        }

        if (result == (int)JudgeResult.WIN)
        {
            Sound.Instance.playSE(Sound.eSE.Fever);

            DefaultReset();

            is_stop = false;

            // The enumerator is kept so its last yielded value, the stop light index, can be read
            // after the roulette finishes.
            var rouletteDataCoroutine = RouletteState();
            yield return StartCoroutine(rouletteDataCoroutine);

            int stop_id = (int)rouletteDataCoroutine.Current;

            // The stake is multiplied by the rate for the stop light: at a rate of 3, a stake of
            // 10 becomes 30.
            bet_coin = bet_coin * calcRoulettePatten(stop_id);

            Sound.Instance.playSE(Sound.eSE.Yappi);

            var text = transforms[(int)JankenTransfroms.Bet].GetComponent<TextMeshProUGUI>();
            text.text = bet_coin.ToString();

            yield return new WaitForSeconds(1.0f);

            yield return StartCoroutine(DoubleUpState());

        }
        else if (result == (int)JudgeResult.LOSE)
        {
            // A loss ends any double-up streak, so the next draws use the streak-0 tables.
            DefaultReset();

            double_up_count = 0;

            is_stop = false;

            yield return StartCoroutine(ContinueState());
        }

    }



    /// <summary>
    /// Wraps Reload for callers that cannot start a coroutine themselves.
    /// </summary>
    public void ReloadCoin()
    {
        StartCoroutine(Reload());
    }

    /// <summary>
    /// Shows the WatchedMovie panel with a fixed text value. It then waits until neither BGM nor SE
    /// is playing, resumes bgm_002 if it isn't already on, and refreshes the coin display.
    /// </summary>
    public IEnumerator Reload()
    {
        var menu = setActivePanel((int)ePanel.WatchedMovie, true) as Menu_WatchedMovie;
        menu.GetComponentInChildren<TextMeshProUGUI>().text = "80";

        while (true)
        {
            if (!Sound.Instance.isPlayingBGM() && !Sound.Instance.isPlayingSE())
            {
                break;
            }

            yield return null;
        }

        if (!Sound.Instance.isPlayingBGM(Sound.eBGMRoot.bgm_002))
        {
            Sound.Instance.playBGM(Sound.eBGMRoot.bgm_002, true);
        }

        var text = transforms[(int)JankenTransfroms.Coin].GetComponent<TextMeshProUGUI>();
        text.text = GP.Instance.getCoin().ToString();
    }

    /// <summary>
    /// Begins a round: marks the game as started, shows the hand buttons and centre marks, starts
    /// the centre spin, and refreshes the stake display after one frame.
    /// </summary>
    public IEnumerator StartUp()
    {
        var anim = transforms[(int)JankenTransfroms.Root].GetComponent<Animator>();
        anim.speed = 1;

        is_startup = true;

        transforms[(int)JankenTransfroms.JankenButtonsPatternGoo].GetComponent<Image>().enabled = true;
        transforms[(int)JankenTransfroms.JankenButtonsPatternChoki].GetComponent<Image>().enabled = true;
        transforms[(int)JankenTransfroms.JankenButtonsPatternPar].GetComponent<Image>().enabled = true;

        SetActiveCenterMark(true);
        StartCoroutine(startJankenRotate());

        yield return new WaitForSeconds(0);

        var text = transforms[(int)JankenTransfroms.Bet].GetComponent<TextMeshProUGUI>();
        text.text = bet_coin.ToString();
    }

    /// <summary>
    /// Charges the current stake by writing back the coin count minus bet_coin, saves locally, and
    /// refreshes the display. With 100 coins and a stake of 10, the count becomes 90.
    /// </summary>
    private void bet()
    {
        int coin = GP.Instance.getCoin();
        GP.Instance.setCoin(coin - bet_coin);

        GP.Instance.localSave();

        var text = transforms[(int)JankenTransfroms.Coin].GetComponent<TextMeshProUGUI>();
        text.text = GP.Instance.getCoin().ToString();
    }

    /// <summary>
    /// Opens the GetCoin popup and waits until GetCoinPlay or GetCoinClose raises movie_state above
    /// 0. That value is then yielded last, so the caller can read it through Current.
    /// </summary>
    public IEnumerator SetActiveMoviePopup()
    {
        movie_state = 0;

        var menu = setActivePanel((int)ePanel.GetCoin, true) as Menu_GetCoin;
        menu.managerObject = this.transform;

        while (movie_state < 1)
        {
            yield return null;
        }

        yield return movie_state;
    }

    /// <summary>
    /// Play choice: setting movie_state to 1 releases SetActiveMoviePopup. The manager's transform
    /// is also given to the reward component on the movie object before the popup closes.
    /// </summary>
    public void GetCoinPlay()
    {
        movie_state = 1;
        transforms[(int)JankenTransfroms.MovieObject].GetComponent<AdfurikunMovieReward>().managerObject = this.transform;

        setActivePanel((int)ePanel.GetCoin, false);
    }

    /// <summary>
    /// Close choice: movie_state 2 makes startContinue leave for the gacha scene.
    /// </summary>
    public void GetCoinClose()
    {
        movie_state = 2;
        setActivePanel((int)ePanel.GetCoin, false);
    }

    /// <summary>
    /// State 0 starts reward movie playback after a frame, state 1 returns to the gacha scene, and
    /// any other value just waits a frame.
    /// </summary>
    public IEnumerator WatchMovie(int state)
    {
        switch (state)
        {
            case 0:
                yield return null;
                AdfurikunMovieRewardUtility.instance.playMovieReward();
                break;
            case 1:
                yield return null;
                yield return StartCoroutine(backGachaScene());
                break;
            default:
                yield return null;
                break;
        }

        yield break;
    }

    /// <summary>
    /// Handles the continue or end buttons shown after a win or a loss. index is compared with
    /// Continue.CONINUE, and any other value takes the end path.
    /// </summary>
    public IEnumerator startContinue(int index)
    {
        // Both buttons are disabled first, so a second tap can't run this coroutine again while it
        // animates.
        transforms[(int)JankenTransfroms.Continue].GetComponent<UGUIButton>().enabled = false;
        transforms[(int)JankenTransfroms.End].GetComponent<UGUIButton>().enabled = false;

        var anim = transforms[(int)JankenTransfroms.Root].GetComponent<Animator>();

        if (result == (int)JudgeResult.WIN)
        {
            if (index == (int)Continue.CONINUE)
            {
                // Continue after a win is a double-up: the streak grows, the stake stays as it is,
                // and no new bet is charged.
                ++double_up_count;
                anim.SetInteger("result", -1);
                anim.SetBool("is_double_up", true);

                while (true)
                {
                    var info = anim.GetCurrentAnimatorStateInfo(0);
                    if (info.IsName("janken_roop"))
                    {
                        break;

                    }

                    yield return null;
                }

                anim.SetBool("is_double_up", false);
                Reset();
                ButtonReset(true);
            }
            else
            {
                // Ending after a win closes the streak and pays the stake into the coin count once
                // the finish animation reaches TapStart.
                double_up_count = 0;
                anim.SetInteger("result", -1);
                anim.SetBool("is_finish", true);

                while (true)
                {
                    var info = anim.GetCurrentAnimatorStateInfo(0);
                    if (info.IsName("TapStart"))
                    {
                        break;
                    }

                    yield return null;
                }

                anim.SetBool("is_finish", false);


                int coin = GP.Instance.getCoin();
                GP.Instance.setCoin(coin + bet_coin);

                GP.Instance.localSave();

                // The coin sounds wait until se_0005 has finished playing.
                while (Sound.Instance.isPlayingSE(Sound.eSERoot.se_0005))
                {
                    yield return null;
                }

                // One coin sound per BET_DEFAULT in the stake: a payout of 40 plays 4 sounds, 0.1
                // s apart.
                for (var i = 0; i < bet_coin / BET_DEFAULT; ++i)
                {
                    Sound.Instance.playSE(Sound.eSE.Coin);

                    yield return new WaitForSeconds(0.1f);
                }

                bet_coin = BET_DEFAULT;

                yield return new WaitForSeconds(0);

                yield return StartCoroutine(RestartGameToWin());
            }
        }
        else
        {
            // A loss forfeits the stake, which was already deducted by bet(), so the next game
            // starts from BET_DEFAULT.
            bet_coin = BET_DEFAULT;
            if (index == (int)Continue.CONINUE)
            {
                var coin = GP.Instance.getCoin();
                // With fewer coins than the stake, the player must take the reward video to go on.
                // Closing the popup (state 2) leaves the mini-game.
                if (coin < BET_DEFAULT)
                {
                    var movieStateCoroutine = SetActiveMoviePopup();
                    yield return StartCoroutine(movieStateCoroutine);

                    var state = (int)movieStateCoroutine.Current;
                    if (state == 2)
                    {
                        yield return StartCoroutine(backGachaScene());

                        yield break;
                    }
                }

                anim.SetInteger("result", -1);
                anim.SetBool("is_continue", true);

                while (true)
                {
                    var info = anim.GetCurrentAnimatorStateInfo(0);
                    if (info.IsName("janken_roop"))
                    {
                        break;

                    }

                    yield return null;
                }

                anim.SetBool("is_continue", false);
                Reset();
                ButtonReset(true);
            }

            else
            {
                // Quitting with fewer coins than the stake goes straight back to the gacha scene,
                // skipping the restart.
                var coin = GP.Instance.getCoin();
                if (coin < BET_DEFAULT)
                {
                    yield return StartCoroutine(backGachaScene());

                    yield break;
                }

                anim.SetInteger("result", -1);
                anim.SetBool("is_finish", true);

                while (true)
                {
                    var info = anim.GetCurrentAnimatorStateInfo(0);
                    if (info.IsName("janken_roop"))
                    {
                        break;

                    }

                    yield return null;
                }

                anim.SetBool("is_finish", false);

                yield return StartCoroutine(RestartGameToLose());
            }
        }

        // Every path that doesn't leave the scene refreshes both displays here with the updated
        // stake and coin count.
        var text = transforms[(int)JankenTransfroms.Bet].GetComponent<TextMeshProUGUI>();
        text.text = bet_coin.ToString();

        text = transforms[(int)JankenTransfroms.Coin].GetComponent<TextMeshProUGUI>();
        text.text = GP.Instance.getCoin().ToString();

        // Continue starts the next round at once. After a loss, clearing the flag afterwards makes
        // the next hand or tap charge a new bet; a double-up keeps its stake on the table, so the
        // flag stays set.
        if (index == (int)Continue.CONINUE)
        {
            ButtonReset(true);

            yield return new WaitForSeconds(0);
            yield return StartCoroutine(StartUp());

            yield return null;
            is_betted_nowgame_ = double_up_count > 0;
        }
    }

    /// <summary>
    /// Returns the opponent hand that gives result j_result against p_pattern, so that
    /// JankenResult(p_pattern, returned hand) equals j_result. Example: CHOKI with a LOSE result
    /// returns GOO. A DRAW, or any other value, returns p_pattern itself.
    /// </summary>
    public int calcPatten(int p_pattern, int j_result)
    {
        int e_pattern = -1;

        if (j_result == (int)JudgeResult.WIN)
        {
            if (p_pattern == (int)JankenPattern.GOO)
            {
                e_pattern = (int)JankenPattern.CHOKI;

            }
            else if (p_pattern == (int)JankenPattern.CHOKI)
            {
                e_pattern = (int)JankenPattern.PA;
            }
            else
            {
                e_pattern = (int)JankenPattern.GOO;
            }
        }
        else if (j_result == (int)JudgeResult.LOSE)
        {
            if (p_pattern == (int)JankenPattern.GOO)
            {
                e_pattern = (int)JankenPattern.PA;

            }
            else if (p_pattern == (int)JankenPattern.CHOKI)
            {
                e_pattern = (int)JankenPattern.GOO;
            }
            else
            {
                e_pattern = (int)JankenPattern.CHOKI;
            }
        }
        else
        {
            e_pattern = p_pattern;
        }

        return e_pattern;
    }

    /// <summary>
    /// Maps the stop light index from the roulette to its stake multiplier as an int; an index that
    /// matches no case returns -1.
    /// </summary>
    public int calcRoulettePatten(int stop_id)
    {
        int mul = -1;

        switch(stop_id)
        {
            case (int)RouletteResultRotateLight.WIN1:
                mul = (int)RouletteResultRatePartTable.WIN1Rate;
                break;
            case (int)RouletteResultRotateLight.WIN2:
                mul = (int)RouletteResultRatePartTable.WIN2Rate;
                break;
            case (int)RouletteResultRotateLight.WIN3:
                mul = (int)RouletteResultRatePartTable.WIN3Rate;
                break;
            case (int)RouletteResultRotateLight.WIN4:
                mul = (int)RouletteResultRatePartTable.WIN2Rate;
                break;
            case (int)RouletteResultRotateLight.WIN5:
                mul = (int)RouletteResultRatePartTable.WIN4Rate;
                break;
            case (int)RouletteResultRotateLight.WIN6:
                mul = (int)RouletteResultRatePartTable.WIN2Rate;
                break;
            case (int)RouletteResultRotateLight.WIN7:
                mul = (int)RouletteResultRatePartTable.WIN8Rate;
                break;
            case (int)RouletteResultRotateLight.WIN8:
                mul = (int)RouletteResultRatePartTable.WIN2Rate;
                break;
            case (int)RouletteResultRotateLight.WIN9:
                mul = (int)RouletteResultRatePartTable.WIN3Rate;
                break;
            case (int)RouletteResultRotateLight.WIN10:
                mul = (int)RouletteResultRatePartTable.WIN2Rate;
                break;
            case (int)RouletteResultRotateLight.WIN11:
                mul = (int)RouletteResultRatePartTable.WIN4Rate;
                break;
            case (int)RouletteResultRotateLight.WIN12:
                mul = (int)RouletteResultRatePartTable.WIN2Rate;
                break;
        }

        return mul;
    }



    /// <summary>
    /// Draws the hand's result by weighted lottery, keyed by judge_id, over the janken table for
    /// the current streak. From the first double-up on, each weight is reduced by its
    /// probability_rate_dec. It also sets the animator's is_wait flag.
    /// </summary>
    public int Judge(int p_pattern)
    {
        var index_table = new Dictionary<string, int>();

        janken_data = GP.Instance.getJankenDataByDoubleUpNum(double_up_count);
        foreach (var data in janken_data)
        {
            var probability = (int)data.probability;

            // The clamp to 5 only decides whether the reduction applies: any streak above 0
            // subtracts it once, whatever its length.
            int cnt = double_up_count > 5 ? 5 : double_up_count; // 最大5回
            if (cnt > 0)
            {
                probability -= (int)data.probability_rate_dec;
            }

            // judge_id values must be distinct, and a weight that falls to 0 or below is skipped
            // by LotteryToInt.
            index_table.Add(data.judge_id.ToString(), probability);
        }

        int index = LotteryToInt(index_table);

        var anim = transforms[(int)JankenTransfroms.Root].GetComponent<Animator>();
        anim.SetBool("is_wait", true);

        return index;
    }

    /// <summary>
    /// Stops the centre spin, shows the opponent hand, result effect and lamps, then waits for the
    /// animator's Wait state.
    /// </summary>
    public IEnumerator WaitState(int p_pattern, int e_pattern, int j_result)
    {
        is_stop = true;
        SetActiveCenterMark(e_pattern);
        SetActiveResult(j_result);
        SetActivejadge(j_result);
        var anim = transforms[(int)JankenTransfroms.Root].GetComponent<Animator>();

        while (true)
        {
            var info = anim.GetCurrentAnimatorStateInfo(0);
            if (info.IsName("Wait"))
            {
                break;
            }
            yield return null;
        }

        yield return new WaitForSeconds(0);
    }

    /// <summary>
    /// Raises is_wait and waits for the animator's result state before revealing anything. It then
    /// stops the centre spin, shows the opponent hand, effect and lamps (with a sound on a loss),
    /// lowers is_wait, and pauses half a second.
    /// </summary>
    public IEnumerator ResultState(int p_pattern, int e_pattern, int j_result)
    {
        var anim = transforms[(int)JankenTransfroms.Root].GetComponent<Animator>();
        anim.SetBool("is_wait", true);

        while (true)
        {
            var info = anim.GetCurrentAnimatorStateInfo(0);
            if (info.IsName("result"))
            {
                break;
            }
            yield return null;

        }

        // Setting is_stop ends the startJankenRotate loop on its next pass, so the centre stays on
        // the opponent hand set just below.
        is_stop = true;

        SetActiveCenterMark(e_pattern);
        SetActiveResult(j_result);
        SetActivejadge(j_result);

        if(j_result == (int)JudgeResult.LOSE)
        {
            Sound.Instance.playSE(Sound.eSE.Zuko);
        }

        anim.SetBool("is_wait", false);


        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Drives the animator into its Continue state, then shows the continue and end buttons with
    /// their background. The Again panel appears only when the stored result is a WIN, and its coin
    /// text is set to "0".
    /// </summary>
    public IEnumerator ContinueState()
    {
        var anim = transforms[(int)JankenTransfroms.Root].GetComponent<Animator>();
        anim.SetInteger("result", (int)JudgeResult.LOSE);
        anim.SetBool("is_continue", true);
        while (true)
        {
            var info = anim.GetCurrentAnimatorStateInfo(0);
            if (info.IsName("Continue"))
            {
                break;
            }
            yield return null;

        }

        transforms[(int)JankenTransfroms.Continue].GetComponent<Image>().enabled = true;
        transforms[(int)JankenTransfroms.Continue].GetComponent<UGUIButton>().enabled = true;
        transforms[(int)JankenTransfroms.End].GetComponent<Image>().enabled = true;
        transforms[(int)JankenTransfroms.End].GetComponent<UGUIButton>().enabled = true;

        transforms[(int)JankenTransfroms.ContinueBg].GetComponent<Image>().enabled = true;

        if (result == (int)JudgeResult.WIN)
        {
            transforms[(int)JankenTransfroms.AgainBackGround].GetComponent<Image>().enabled = true;
            transforms[(int)JankenTransfroms.Again].GetComponent<TextMeshProUGUI>().enabled = true;
            transforms[(int)JankenTransfroms.AgainCoin].GetComponent<TextMeshProUGUI>().enabled = true;
        }


        transforms[(int)JankenTransfroms.AgainCoin].GetComponent<TextMeshProUGUI>().text = "0";
    }

    /// <summary>
    /// Raises is_roulette, waits for the Roulette state, runs the light spin, and yields its stop
    /// index again as the last value so that startPattern can read it through Current.
    /// </summary>
    public IEnumerator RouletteState()
    {
        var anim = transforms[(int)JankenTransfroms.Root].GetComponent<Animator>();
        anim.SetBool("is_roulette", true);
        while (true)
        {
            var info = anim.GetCurrentAnimatorStateInfo(0);
            if (info.IsName("Roulette"))
            {
                break;
            }
            yield return null;
        }

        // The enumerator is kept so the spin's last yielded value, the stop index, can be read
        // here.
        var startLightCoroutine = startLightRotate();
        yield return StartCoroutine(startLightCoroutine);
        var stop_id = (int)startLightCoroutine.Current;

        yield return stop_id;

    }

    /// <summary>
    /// Lowers is_roulette and waits for the DoubleUp state, then shows the continue and end buttons
    /// with the Again panel showing the current stake. Once the stake reaches UPPER_LIMIT_BET, no
    /// choice is left: it is paid out and the game ends.
    /// </summary>
    public IEnumerator DoubleUpState()
    {
        var anim = transforms[(int)JankenTransfroms.Root].GetComponent<Animator>();
        anim.SetBool("is_roulette", false);
        while (true)
        {
            var info = anim.GetCurrentAnimatorStateInfo(0);
            if (info.IsName("DoubleUp"))
            {
                break;
            }
            yield return null;
        }

        transforms[(int)JankenTransfroms.Continue].GetComponent<Image>().enabled = true;
        transforms[(int)JankenTransfroms.Continue].GetComponent<UGUIButton>().enabled = true;
        transforms[(int)JankenTransfroms.End].GetComponent<Image>().enabled = true;
        transforms[(int)JankenTransfroms.End].GetComponent<UGUIButton>().enabled = true;

        transforms[(int)JankenTransfroms.ContinueBg].GetComponent<Image>().enabled = true;

        transforms[(int)JankenTransfroms.AgainBackGround].GetComponent<Image>().enabled = true;
        transforms[(int)JankenTransfroms.Again].GetComponent<TextMeshProUGUI>().enabled = true;
        transforms[(int)JankenTransfroms.AgainCoin].GetComponent<TextMeshProUGUI>().enabled = true;

        transforms[(int)JankenTransfroms.AgainCoin].GetComponent<TextMeshProUGUI>().text = bet_coin.ToString();

        // Example: a stake of 12000 passes the limit, so the coin count grows by 12000, the stake
        // resets to 10, and EndPreparationState leaves the scene.
        if (bet_coin >= UPPER_LIMIT_BET)
        {
            anim.SetInteger("result", -1);
            anim.SetBool("is_double_up", false);

            while (true)
            {
                var info = anim.GetCurrentAnimatorStateInfo(0);
                if (info.IsName("EndPreparation"))
                {
                    break;
                }
                yield return null;
            }

            int coin = GP.Instance.getCoin();
            GP.Instance.setCoin(coin + bet_coin);

            GP.Instance.localSave();

            bet_coin = BET_DEFAULT;
            yield return new WaitForSeconds(0);

            yield return StartCoroutine(EndPreparationState());
        }
    }

    /// <summary>
    /// Clears the game flags, plays the end animation to janken_roop, and freezes the animator
    /// before returning to the gacha scene; setup later restores the speed.
    /// </summary>
    public IEnumerator EndPreparationState()
    {


        is_stop = false;
        is_startup = false;

        var anim = transforms[(int)JankenTransfroms.Root].GetComponent<Animator>();
        anim.SetBool("is_end", true);
        while (true)
        {
            var info = anim.GetCurrentAnimatorStateInfo(0);
            if (info.IsName("janken_roop"))
            {
                break;
            }
            yield return null;
        }
        anim.speed = 0;
        anim.SetBool("is_end", false);

        yield return StartCoroutine(backGachaScene());
    }

    /// <summary>
    /// Puts the UI back to the pre-game state after a payout. It clears the bet flag so the next
    /// TapStart charges a fresh stake, hides the centre marks, and brings back the start button.
    /// </summary>
    public IEnumerator RestartGameToWin()
    {
        Reset();
        ButtonReset(false);

        is_betted_nowgame_ = false;
        is_stop = false;

        SetActiveCenterMark(false);

        Libs.SetActive(transforms[(int)JankenTransfroms.StartButton].gameObject, true);
        transforms[(int)JankenTransfroms.StartButton].GetComponent<UGUIButton>().enabled = true;
        yield break;
    }

    /// <summary>
    /// Same reset as RestartGameToWin, run when ending after a loss.
    /// </summary>
    public IEnumerator RestartGameToLose()
    {
        Reset();
        ButtonReset(false);
        is_betted_nowgame_ = false;
        is_stop = false;

        SetActiveCenterMark(false);

        Libs.SetActive(transforms[(int)JankenTransfroms.StartButton].gameObject, true);
        transforms[(int)JankenTransfroms.StartButton].GetComponent<UGUIButton>().enabled = true;
        yield break;
    }

    /// <summary>
    /// Weighted random pick over string keys that hold integers; each key with a positive weight
    /// wins with a chance of its weight divided by the sum of positive weights. The winning key is
    /// parsed and returned as an int.
    /// </summary>
    public int LotteryToInt(Dictionary<string, int> dict)
    {
        var rndata = new System.Random();
        // Only positive weights are summed, as only they are drawn below. The upper bound is
        // exclusive, so rnd is always less than the sum.
        var rnd = rndata.Next(0, dict.Values.Where(v => v > 0).Sum());

        var strs = new string[dict.Keys.Count];
        dict.Keys.CopyTo(strs, 0);
        // Ordering by fresh Guids shuffles the keys. The order changes which slice of the range
        // each key covers, but not its odds, since each slice is still as wide as the key's
        // weight.
        var orderKeyArr = strs.OrderBy(i => Guid.NewGuid()).ToArray();

        var ret = string.Empty;
        var sum = 0;
        // Running sum trace: with weights 30, 50, 20 in shuffled order and rnd 65, the sum goes 30
        // (not above 65), then 80, so the second key wins.
        foreach (var key in orderKeyArr)
        {
            if (dict[key] <= 0)
                continue;

            sum += dict[key];
            ret = key;
            if (sum > rnd)
                break;
        }

        return int.Parse(ret);
    }

    /// <summary>
    /// Plain rock-paper-scissors rules, where GOO beats CHOKI, CHOKI beats PA and PA beats GOO.
    /// Equal hands give DRAW, and every other pair gives LOSE.
    /// </summary>
    public int JankenResult(int p_pattern, int e_pattern)
    {
        int result = -1;

        if (p_pattern == e_pattern)
        {
            result = (int)JudgeResult.DRAW;
        }
        else if ((p_pattern == (int)JankenPattern.GOO && e_pattern == (int)JankenPattern.CHOKI)
              || (p_pattern == (int)JankenPattern.CHOKI && e_pattern == (int)JankenPattern.PA)
              || (p_pattern == (int)JankenPattern.PA && e_pattern == (int)JankenPattern.GOO))
        {
            result = (int)JudgeResult.WIN;
        }
        else
        {
            result = (int)JudgeResult.LOSE;
        }

        return result;
    }

    /// <summary>
    /// Clears the lamps and result effects after a draw, and re-enables and shows the hand buttons
    /// so the player can choose again straight away.
    /// </summary>
    public void DrawReset()
    {
        transforms[(int)JankenTransfroms.JankenLightsWin0].GetComponent<Image>().enabled = false;
        transforms[(int)JankenTransfroms.JankenLightsWin1].GetComponent<Image>().enabled = false;
        transforms[(int)JankenTransfroms.JankenLightsDraw].GetComponent<Image>().enabled = false;
        transforms[(int)JankenTransfroms.JankenLightsLose].GetComponent<Image>().enabled = false;

        // Only alpha goes to 0; the effect's RGB is kept, so showing it again only needs alpha and
        // enabled changed.
        transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().color = new UnityEngine.Color(transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().color.r,
            transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().color.g,
            transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().color.b, 0);
        transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().color = new UnityEngine.Color(transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().color.r,
            transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().color.g,
            transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().color.b, 0);
        transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().color = new UnityEngine.Color(transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().color.r,
            transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().color.g,
            transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().color.b, 0);

        transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().enabled = false;
        transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().enabled = false;
        transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().enabled = false;

        transforms[(int)JankenTransfroms.JankenButtonsPatternGoo].GetComponent<UGUIButton>().enabled = true;
        transforms[(int)JankenTransfroms.JankenButtonsPatternChoki].GetComponent<UGUIButton>().enabled = true;
        transforms[(int)JankenTransfroms.JankenButtonsPatternPar].GetComponent<UGUIButton>().enabled = true;

        transforms[(int)JankenTransfroms.JankenButtonsPatternGoo].GetComponent<Image>().enabled = true;
        transforms[(int)JankenTransfroms.JankenButtonsPatternChoki].GetComponent<Image>().enabled = true;
        transforms[(int)JankenTransfroms.JankenButtonsPatternPar].GetComponent<Image>().enabled = true;
    }

    /// <summary>
    /// Same clearing as DrawReset, but the hand buttons are only made visible, not re-enabled. This
    /// leaves them inert while the roulette or continue flow runs.
    /// </summary>
    public void DefaultReset()
    {
        transforms[(int)JankenTransfroms.JankenLightsWin0].GetComponent<Image>().enabled = false;
        transforms[(int)JankenTransfroms.JankenLightsWin1].GetComponent<Image>().enabled = false;
        transforms[(int)JankenTransfroms.JankenLightsDraw].GetComponent<Image>().enabled = false;
        transforms[(int)JankenTransfroms.JankenLightsLose].GetComponent<Image>().enabled = false;

        transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().color = new UnityEngine.Color(transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().color.r,
            transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().color.g,
            transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().color.b, 0);
        transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().color = new UnityEngine.Color(transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().color.r,
            transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().color.g,
            transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().color.b, 0);
        transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().color = new UnityEngine.Color(transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().color.r,
            transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().color.g,
            transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().color.b, 0);

        transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().enabled = false;
        transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().enabled = false;
        transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().enabled = false;

        transforms[(int)JankenTransfroms.JankenButtonsPatternGoo].GetComponent<Image>().enabled = true;
        transforms[(int)JankenTransfroms.JankenButtonsPatternChoki].GetComponent<Image>().enabled = true;
        transforms[(int)JankenTransfroms.JankenButtonsPatternPar].GetComponent<Image>().enabled = true;
    }

    /// <summary>
    /// Toggles only whether the three hand buttons respond; their images are left as they are.
    /// </summary>
    public void ButtonReset(bool is_enable)
    {
        transforms[(int)JankenTransfroms.JankenButtonsPatternGoo].GetComponent<UGUIButton>().enabled = is_enable;
        transforms[(int)JankenTransfroms.JankenButtonsPatternChoki].GetComponent<UGUIButton>().enabled = is_enable;
        transforms[(int)JankenTransfroms.JankenButtonsPatternPar].GetComponent<UGUIButton>().enabled = is_enable;
    }

    /// <summary>
    /// Switches off the result lamps and every ring light, using the same halved child count as
    /// SetTransform.
    /// </summary>
    public void LightReset()
    {
        transforms[(int)JankenTransfroms.JankenLightsWin0].GetComponent<Image>().enabled = false;
        transforms[(int)JankenTransfroms.JankenLightsWin1].GetComponent<Image>().enabled = false;
        transforms[(int)JankenTransfroms.JankenLightsDraw].GetComponent<Image>().enabled = false;
        transforms[(int)JankenTransfroms.JankenLightsLose].GetComponent<Image>().enabled = false;

        var length = transforms[(int)JankenTransfroms.NumberLightsRoot].GetComponentsInChildren<Transform>().Length / 2;
        for (var i = 0; i < length; ++i)
        {
            transforms[(int)JankenTransfroms.RotateLightsOn0 + i].GetComponent<Image>().enabled = false;
        }
    }

    /// <summary>
    /// Returns the game UI to its idle state: flags cleared, lamps and effects off, continue and
    /// end buttons and the Again panel hidden.
    /// </summary>
    public void Reset()
    {

        is_startup = false;
        is_stop = false;

        DrawReset();
        LightReset();

        transforms[(int)JankenTransfroms.Continue].GetComponent<Image>().enabled = false;
        transforms[(int)JankenTransfroms.Continue].GetComponent<UGUIButton>().enabled = false;
        transforms[(int)JankenTransfroms.End].GetComponent<Image>().enabled = false;
        transforms[(int)JankenTransfroms.End].GetComponent<UGUIButton>().enabled = false;

        transforms[(int)JankenTransfroms.ContinueBg].GetComponent<Image>().enabled = false;

        transforms[(int)JankenTransfroms.AgainBackGround].GetComponent<Image>().enabled = false;
        transforms[(int)JankenTransfroms.Again].GetComponent<TextMeshProUGUI>().enabled = false;
        transforms[(int)JankenTransfroms.AgainCoin].GetComponent<TextMeshProUGUI>().enabled = false;

        // The back button comes back only outside a double-up streak; during a streak it stays as
        // TapStart or startPattern left it.
        if(double_up_count == 0)
        {
            transforms[(int)JankenTransfroms.BackButton].GetComponent<UGUIButton>().enabled = true;
        }
    }

    /// <summary>
    /// Shows only the centre image for e_pattern; a value that is not one of the three hands leaves
    /// the images unchanged.
    /// </summary>
    public void SetActiveCenterMark(int e_pattern)
    {
        switch (e_pattern)
        {
            case (int)JankenPattern.GOO:
                transforms[(int)JankenTransfroms.CenterPatternsGoo].GetComponent<Image>().enabled = true;
                transforms[(int)JankenTransfroms.CenterPatternsChoki].GetComponent<Image>().enabled = false;
                transforms[(int)JankenTransfroms.CenterPatternsPar].GetComponent<Image>().enabled = false;
                break;
            case (int)JankenPattern.CHOKI:
                transforms[(int)JankenTransfroms.CenterPatternsGoo].GetComponent<Image>().enabled = false;
                transforms[(int)JankenTransfroms.CenterPatternsChoki].GetComponent<Image>().enabled = true;
                transforms[(int)JankenTransfroms.CenterPatternsPar].GetComponent<Image>().enabled = false;
                break;
            case (int)JankenPattern.PA:
                transforms[(int)JankenTransfroms.CenterPatternsGoo].GetComponent<Image>().enabled = false;
                transforms[(int)JankenTransfroms.CenterPatternsChoki].GetComponent<Image>().enabled = false;
                transforms[(int)JankenTransfroms.CenterPatternsPar].GetComponent<Image>().enabled = true;
                break;
        }
    }

    /// <summary>
    /// Shows or hides all three centre images at once, as setup and the restarts do before a game
    /// begins.
    /// </summary>
    public void SetActiveCenterMark(bool is_active)
    {
        transforms[(int)JankenTransfroms.CenterPatternsGoo].GetComponent<Image>().enabled = is_active;
        transforms[(int)JankenTransfroms.CenterPatternsChoki].GetComponent<Image>().enabled = is_active;
        transforms[(int)JankenTransfroms.CenterPatternsPar].GetComponent<Image>().enabled = is_active;
    }

    /// <summary>
    /// Zeroes the alpha of all three result effects and enables the one matching the field result,
    /// which startPattern sets before its ResultState call passes the same value here.
    /// </summary>
    public void SetActiveResult(int j_result)
    {

        switch (result)
        {
            case (int)JudgeResult.WIN:
                transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().color = new UnityEngine.Color(transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().color.r,
                    transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().color.g,
                    transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().color.b, 0);
                transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().color = new UnityEngine.Color(transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().color.r,
                    transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().color.g,
                    transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().color.b, 0);
                transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().color = new UnityEngine.Color(transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().color.r,
                    transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().color.g,
                    transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().color.b, 0);

                transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().enabled = true;
                transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().enabled = false;
                transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().enabled = false;
                break;
            case (int)JudgeResult.DRAW:
                transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().color = new UnityEngine.Color(transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().color.r,
                    transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().color.g,
                    transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().color.b, 0);
                transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().color = new UnityEngine.Color(transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().color.r,
                    transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().color.g,
                    transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().color.b, 0);
                transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().color = new UnityEngine.Color(transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().color.r,
                    transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().color.g,
                    transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().color.b, 0);

                transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().enabled = false;
                transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().enabled = true;
                transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().enabled = false;
                break;
            case (int)JudgeResult.LOSE:
                transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().color = new UnityEngine.Color(transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().color.r,
                    transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().color.g,
                    transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().color.b, 0);
                transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().color = new UnityEngine.Color(transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().color.r,
                    transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().color.g,
                    transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().color.b, 0);
                transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().color = new UnityEngine.Color(transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().color.r,
                    transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().color.g,
                    transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().color.b, 0);

                transforms[(int)JankenTransfroms.ResultEffectsWin0].GetComponent<Image>().enabled = false;
                transforms[(int)JankenTransfroms.ResultEffectsDraw0].GetComponent<Image>().enabled = false;
                transforms[(int)JankenTransfroms.ResultEffectsLose0].GetComponent<Image>().enabled = true;
                break;
        }
    }

    /// <summary>
    /// Lights the lamps for j_result: both win lamps on a win, or just the draw or lose lamp
    /// otherwise.
    /// </summary>
    public void SetActivejadge(int j_result)
    {

        switch (j_result)
        {
            case (int)JudgeResult.WIN:
                transforms[(int)JankenTransfroms.JankenLightsWin0].GetComponent<Image>().enabled = true;
                transforms[(int)JankenTransfroms.JankenLightsWin1].GetComponent<Image>().enabled = true;
                transforms[(int)JankenTransfroms.JankenLightsDraw].GetComponent<Image>().enabled = false;
                transforms[(int)JankenTransfroms.JankenLightsLose].GetComponent<Image>().enabled = false;
                break;
            case (int)JudgeResult.DRAW:
                transforms[(int)JankenTransfroms.JankenLightsWin0].GetComponent<Image>().enabled = false;
                transforms[(int)JankenTransfroms.JankenLightsWin1].GetComponent<Image>().enabled = false;
                transforms[(int)JankenTransfroms.JankenLightsDraw].GetComponent<Image>().enabled = true;
                transforms[(int)JankenTransfroms.JankenLightsLose].GetComponent<Image>().enabled = false;
                break;
            case (int)JudgeResult.LOSE:
                transforms[(int)JankenTransfroms.JankenLightsWin0].GetComponent<Image>().enabled = false;
                transforms[(int)JankenTransfroms.JankenLightsWin1].GetComponent<Image>().enabled = false;
                transforms[(int)JankenTransfroms.JankenLightsDraw].GetComponent<Image>().enabled = false;
                transforms[(int)JankenTransfroms.JankenLightsLose].GetComponent<Image>().enabled = true;
                break;
        }
    }

    /// <summary>
    /// Escape leaves for the gacha scene only while no stake is charged for the current game, so a
    /// paid round can't be abandoned through this key.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !is_betted_nowgame_)
        {
            StartCoroutine(backGachaScene());
        }
    }
}
