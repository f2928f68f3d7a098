/*
 * Builds an OxyPlot chart of resource amounts over time, with one line series for each resource
 * type 1 through 6. Each series is seeded from the history passed in, then extended with every
 * amount the observable pushes. A second, throttled subscription waits for 100 ms of quiet,
 * recomputes both axis ranges and redraws through the dispatcher. Settings changes whose names
 * start with "ShowGraph_" rebuild which series are attached to the model. Disposing ends both
 * subscriptions and detaches the settings handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using PelroTix.ResourcesStatisticsPlugin.Models;
using PelroTix.ResourcesStatisticsPlugin.Models.Db;
using PelroTix.ResourcesStatisticsPlugin.Models.Data;

namespace PelroTix.ResourcesStatisticsPlugin.ViewModels
{
    /// <summary>
    /// グラフのViewModel
    /// </summary>
    public class ChartControlViewModel : ComiketSystem.CSBaseNotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// CompositeDisposable
        /// </summary>
        private CompositeDisposable disposables_ = new CompositeDisposable();

        /// <summary>
        /// プロット折れ線
        /// </summary>
        private ObservableCollection<ResourceSeries> serieses_ = new ObservableCollection<ResourceSeries>();

        /// <summary>
        /// 設定
        /// </summary>
        private Settings settings_;

        /// <summary>
        /// PlotModel
        /// </summary>
        private PlotModel plotModel_;

        /// <summary>
        /// DisposeFlag
        /// </summary>
        private bool isDisposed_;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="settings">設定</param>
        /// <param name="amounts">資源の履歴</param>
        /// <param name="subject">資源</param>
        /// <param name="dispatcher">ディスパッチャー</param>
        public ChartControlViewModel(Settings settings, IEnumerable<TimeResourceAmount> amounts, IObservable<TimeResourceAmount> subject, ComiketSystem.ICSActionDispatcher dispatcher)
            : base(dispatcher)
        {
            // nullチェック
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            if (amounts == null)
            {
                throw new ArgumentNullException("amounts");
            }

            if (subject == null)
            {
                throw new ArgumentNullException("subject");
            }

            // 設定セット
            this.settings_ = settings;
            // The handler is removed in Dispose(true); until then the settings object holds a
            // reference to this view model and keeps calling UpdateGraphs on it.
            this.settings_.PropertyChanged += this.settings_PropertyChanged;

            // モデル生成
            var model = new PlotModel();
            // The key "DateTime" lets each line series bind to this axis through XAxisKey, and as
            // the first axis added it sits at index 0, which the throttled handler reads as the X
            // axis.
            model.Axes.Add(
                new DateTimeAxis()
                {
                    Key = "DateTime",
                    AxislineColor = OxyColors.WhiteSmoke,
                    TextColor = OxyColors.WhiteSmoke,
                    ExtraGridlineColor = OxyColors.WhiteSmoke,
                    MajorGridlineColor = OxyColors.WhiteSmoke,
                    TicklineColor = OxyColors.WhiteSmoke,
                    MinorGridlineColor = OxyColors.WhiteSmoke,
                    TitleColor = OxyColors.WhiteSmoke
                });
            // Added second, so the throttled handler reads it as model.Axes[1] for the amount
            // range.
            model.Axes.Add(
                new LinearAxis()
                {
                    AxislineColor = OxyColors.WhiteSmoke,
                    TextColor = OxyColors.WhiteSmoke,
                    ExtraGridlineColor = OxyColors.WhiteSmoke,
                    MajorGridlineColor = OxyColors.WhiteSmoke,
                    TicklineColor = OxyColors.WhiteSmoke,
                    MinorGridlineColor = OxyColors.WhiteSmoke,
                    TitleColor = OxyColors.WhiteSmoke
                });
            // Assigned through the property so the view receives change notification for the new
            // model.
            this.PlotModel = model;

            model.SelectionColor = OxyColors.WhiteSmoke;
            model.LegendTextColor = OxyColors.WhiteSmoke;
            model.LegendTitleColor = OxyColors.WhiteSmoke;
            model.TextColor = OxyColors.Black;

            // 種類ごとに処理
            foreach (var type in Enumerable.Range(1, 6).Select(x => (EResourceType)x))
            {
                // プロットラインを生成
                var series = new LineSeries()
                {
                    Title = type.GetName()
                };
                // The full history is filtered once per type, so amounts is enumerated six times;
                // times become the double scale that DateTimeAxis uses.
                series.Points.AddRange(amounts.Where(x => x.Type == type).Select(x => new DataPoint(DateTimeAxis.ToDouble(x.Time), x.Amount)));
                series.TextColor = OxyColors.Black;
                series.MarkerType = MarkerType.Circle;
                // Binds this series to the axis keyed "DateTime" above.
                series.XAxisKey = "DateTime";

                // Every series is kept in Serieses even when hidden, so hidden lines still collect
                // new points; UpdateGraphs decides which ones are attached to the model.
                this.Serieses.Add(
                    new ResourceSeries()
                    {
                        Type = type,
                        Series = series
                    });
            }

            {
                // 購読
                disposables_.Add(
                    subject.Subscribe(amount =>
                    {
                        // An amount whose type has no entry in Serieses finds nothing here and is
                        // dropped.
                        var series = this.Serieses.FirstOrDefault(x => x.Type == amount.Type);
                        if (series == null)
                        {
                            return;
                        }
                        // No redraw is requested here; repainting happens only in the throttled
                        // subscription below, so a burst of points costs one redraw.
                        series.Series.Points.Add(new DataPoint(DateTimeAxis.ToDouble(amount.Time), amount.Amount));
                    }));
            }

            {
                // 購読
                disposables_.Add(subject.Throttle(TimeSpan.FromMilliseconds(100))
                    .Subscribe(amount =>
                    {
                        // 折れ線の範囲を新しい点から計算し直す
                        ((IPlotModel)model).Update(true);

                        // 描画範囲を調整
                        var minX = Serieses.Min(x => x.Series.MinX);
                        // Ranges cover every entry in Serieses, whether or not it is currently
                        // shown.
                        var maxX = Serieses.Max(x => x.Series.MaxX);

                        var axisX = model.Axes[0];
                        axisX.Maximum = DateTimeAxis.ToDouble(DateTimeAxis.ToDateTime(maxX).AddMinutes(5.0));
                        // The X window runs from 12 hours before the newest point to 5 minutes
                        // after it, but never starts before the oldest point. Example: if the
                        // newest point is at 18:00 and data begins at 03:00, the window is 06:00
                        // to 18:05; if data begins at 09:00, it is 09:00 to 18:05.
                        axisX.Minimum = Math.Max(DateTimeAxis.ToDouble(DateTimeAxis.ToDateTime(maxX).AddHours(-12.0)), minX);

                        var axisY = model.Axes[1];
                        var max = Serieses.Max(x => x.Series.MaxY);
                        var min = Serieses.Min(y => y.Series.MinY);
                        var delta = max - min;
                        // A 5% margin of the value span is added on both sides. Example: min 1000
                        // and max 3000 give delta 2000, margin 100, and a Y axis from 900 to 3100.
                        var margin = delta * 0.05;
                        axisY.Maximum = max + margin;
                        // The lower bound is clamped at zero. Example: min 50 and max 3000 give
                        // margin 147.5, and 50 - 147.5 is raised to 0.
                        axisY.Minimum = Math.Max(0.0, min - margin);

                        // Throttle emits on a scheduler thread, so the axis reset and redraw are
                        // posted through Dispatch.
                        Dispatch(
                            () =>
                            {
                                // Reset drops any user zoom or pan, so the Minimum and Maximum
                                // just set take effect.
                                axisX.Reset();
                                axisY.Reset();
                                // false, because Update(true) above has already recalculated the
                                // data and only a repaint is needed.
                                model.InvalidatePlot(false);
                            });
                    }));
            }

            // グラフを更新
            this.UpdateGraphs();
        }

        /// <summary>
        /// 設定変更時
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">イベント引数</param>
        private void settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A null or blank property name is ignored rather than triggering a rebuild.
            if (string.IsNullOrWhiteSpace(e.PropertyName))
            {
                return;
            }

            // Only settings whose names start with "ShowGraph_" affect the chart.
            if (e.PropertyName.StartsWith("ShowGraph_"))
            {
                this.UpdateGraphs();
            }
        }

        /// <summary>
        /// グラフを更新する
        /// </summary>
        private void UpdateGraphs()
        {
            // Clearing and re-adding, rather than toggling one series, keeps the model's series
            // order the same as the order in Serieses, whatever order the toggles happen in.
            PlotModel.Series.Clear();

            foreach (var item in this.Serieses)
            {
                var show = this.settings_.GetIsGraphShown(item.Type);
                if (show)
                {
                    PlotModel.Series.Add(item.Series);
                }
            }

            // false because no points changed; only the set of attached series did.
            this.PlotModel.InvalidatePlot(false);
        }

        /// <summary>
        /// PlotModelを取得/設定する
        /// </summary>
        public PlotModel PlotModel
        {
            get { return this.plotModel_; }
            set { this.SetValue(ref this.plotModel_, value); }
        }

        /// <summary>
        /// プロットラインを取得/設定する
        /// </summary>
        public ObservableCollection<ResourceSeries> Serieses
        {
            get { return this.serieses_; }
            set { this.SetValue(ref this.serieses_, value); }
        }

        /// <summary>
        /// 開放する
        /// </summary>
        /// <param name="disposing">disposingフラグ</param>
        protected virtual void Dispose(bool disposing)
        {
            // 開放済みの場合は何もしない
            if (this.isDisposed_)
            {
                // A repeated call returns here, so the subscriptions and the event handler are
                // released only once.
                return;
            }

            if (disposing)
            {
                // マネージリソースを開放

                if (this.disposables_ != null)
                {
                    this.disposables_.Dispose();
                    this.disposables_ = null;
                }

                // 設定の変更通知を解除
                this.settings_.PropertyChanged -= this.settings_PropertyChanged;
            }

            // 開放済みフラグを立てる
            this.isDisposed_ = true;
        }

        /// <summary>
        /// 開放する
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
