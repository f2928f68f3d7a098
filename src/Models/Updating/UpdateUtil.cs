/*
 * Checks a text file at the configured URL for a newer version of this assembly and tells the user
 * with a message box. The URL comes from the static Settings, which Plugin assigns when it is
 * constructed, so CheckForUpdate fails until a plugin exists. A failing status code or an
 * unreadable first line surfaces as an exception from the returned task.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

namespace PelroTix.ResourcesStatisticsPlugin.Models.Updating
{
    /// <summary>
    /// アップデートの確認
    /// </summary>
    public static class UpdateUtil
    {
        /// <summary>
        /// 確認先のURLを持つ設定を取得/設定する
        /// </summary>
        public static Settings Settings { get; set; }

        /// <summary>
        /// 新しいバージョンがあるか確認し、あれば知らせる
        /// </summary>
        /// <returns>新しいバージョンがあればTrue</returns>
        public static async Task<bool> CheckForUpdate()
        {
            // A null Settings and an empty or blank URL both throw InvalidOperationException.
            var url = Settings == null ? null : Settings.UpdateCheckUrl;
            if (string.IsNullOrWhiteSpace(url))
            {
                throw new InvalidOperationException("アップデート確認のURLが設定されていません。");
            }

            string text;
            using (var client = new HttpClient())
            using (var response = await client.GetAsync(url))
            {
                response.EnsureSuccessStatusCode();
                text = await response.Content.ReadAsStringAsync();
            }

            // 1行目が最新のバージョン
            var latest = Version.Parse(new StringReader(text).ReadLine() ?? string.Empty);
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            if (latest <= new Version(version.Major, version.Minor, version.Build))
            {
                return false;
            }

            ShowNewVersion(latest);
            return true;
        }

        /// <summary>
        /// 新しいバージョンを知らせる
        /// </summary>
        /// <param name="latest">新しいバージョン</param>
        private static void ShowNewVersion(Version latest)
        {
            MessageBox.Show(
                string.Format("新バージョン {0} があります。", latest),
                "アップデート確認 - 資源統計プラグイン",
                MessageBoxButton.OK,
                MessageBoxImage.Information);
        }
    }
}
