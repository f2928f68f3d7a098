/*
 * Pairs a resource type with its OxyPlot line series, so the chart view model can find a series by
 * type when new amounts arrive.
 */
using PelroTix.ResourcesStatisticsPlugin.Models.Data;
using OxyPlot.Series;
using OxyPlot;

namespace PelroTix.ResourcesStatisticsPlugin.ViewModels
{
    public class ResourceSeries
    {
        /// <summary>
        /// 種類を取得/設定する
        /// </summary>
        public EResourceType Type { get; set; }

        /// <summary>
        /// 折れ線を取得/設定する
        /// </summary>
        public LineSeries Series { get; set; }
    }
}
