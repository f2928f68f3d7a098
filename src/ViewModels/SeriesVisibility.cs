/*
 * Links one resource type's visibility flag to the shared settings in both directions. Setting
 * IsVisible writes to the settings through SetIsGraphShown, but only when SetValue returns true.
 * When the settings raise a change for this type's setting name, the handler reads the stored
 * value back into IsVisible.
 */
using System;
using System.ComponentModel;
using ComiketSystem;
using PelroTix.ResourcesStatisticsPlugin.Models;
using PelroTix.ResourcesStatisticsPlugin.Models.Data;

namespace PelroTix.ResourcesStatisticsPlugin.ViewModels
{
    /// <summary>
    /// シリーズ(資源ごと)の表示の制御
    /// </summary>
    public class SeriesVisibility : CSBaseNotifyPropertyChanged
    {
        /// <summary>
        /// 資源種類
        /// </summary>
        private EResourceType type_;

        /// <summary>
        /// 設定
        /// </summary>
        private Settings settings_;

        /// <summary>
        /// 設定名
        /// </summary>
        private string settingsName_;

        /// <summary>
        /// 可視属性
        /// </summary>
        private bool isVisible_ = true;

        /// <summary>
        /// 可視属性を取得/設定する
        /// </summary>
        public bool IsVisible
        {
            get { return this.isVisible_; }
            set
            {
                if (this.SetValue(ref this.isVisible_, value))
                {
                    this.settings_.SetIsGraphShown(this.type_, value);
                }
            }
        }

        /// <summary>
        /// タイトル
        /// </summary>
        private string title_;

        /// <summary>
        /// タイトルを取得/設定する
        /// </summary>
        public string Title
        {
            get { return this.title_; }
            set { this.SetValue(ref this.title_, value); }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="settings">設定</param>
        /// <param name="type">種類</param>
        public SeriesVisibility(Settings settings, EResourceType type)
        {
            // nullチェック
            if(settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            this.settings_ = settings;
            this.type_ = type;
            // Cached once here and compared in the handler, so only notifications for this type's
            // own setting are acted on.
            this.settingsName_ = this.settings_.GetIsGraphShownSettingsName(this.type_);
            this.Title = type.GetName();
            // Goes through the IsVisible setter, which calls settings_, so the field assignments
            // above must come first.
            this.IsVisible = this.settings_.GetIsGraphShown(this.type_);

            // Subscribed last, so the handler never runs before type_ and settingsName_ are set.
            this.settings_.PropertyChanged += this.settings__PropertyChanged;
        }

        /// <summary>
        /// 設定変更時
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">イベント引数</param>
        private void settings__PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // 自分のプロパティの変更の場合のみ処理
            if (e.PropertyName == this.settingsName_)
            {
                // The value is read again from the settings, not taken from the event arguments.
                this.IsVisible = this.settings_.GetIsGraphShown(this.type_);
            }
        }
    }
}
