/*
 * Top-level plugin view model that holds the resources context and the chart and settings child
 * view models, which are assigned from outside through their properties. It exposes the assembly
 * version and four commands: CSV export and TSV export of the extracted data through a save
 * dialog, opening a link, and an update check. Each command is created on first access and the
 * same instance is returned afterwards. Failures in the export and update commands are shown in
 * message boxes instead of being propagated.
 */
using System;
using System.Reflection;
using Microsoft.Win32;
using PelroTix.ResourcesStatisticsPlugin.Models.Db;
using PelroTix.ResourcesStatisticsPlugin.Models.Exporting.Expoters;
using PelroTix.ResourcesStatisticsPlugin.Models.Exporting.Extractors;
using PelroTix.ResourcesStatisticsPlugin.Models.Updating;
using System.Windows;
using System.Diagnostics;
using System.IO;

namespace PelroTix.ResourcesStatisticsPlugin.ViewModels
{
    /// <summary>
    /// プラグインのViewModel
    /// </summary>
    class PluginControlViewModel : ComiketSystem.CSBaseNotifyPropertyChanged
    {
        /// <summary>
        /// 資源コンテキスト
        /// </summary>
        private ResourcesContext context_;

        /// <summary>
        /// グラフのVM
        /// </summary>
        private ChartControlViewModel chartVm_;

        /// <summary>
        /// 設定のVM
        /// </summary>
        private SettingsControlViewModel settingsVm_;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="context">資源のコンテキスト</param>
        public PluginControlViewModel(ResourcesContext context)
        {
            // nullチェック
            if(context == null)
            {
                // Only the context is checked; ChartVm and SettingsVm stay null until they are
                // assigned.
                throw new ArgumentNullException("context");
            }

            this.context_ = context;
        }

        /// <summary>
        /// グラフ部分のVMを取得/設定する
        /// </summary>
        public ChartControlViewModel ChartVm
        {
            get { return this.chartVm_; }
            set { this.SetValue(ref this.chartVm_, value); }
        }

        /// <summary>
        /// 設定部分のVMを取得/設定する
        /// </summary>
        public SettingsControlViewModel SettingsVm
        {
            get { return this.settingsVm_; }
            set { this.SetValue(ref this.settingsVm_, value); }
        }

        /// <summary>
        /// バージョン情報を取得する
        /// </summary>
        public string Version
        {
            get
            {
                var version = Assembly.GetExecutingAssembly().GetName().Version;
                return string.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build);
            }
        }

        private DelegateCommand exportCsvCommand;

        /// <summary>
        /// CSVエクスポートのコマンドを取得する
        /// </summary>
        public DelegateCommand ExportCsvCommand
        {
            get
            {
                // Built on the first get and cached in the field, so every binding receives the
                // same command instance.
                return this.exportCsvCommand ?? (this.exportCsvCommand = new DelegateCommand()
                {
                    ExecuteHandler =
                    (param) =>
                    {
                        try
                        {
                            var dlg = new SaveFileDialog();
                            dlg.Filter = "csvファイル|*.csv|すべてのファイル|*.*";
                            dlg.FilterIndex = 0;
                            dlg.RestoreDirectory = false;
                            dlg.CheckPathExists = true;
                            dlg.OverwritePrompt = true;
                            dlg.Title = "csvエクスポート";
                            // ShowDialog returns a nullable bool, and only an explicit true
                            // proceeds; cancelling skips the export.
                            if (dlg.ShowDialog() == true)
                            {
                                var exporter = new CsvExpoter();
                                var extractor = new AllInfoExtractor();

                                // FileMode.Create replaces an existing file, which the overwrite
                                // prompt has already confirmed; FileShare.Read lets other readers
                                // open the file while it is being written.
                                using (var stream = new FileStream(dlg.FileName, FileMode.Create, FileAccess.Write, FileShare.Read))
                                {
                                    var amounts = extractor.Extract(this.context_);
                                    exporter.Export(stream, amounts);
                                }
                            }
                        }
                        catch(Exception ex)
                        {
                            // The exception text, including its stack trace, is embedded in the
                            // message.
                            MessageBox.Show(
                                string.Format("CSVエクスポートに失敗しました。\n\n【例外情報】\n{0}", ex),
                                "エラー",
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
                        }
                    }
                });
            }
        }

        private DelegateCommand exportTsvCommand;

        /// <summary>
        /// TSVエクスポートのコマンドを取得する
        /// </summary>
        public DelegateCommand ExportTsvCommand
        {
            get
            {
                return this.exportTsvCommand ?? (this.exportTsvCommand = new DelegateCommand()
                {
                    ExecuteHandler =
                    (param) =>
                    {
                        try
                        {
                            var dlg = new SaveFileDialog();
                            // Text files are offered first, then .tsv.
                            dlg.Filter = "テキストファイル|*.txt|tsvファイル|*.tsv|すべてのファイル|*.*";
                            dlg.FilterIndex = 0;
                            dlg.RestoreDirectory = false;
                            dlg.CheckPathExists = true;
                            dlg.OverwritePrompt = true;
                            dlg.Title = "tsvエクスポート";
                            if (dlg.ShowDialog() == true)
                            {
                                // The same exporter class with a tab separator; everything else
                                // matches the CSV command.
                                var exporter = new CsvExpoter('\t');
                                var extractor = new AllInfoExtractor();

                                using (var stream = new FileStream(dlg.FileName, FileMode.Create, FileAccess.Write, FileShare.Read))
                                {
                                    var amounts = extractor.Extract(this.context_);
                                    exporter.Export(stream, amounts);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(
                                string.Format("TSVエクスポートに失敗しました。\n\n【例外情報】\n{0}", ex),
                                "エラー",
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
                        }
                    }
                });
            }
        }

        private DelegateCommand openLinkCommand_;

        /// <summary>
        /// リンクを開くコマンドを取得する
        /// </summary>
        public DelegateCommand OpenLinkCommand
        {
            get
            {
                return this.openLinkCommand_ ?? (this.openLinkCommand_ = new DelegateCommand()
                    {
                        ExecuteHandler =
                        (param) =>
                        {
                            // A parameter that is not a string becomes null and, like a blank
                            // string, is ignored.
                            var link = param as string;
                            if(!string.IsNullOrWhiteSpace(link))
                            {
                                Process.Start(link);
                            }
                        }
                    });
            }
        }

        private DelegateCommand checkForUpdateCommand_;

        /// <summary>
        /// アップデートの確認を行うコマンドを取得する
        /// </summary>
        public DelegateCommand CheckForUpdateCommand
        {
            get
            {
                return this.checkForUpdateCommand_ ?? (this.checkForUpdateCommand_ = new DelegateCommand()
                {
                    ExecuteHandler = 
                    async param =>
                    {
                        // The async lambda becomes an Action<object>, so Execute returns at the
                        // first await and nothing awaits the result; this try/catch is the only
                        // place failures from the check are handled.
                        try
                        {
                            var result = await UpdateUtil.CheckForUpdate();

                            // Only a false result produces a message here; any other result shows
                            // nothing from this handler.
                            if (result == false)
                            {
                                MessageBox.Show(
                                    "新バージョンはありません。",
                                    "アップデート確認 - 資源統計プラグイン",
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Information);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(
                                string.Format("アップデートの確認に失敗しました。\n\n【例外情報】\n{0}", ex),
                                "アップデート確認失敗 - 資源統計プラグイン",
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
                        }
                    }
                });
            }
        }
    }
}
