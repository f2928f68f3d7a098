/*
 * The object a host creates with a data folder: it opens the record file and the settings file in
 * that folder, builds the view models and accepts new amounts. Each UpdateAmount writes a
 * timestamped record to the database, then pushes it through a subject that the chart view model
 * receives, alongside the history read once at construction. Dispose saves the settings and
 * releases the chart view model, the subject and the database, so the host must dispose the plugin
 * to keep visibility changes.
 */
using System;
using System.IO;
using System.Reactive.Subjects;
using System.Windows.Controls;
using PelroTix.ResourcesStatisticsPlugin.Models;
using PelroTix.ResourcesStatisticsPlugin.Models.Data;
using PelroTix.ResourcesStatisticsPlugin.Models.Db;
using PelroTix.ResourcesStatisticsPlugin.Models.Updating;
using PelroTix.ResourcesStatisticsPlugin.ViewModels;
using PelroTix.ResourcesStatisticsPlugin.Views;

namespace PelroTix.ResourcesStatisticsPlugin
{
    /// <summary>
    /// 資源統計プラグイン。ホストプログラムが生成する
    /// </summary>
    public class Plugin : IDisposable
    {
        /// <summary>
        /// 記録のファイル名
        /// </summary>
        internal const string DatabaseFileName = "resources.db";

        /// <summary>
        /// 設定のファイル名
        /// </summary>
        internal const string SettingsFileName = "settings.xml";

        /// <summary>
        /// 資源コンテキスト
        /// </summary>
        private ResourcesContext context_;

        /// <summary>
        /// 設定
        /// </summary>
        private Settings settings_;

        /// <summary>
        /// 設定ファイルのパス
        /// </summary>
        private string settingsPath_;

        /// <summary>
        /// 新しい資源量
        /// </summary>
        private Subject<TimeResourceAmount> subject_ = new Subject<TimeResourceAmount>();

        /// <summary>
        /// プラグインのViewModel
        /// </summary>
        private PluginControlViewModel viewModel_;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="dataDirectory">データフォルダ</param>
        /// <param name="dispatcher">ディスパッチャー</param>
        public Plugin(string dataDirectory, ComiketSystem.ICSActionDispatcher dispatcher)
        {
            // nullチェック
            if (dataDirectory == null)
            {
                throw new ArgumentNullException("dataDirectory");
            }

            // CreateDirectory makes any missing parent folders and does nothing if the folder
            // already exists.
            Directory.CreateDirectory(dataDirectory);
            this.context_ = new ResourcesContext(Path.Combine(dataDirectory, DatabaseFileName));
            this.settingsPath_ = Path.Combine(dataDirectory, SettingsFileName);
            this.settings_ = Settings.Load(this.settingsPath_);
            // UpdateUtil reads this static, so update checks use the settings of the most recently
            // constructed plugin.
            UpdateUtil.Settings = this.settings_;

            // The chart starts from a snapshot of the stored history and then follows the subject.
            // The dispatcher may be null, which is how the tests pass it.
            this.viewModel_ = new PluginControlViewModel(this.context_)
            {
                ChartVm = new ChartControlViewModel(this.settings_, this.context_.GetAll(), this.subject_, dispatcher),
                SettingsVm = new SettingsControlViewModel(this.settings_)
            };
        }

        /// <summary>
        /// プラグインのViewModelを取得する
        /// </summary>
        internal PluginControlViewModel ViewModel
        {
            get { return this.viewModel_; }
        }

        /// <summary>
        /// 資源の現在量を記録し、グラフに送る
        /// </summary>
        /// <param name="type">種類</param>
        /// <param name="amount">量</param>
        public void UpdateAmount(EResourceType type, int amount)
        {
            // DateTime.Now gives local time, which is stored as ticks.
            var item = new TimeResourceAmount()
            {
                Time = DateTime.Now,
                Type = type,
                Amount = amount
            };
            // The record is saved before it is published, so if the insert throws, no chart sees
            // the amount. Type values are not checked, so undefined ones are saved too.
            this.context_.Add(item);
            this.subject_.OnNext(item);
        }

        /// <summary>
        /// 画面を生成する
        /// </summary>
        /// <returns>画面</returns>
        public UserControl CreateView()
        {
            // Each call builds a new control, but all of them share the one view model.
            return new PluginControl() { DataContext = this.viewModel_ };
        }

        /// <summary>
        /// 開放する
        /// </summary>
        public void Dispose()
        {
            // Settings are saved first, the chart view model is disposed before the subject it
            // listens to, and the database is closed last.
            this.settings_.Save(this.settingsPath_);
            this.viewModel_.ChartVm.Dispose();
            this.subject_.Dispose();
            this.context_.Dispose();
        }
    }
}
