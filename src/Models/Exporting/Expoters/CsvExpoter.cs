/*
 * Writes resource records as delimiter-separated text: a header row, then one row per record with
 * the time, the type's display name and the amount, in the order the records are given. The
 * separator is fixed per instance and defaults to a comma; passing a tab gives tab-separated text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using PelroTix.ResourcesStatisticsPlugin.Models.Data;
using PelroTix.ResourcesStatisticsPlugin.Models.Db;

namespace PelroTix.ResourcesStatisticsPlugin.Models.Exporting.Expoters
{
    /// <summary>
    /// 資源量を区切り文字で区切ったテキストで書き出す
    /// </summary>
    public class CsvExpoter
    {
        /// <summary>
        /// 区切り文字
        /// </summary>
        private char separator_;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="separator">区切り文字</param>
        public CsvExpoter(char separator = ',')
        {
            this.separator_ = separator;
        }

        /// <summary>
        /// 書き出す
        /// </summary>
        /// <param name="stream">書き出し先</param>
        /// <param name="amounts">資源量</param>
        public void Export(Stream stream, IEnumerable<TimeResourceAmount> amounts)
        {
            // nullチェック
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            if (amounts == null)
            {
                throw new ArgumentNullException("amounts");
            }

            // 表計算ソフトが日本語を読めるようにBOM付きUTF-8で書く
            using (var writer = new StreamWriter(stream, new UTF8Encoding(true), 1024, true))
            {
                // Rows end in CRLF whatever the platform's default line ending is.
                writer.NewLine = "\r\n";
                writer.WriteLine(string.Join(this.separator_.ToString(), "日時", "種類", "量"));
                foreach (var amount in amounts)
                {
                    // With invariant culture, the slashes and colons in the format stay literal,
                    // so a record at 9:05:03 reads 09:05:03 after a slash-separated date. An
                    // undefined type prints as its number through GetName.
                    writer.WriteLine(string.Join(
                        this.separator_.ToString(),
                        amount.Time.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture),
                        amount.Type.GetName(),
                        amount.Amount));
                }
            }
        }
    }
}
