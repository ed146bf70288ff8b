// ===================================================================
// 選択肢機構の基底クラス。

namespace Jalrinex
{

    /// <summary>
    /// Choice-menu backend plugged into JalrinexNovelManager. update returns true once the choice
    /// is finished, which returns the manager to Idle.
    /// </summary>
    public abstract class JalrinexNovelSelectorBase
    {
        // 外部向け更新。
        public abstract bool update(long delta);

        // ユーザー領域処理。
        public abstract void initialize();
        public abstract void destroy();
        public abstract void releaseAll();

        // 選択肢の作成。
        public abstract void setSelectorName(string selector_name);
        public abstract void addSelector(JalrinexRoutine caller, JalrinexNovelSelectorData dat);
        public abstract void run(JalrinexRoutine caller);

        // 対話モードの入力を受けているか？
        public abstract bool isInteractiveNow();

        // 対話モードの入力。
        public abstract void movePos(int offset);
        public abstract void decide();

        // 状態取得。
        public abstract int getCurrentIdx();
        public abstract int getSelectorCount();

    }

}
