// 例: ホストプログラムの代わり。プラグインの画面をウィンドウに出し、標準入力の
// 「<種類> <量>」(例: Steel 1200)を1行ずつUpdateAmountで知らせる。
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using PelroTix.ResourcesStatisticsPlugin;
using PelroTix.ResourcesStatisticsPlugin.Models.Data;

namespace Host
{
    /// <summary>
    /// ウィンドウのDispatcherで処理するディスパッチャー
    /// </summary>
    class WindowDispatcher : ComiketSystem.ICSActionDispatcher
    {
        /// <summary>
        /// Dispatcher
        /// </summary>
        private Dispatcher dispatcher_;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="dispatcher">Dispatcher</param>
        public WindowDispatcher(Dispatcher dispatcher)
        {
            this.dispatcher_ = dispatcher;
        }

        /// <summary>
        /// 処理を実行する
        /// </summary>
        /// <param name="action">処理</param>
        public void Dispatch(Action action)
        {
            // BeginInvoke queues the action on the window's UI thread and returns at once, so the
            // caller does not wait for it to run.
            this.dispatcher_.BeginInvoke(action);
        }
    }

    /// <summary>
    /// ホストの例
    /// </summary>
    static class Program
    {
        /// <summary>
        /// 起動する。第1引数はデータフォルダ
        /// </summary>
        /// <param name="args">引数</param>
        [STAThread]
        static int Main(string[] args)
        {
            // Without a data folder argument, the host prints usage to standard error and exits
            // with code 1 before creating any window.
            if (args.Length < 1)
            {
                Console.Error.WriteLine("使い方: Host <データフォルダ>");
                return 1;
            }

            var window = new Window() { Title = "資源統計プラグイン", Width = 800, Height = 600 };
            // The plugin's dispatcher wraps the window's Dispatcher, which belongs to this STA
            // main thread. The using block disposes the plugin only after Run returns, once the
            // window is closed, and that is when its settings are saved.
            using (var plugin = new Plugin(args[0], new WindowDispatcher(window.Dispatcher)))
            {
                window.Content = plugin.CreateView();

                // 標準入力はUIを止めないよう別スレッドで読む
                var reader = new Thread(() =>
                {
                    string line;
                    // ReadLine returns null at the end of input, which ends the loop while the
                    // window keeps running. For "Steel  1200", the empty entry between the two
                    // spaces is dropped, leaving exactly two parts.
                    while ((line = Console.ReadLine()) != null)
                    {
                        var parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        EResourceType type;
                        int amount;
                        // Enum.TryParse is case-sensitive here and also accepts a number, so "3
                        // 50" reads as Steel, and "9 50" gives an undefined type that still
                        // passes.
                        if (parts.Length == 2 && Enum.TryParse(parts[0], out type) && int.TryParse(parts[1], out amount))
                        {
                            // Invoke blocks this thread until UpdateAmount has run on the UI
                            // thread, so lines are recorded one at a time in input order.
                            window.Dispatcher.Invoke(() => plugin.UpdateAmount(type, amount));
                        }
                        else
                        {
                            Console.Error.WriteLine("読めない行です: {0}", line);
                        }
                    }
                })
                {
                    // A background thread does not keep the process alive, so closing the window
                    // ends the program even while ReadLine is still waiting.
                    IsBackground = true
                };
                reader.Start();

                // Run shows the window and blocks until it is closed.
                new Application().Run(window);
            }

            return 0;
        }
    }
}
