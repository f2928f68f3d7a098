// 代替(スタブ): 外部ライブラリComiketSystemの代わりに、呼び出し側から書いたもの。
using System;

namespace ComiketSystem
{
    /// <summary>
    /// 処理をUIスレッドなどへ渡すディスパッチャー
    /// </summary>
    public interface ICSActionDispatcher
    {
        /// <summary>
        /// 処理を実行する
        /// </summary>
        /// <param name="action">処理</param>
        void Dispatch(Action action);
    }
}
