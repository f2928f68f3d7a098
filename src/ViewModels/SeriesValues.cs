/*
 * Bindable holder of a name and a collection of timed resource amounts; replacing either property
 * raises change notification through SetValue.
 */
using System.Collections.ObjectModel;
using ComiketSystem;
using PelroTix.ResourcesStatisticsPlugin.Models.Db;

namespace PelroTix.ResourcesStatisticsPlugin.ViewModels
{
    /// <summary>
    /// グラフの値
    /// </summary>
    public class SeriesValues : CSBaseNotifyPropertyChanged
    {
        /// <summary>
        /// 名前
        /// </summary>
        private string name_;

        /// <summary>
        /// 値
        /// </summary>
        private ObservableCollection<TimeResourceAmount> values_ = new ObservableCollection<TimeResourceAmount>();

        /// <summary>
        /// 名前を取得/設定する
        /// </summary>
        public string Name
        {
            get { return this.name_; }
            set { this.SetValue(ref this.name_, value); }
        }

        /// <summary>
        /// 値を取得/設定する
        /// </summary>
        public ObservableCollection<TimeResourceAmount> Values
        {
            get { return this.values_; }
            // Replacing the whole collection notifies through SetValue, while items added to or
            // removed from it are reported by the collection itself.
            set { this.SetValue(ref this.values_, value); }
        }
    }
}
