/*
 * Registers the novel script commands with JalrinexSystem and implements each one as a static
 * handler that forwards to the singleton JalrinexNovelManager or to the calling routine.
 * command_infos pairs each command name with its handler, and registerCommands passes the whole
 * table at once. Handlers read command.arg1 and arg2 with fallback values, so most commands also
 * work without arguments. The choice commands are used in order: sels names the menu, each sel
 * adds an entry with a text and a jump label, and sele runs it.
 */
using System;
using Jalrinex;

// =============================================================
// ノベル用コマンド集合クラス。

public class JalrinexCommandsHolderNovel : JalrinexCommandsHolderBase
{
    /// <summary>
    /// Initialized per instance before the constructor body runs; registerCommands passes its
    /// length as the count.
    /// </summary>
    JalrinexDataCommandInfo[] command_infos = {

        new JalrinexDataCommandInfo("nop",       cmd_nop),      // テキスト追加
        new JalrinexDataCommandInfo("n",         cmd_n),        // 改行
        new JalrinexDataCommandInfo("c",         cmd_c),        // テキスト色変更
        new JalrinexDataCommandInfo("t",         cmd_t),        // テキストの描画ターゲットを変更する。
        new JalrinexDataCommandInfo("spd",       cmd_spd),      // 文字送りの速度を変更
        new JalrinexDataCommandInfo("wt",        cmd_wt),       // 指定時間待つ
        new JalrinexDataCommandInfo("cl",        cmd_cl),       // テキスト削除
        new JalrinexDataCommandInfo("p",         cmd_p),        // ページ送り。
        new JalrinexDataCommandInfo("b",         cmd_b),        // ボタン。
        new JalrinexDataCommandInfo("bn",        cmd_bn),        // 改行付きボタン。
        new JalrinexDataCommandInfo("sz",        cmd_sz),        // フォントサイズ変更
        new JalrinexDataCommandInfo("sels",      cmd_sels),   // 選択肢モードの開始。
        new JalrinexDataCommandInfo("sel",       cmd_sel),   // 選択肢の設定。
        new JalrinexDataCommandInfo("sele",      cmd_sele),   // 選択肢モードの終了。

    };


    // ======================================================

    public JalrinexCommandsHolderNovel()
    {
    }

    /**
     * コマンドを登録する。
     */
    public override void registerCommands()
    {
        JalrinexSystem.Instance().registerCommand(command_infos, command_infos.Length);
    }

    //------------------------------------------------------
    // 「nop」テキスト追加
    //------------------------------------------------------
    private static void cmd_nop(JalrinexRoutine caller, JalrinexCommand command)
    {
        var nm = JalrinexNovelManager.Instance();
        nm.setMainNovelRoutine(caller);
        // The argument is converted with toString and appended to the current text actor.
        nm.addText(caller, command.arg1.toString());
    }

    //------------------------------------------------------
    // 「n」改行
    //------------------------------------------------------
    private static void cmd_n(JalrinexRoutine caller, JalrinexCommand command)
    {
        var nm = JalrinexNovelManager.Instance();
        // The newline goes through addText, which also makes caller the main routine.
        nm.addText(caller, "\n");
    }

    //------------------------------------------------------
    // 「c」テキスト色変更
    //------------------------------------------------------
    private static void cmd_c(JalrinexRoutine caller, JalrinexCommand command)
    {
        byte[] col = null;
        var nm = JalrinexNovelManager.Instance();

        // デフォルトの色。
        byte[] default_col = nm.getNowDefaultColor();

        // 色情報を格納する。
        if( command.arg1 == null ){
            // 未入力。
            col = default_col;
        }else if(command.arg1.type == JalrinexData.eDataType.INT ){

            // インデックス指定。
            int i = command.arg1.toInt();

            // Integer codes 0 to 7 pick a fixed four-byte color; any other integer logs an error
            // and uses the default color.
            switch( i ){
                case 0:     // 標準
                    col = new byte[4]{ 255, 255, 255, 255 };
                    break;
                case 1:     // 赤
                    col = new byte[4]{ 220, 20, 60,  255};
                    break;
                case 2:     // 緑
                    col = new byte[4]{ 0, 255, 0,  255};
                    break;
                case 3:     // 黄色
                    col = new byte[4]{ 255, 255, 0,  255};
                    break;
                case 4:     // 黒
                    col = new byte[4]{ 0, 0, 0,  255};
                    break;
                case 5:     // 青
                    col = new byte[4]{ 0, 0, 255,  255};
                    break;
                case 6:     // 灰
                    col = new byte[4]{ 128, 128, 128,  255};
                    break;
                case 7:     // 紫
                    col = new byte[4]{ 128, 0, 128,  255};
                    break;

                default:    // 不正。
                    col = default_col;
                    caller.corecmd_put_error_log("[Error:invalid color code] Color Change Command <"+i+">");
                    break;
            }
        }else{
            // hex色指定。
            string s = command.arg1.toString();
            try
            {
                // The text "d" selects the default color; anything else is read as eight hex
                // digits, two per byte. "ff000080" gives 255, 0, 0, 128, and characters past the
                // eighth are ignored.
                if( s=="d" ){
                    col = default_col;
                }else{
                    col = new byte[4];
                    col[0] = Convert.ToByte(s.Substring(0,2), 16);
                    col[1] = Convert.ToByte(s.Substring(2,2), 16);
                    col[2] = Convert.ToByte(s.Substring(4,2), 16);
                    col[3] = Convert.ToByte(s.Substring(6,2), 16);
                }
            }
            catch (Exception e)
            {
                // A string that is too short makes Substring throw, and a non-hex pair makes
                // Convert.ToByte throw; both land here, log the text with the exception and fall
                // back to the default color.
                caller.corecmd_put_error_log("[Error:invalid color code] Color Change Command <"+s+">"+e);
                col = default_col;
            }
        }

        // 色を変更。
        nm.addColorTag(caller, col);
    }

