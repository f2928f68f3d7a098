using System;
using System.Windows.Input;

namespace PelroTix.ResourcesStatisticsPlugin.ViewModels
{
    internal class DelegateCommand : ICommand
    {

        /// <summary>
        /// DelegateCommandで使用する実行ハンドラを取得/設定する
        /// </summary>
        public Action<object> ExecuteHandler { get; set; }

        /// <summary>
        /// DelegateCommandで使用するかどうか返すハンドラを取得/設定する
        /// </summary>
        public Func<object, Boolean> CanExecuteHandler { get; set; }


        /// <summary>
        /// Commandを実行出来るかどうか取得する
        /// </summary>
        /// <param name="parameter">パラメーター</param>
        /// <returns>実行できるならばTrue</returns>
        public Boolean CanExecute(object parameter)
        {
            var h = this.CanExecuteHandler;
            // With no CanExecuteHandler set, the command can always run.
            return h == null || h(parameter);
        }


        /// <summary>
        /// Commandを実行する
        /// </summary>
        /// <param name="parameter">パラメーター</param>
        public void Execute(object parameter)
        {
            var h = this.ExecuteHandler;
            // Running the command with no ExecuteHandler set does nothing rather than throwing.
            if (h != null)
                h(parameter);
        }

        /// <summary>
        /// CanExecuteChanged発生時のイベント
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// CanExecuteChangedイベントを発行する
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            // Copied to a local so a handler removed between the null check and the call cannot
            // cause a null invocation; nothing raises this event automatically, so callers must
            // invoke this method themselves.
            var h = this.CanExecuteChanged;
            if (h != null)
                h(this, null);
        }
    }
}
