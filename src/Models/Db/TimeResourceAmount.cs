using System;
using PelroTix.ResourcesStatisticsPlugin.Models.Data;

namespace PelroTix.ResourcesStatisticsPlugin.Models.Db
{
    /// <summary>
    /// ある時刻の資源量
    /// </summary>
    public class TimeResourceAmount
    {
        /// <summary>
        /// 時刻を取得/設定する
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// 種類を取得/設定する
        /// </summary>
        public EResourceType Type { get; set; }

        /// <summary>
        /// 量を取得/設定する
        /// </summary>
        public int Amount { get; set; }
    }
}
