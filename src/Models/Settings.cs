/*
 * Holds the plugin's user settings: an update-check URL and which resource types have their chart
 * line hidden, with change notifications raised through the base class. Visibility is kept as a
 * set of hidden types, so every type counts as shown until it is hidden. Load builds an instance
 * from an XML file and Save writes the same layout back, one element per enum value, named by
 * GetIsGraphShownSettingsName.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using PelroTix.ResourcesStatisticsPlugin.Models.Data;

namespace PelroTix.ResourcesStatisticsPlugin.Models
{
    /// <summary>
    /// プラグインの設定
    /// </summary>
    public class Settings : ComiketSystem.CSBaseNotifyPropertyChanged
    {
        /// <summary>
        /// 非表示にした種類
        /// </summary>
        private HashSet<EResourceType> hiddenTypes_ = new HashSet<EResourceType>();

        /// <summary>
        /// アップデート確認のURL
        /// </summary>
        private string updateCheckUrl_ = string.Empty;

        /// <summary>
        /// アップデート確認のURLを取得/設定する
        /// </summary>
        public string UpdateCheckUrl
        {
            get { return this.updateCheckUrl_; }
            set { this.SetValue(ref this.updateCheckUrl_, value); }
        }

        /// <summary>
        /// グラフ表示の設定名を取得する
        /// </summary>
        /// <param name="type">種類</param>
        /// <returns>設定名</returns>
        public string GetIsGraphShownSettingsName(EResourceType type)
        {
            // The enum name forms both the XML element name and the PropertyChanged name, for
            // example ShowGraph_Steel; an undefined value gives its number, as in ShowGraph_7.
            return "ShowGraph_" + type;
        }

        /// <summary>
        /// グラフを表示するかどうか取得する
        /// </summary>
        /// <param name="type">種類</param>
        /// <returns>表示するならばTrue</returns>
        public bool GetIsGraphShown(EResourceType type)
        {
            return !this.hiddenTypes_.Contains(type);
        }

        /// <summary>
        /// グラフを表示するかどうか設定する
        /// </summary>
        /// <param name="type">種類</param>
        /// <param name="value">表示するならばTrue</param>
        public void SetIsGraphShown(EResourceType type, bool value)
        {
            // 変更があった場合のみ通知
            var changed = value ? this.hiddenTypes_.Remove(type) : this.hiddenTypes_.Add(type);
            // Remove returns true only if the type was hidden, and Add only if it was not, so
            // setting the current state again raises nothing.
            if (changed)
            {
                this.RaisePropertyChanged(this.GetIsGraphShownSettingsName(type));
            }
        }

        /// <summary>
        /// 設定をXMLファイルに保存する
        /// </summary>
        /// <param name="path">ファイルのパス</param>
        public void Save(string path)
        {
            // Each defined type is written as true or false, so the file always lists all six,
            // even when every line is shown.
            var root = new XElement("Settings", new XElement("UpdateCheckUrl", this.UpdateCheckUrl));
            foreach (EResourceType type in Enum.GetValues(typeof(EResourceType)))
            {
                root.Add(new XElement(this.GetIsGraphShownSettingsName(type), this.GetIsGraphShown(type)));
            }

            root.Save(path);
        }

        /// <summary>
        /// 設定をXMLファイルから読み込む。ファイルがなければ既定の設定を返す
        /// </summary>
        /// <param name="path">ファイルのパス</param>
        /// <returns>設定</returns>
        public static Settings Load(string path)
        {
            var settings = new Settings();
            // Without a file the defaults stand: an empty URL and every type shown.
            if (!File.Exists(path))
            {
                return settings;
            }

            var root = XElement.Load(path);
            // A missing element casts to null, which becomes the empty string.
            settings.UpdateCheckUrl = (string)root.Element("UpdateCheckUrl") ?? string.Empty;
            foreach (EResourceType type in Enum.GetValues(typeof(EResourceType)))
            {
                var element = root.Element(settings.GetIsGraphShownSettingsName(type));
                if (element != null)
                {
                    // The bool cast accepts true, false, 1 or 0 and throws FormatException for
                    // anything else. A type with no element stays shown. The notifications raised
                    // here reach no one, because the new object has no listeners yet.
                    settings.SetIsGraphShown(type, (bool)element);
                }
            }

            return settings;
        }
    }
}
