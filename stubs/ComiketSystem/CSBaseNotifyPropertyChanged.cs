// 代替(スタブ): 外部ライブラリComiketSystemの代わりに、呼び出し側から書いたもの。
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ComiketSystem
{
    /// <summary>
    /// プロパティ変更通知の基底クラス
    /// </summary>
    public class CSBaseNotifyPropertyChanged : INotifyPropertyChanged
    {
        /// <summary>
        /// ディスパッチャー
        /// </summary>
        private ICSActionDispatcher dispatcher_;

        /// <summary>
        /// 初期化
        /// </summary>
        public CSBaseNotifyPropertyChanged()
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="dispatcher">ディスパッチャー</param>
        public CSBaseNotifyPropertyChanged(ICSActionDispatcher dispatcher)
        {
            this.dispatcher_ = dispatcher;
        }

        /// <summary>
        /// プロパティ変更時のイベント
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PropertyChangedイベントを発行する
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        protected void RaisePropertyChanged(string propertyName)
        {
            var h = this.PropertyChanged;
            if (h != null)
            {
                h(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// 値を設定し、変更があればPropertyChangedを発行する
        /// </summary>
        /// <typeparam name="T">値の型</typeparam>
        /// <param name="field">フィールド</param>
        /// <param name="value">値</param>
        /// <param name="propertyName">プロパティ名</param>
        /// <returns>変更があればTrue</returns>
        protected bool SetValue<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            this.RaisePropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// 処理をディスパッチャーで実行する。ディスパッチャーがなければすぐに実行する
        /// </summary>
        /// <param name="action">処理</param>
        protected void Dispatch(Action action)
        {
            if (this.dispatcher_ == null)
            {
                action();
            }
            else
            {
                this.dispatcher_.Dispatch(action);
            }
        }
    }
}
