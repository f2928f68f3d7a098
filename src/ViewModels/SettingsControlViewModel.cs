/*
 * View model for the settings panel. It keeps the Settings object and builds one SeriesVisibility
 * for each resource type 1 through 6, the same range the chart view model uses for its series.
 * Each toggle therefore corresponds to one chart line, and the two are linked only through the
 * shared settings.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ComiketSystem;
using PelroTix.ResourcesStatisticsPlugin.Models;
using PelroTix.ResourcesStatisticsPlugin.Models.Data;

namespace PelroTix.ResourcesStatisticsPlugin.ViewModels
{
    /// <summary>
    /// 設定部分のViewModel
    /// </summary>
    public class SettingsControlViewModel : CSBaseNotifyPropertyChanged
    {
        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="settings">設定</param>
        public SettingsControlViewModel(Settings settings)
        {
            // nullチェック
            if(settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            this.Settings = settings;
            // Settings is assigned first because each SeriesVisibility receives this.Settings in
            // its constructor; the empty collection from the field initializer is replaced here.
            this.VisibilitySettings = new ObservableCollection<SeriesVisibility>(
                Enumerable.Range(1, 6)
                    .Select(type => new SeriesVisibility(this.Settings, (EResourceType)type)));
        }

        /// <summary>
        /// 設定
        /// </summary>
        private Settings settings_;

        /// <summary>
        /// グラフの表示
        /// </summary>
        private ObservableCollection<SeriesVisibility> visibilitySettings_ = new ObservableCollection<SeriesVisibility>();

        /// <summary>
        /// 表示設定を取得/設定する
        /// </summary>
        public ObservableCollection<SeriesVisibility> VisibilitySettings
        {
            get { return this.visibilitySettings_; }
            set { this.SetValue(ref this.visibilitySettings_, value); }
        }

        /// <summary>
        /// 設定を取得/設定する
        /// </summary>
        public Settings Settings
        {
            get { return this.settings_; }
            set { this.SetValue(ref this.settings_, value); }
        }
    }
}