    //------------------------------------------------------
    // 「t」描画対象の切り替え。ノベル。
    //------------------------------------------------------
    private static void cmd_t(JalrinexRoutine caller, JalrinexCommand command)
    {
        // Without an argument the text target goes back to the main text actor, which is passed as
        // getString's fallback.
        string actor_name = getString(command.arg1, JalrinexNovelManager.MAIN_TEXT_ACTOR_NAME);
        JalrinexNovelManager.Instance().changeTextTarget(actor_name);
    }


    //------------------------------------------------------
    // 「spd」文字送り速度変更
    //------------------------------------------------------
    private static void cmd_spd(JalrinexRoutine caller, JalrinexCommand command)
    {
        float dat = getFloat(command.arg1, JalrinexConfigs.DEFAULT_MESSAGE_SPEED);
        // DEFAULT_MESSAGE_SPEED is the fallback value; the speed is set on the calling routine,
        // not on the manager.
        caller.setMessageSpeed(dat);
    }
    //------------------------------------------------------
    // 「wt」指定時間待つ
    //------------------------------------------------------
    private static void cmd_wt(JalrinexRoutine caller, JalrinexCommand command)
    {
        float sec = getFloat(command.arg1, JalrinexConfigs.DEFAULT_WAIT_SPEED);
        // Yields the caller for the given seconds, 0.5 by default through DEFAULT_WAIT_SPEED.
        caller.corecmd_yield(sec);
    }
    //------------------------------------------------------
    // 「cl」テキスト削除
    //------------------------------------------------------
    private static void cmd_cl(JalrinexRoutine caller, JalrinexCommand command)
    {
        // Clears the current text actor of the caller; with a null caller only the main routine
        // changes.
        JalrinexNovelManager.Instance().clearText(caller);
    }

    //------------------------------------------------------
    // 「p」ページ送り
    //------------------------------------------------------
    private static void cmd_p(JalrinexRoutine caller, JalrinexCommand command)
    {
        // sendPage pauses the routine in WAIT_EXTEND, and it resumes only when the manager's
        // update sees Next.
        JalrinexNovelManager.Instance().sendPage(caller);
    }

    //------------------------------------------------------
    // 「b」ボタン
    //------------------------------------------------------
    private static void cmd_b(JalrinexRoutine caller, JalrinexCommand command)
    {
        // Waits for Next like p, but keeps the text on screen when the routine resumes.
        JalrinexNovelManager.Instance().sendButton(caller);
    }


    //------------------------------------------------------
    // 「bn」改行付きボタン
    //------------------------------------------------------
    private static void cmd_bn(JalrinexRoutine caller, JalrinexCommand command)
    {
        // Like b, but the manager appends a newline when the wait ends.
        JalrinexNovelManager.Instance().sendButtonNewLine(caller);
    }


    //------------------------------------------------------
    // 「sz」フォントサイズ変更
    //------------------------------------------------------
    private static void cmd_sz(JalrinexRoutine caller, JalrinexCommand command)
    {
        // Falls back to the configured font size, which reads the manager's config, so that config
        // must be set first.
        int dat = getInt(command.arg1, JalrinexNovelManager.Instance().getNowFontSize());
        JalrinexNovelManager.Instance().addSizeTag(caller, dat);
    }

    //------------------------------------------------------
    // 「sels」選択肢モードの開始
    //------------------------------------------------------
    private static void cmd_sels(JalrinexRoutine caller, JalrinexCommand command)
    {
        // A missing selector name is logged, and an empty name is passed on.
        JalrinexNovelManager.Instance().startSelector(caller, getStringND(caller, command.arg1, " no input selector name "));
    }

    //------------------------------------------------------
    // 「sel」選択肢の設定
    //------------------------------------------------------
    private static void cmd_sel(JalrinexRoutine caller, JalrinexCommand command)
    {
        var sel = new JalrinexNovelSelectorData();
        // Like sels, a missing argument is reported with its own message.
        sel.text = getStringND(caller, command.arg1, " no input selector text ");
        sel.jmp = getStringND(caller, command.arg2, " no input selector jump label ");

        // Entries are dropped when no selector instance is attached to the manager.
        JalrinexNovelManager.Instance().addSelector(caller, sel);
    }


    //------------------------------------------------------
    // 「sele」選択肢モードの終了
    //------------------------------------------------------
    private static void cmd_sele(JalrinexRoutine caller, JalrinexCommand command)
    {
        // Shows the gathered choices and puts the manager into its Selector state; with no
        // selector attached, it does nothing beyond setting the main routine.
        JalrinexNovelManager.Instance().runSelector(caller);
    }



}
