/*
 * Hands the exporter every stored record by reading the whole table through
 * ResourcesContext.GetAll, so the result is already ordered by time and then by insertion. A null
 * context throws ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using PelroTix.ResourcesStatisticsPlugin.Models.Db;

namespace PelroTix.ResourcesStatisticsPlugin.Models.Exporting.Extractors
{
    /// <summary>
    /// すべての記録を取り出す
    /// </summary>
    public class AllInfoExtractor
    {
        /// <summary>
        /// すべての資源量を時刻順に取り出す
        /// </summary>
        /// <param name="context">資源のコンテキスト</param>
        /// <returns>資源量</returns>
        public IEnumerable<TimeResourceAmount> Extract(ResourcesContext context)
        {
            // nullチェック
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            return context.GetAll();
        }
    }
}
