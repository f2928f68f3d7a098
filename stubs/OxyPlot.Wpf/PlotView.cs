// 代替(スタブ): OxyPlot.Wpfは配布されていないため、ChartControl.xamlがグラフを結び付けられるだけの
// コントロールを置く。何も描画しない。Windowsでは本物のOxyPlot.Wpf 2.0が代わりに入る。
using System.Windows;
using System.Windows.Controls;

namespace OxyPlot.Wpf
{
    /// <summary>
    /// PlotModelを表示するコントロール(代替)
    /// </summary>
    public class PlotView : Control
    {
        /// <summary>
        /// Modelの依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register("Model", typeof(PlotModel), typeof(PlotView));

        /// <summary>
        /// PlotModelを取得/設定する
        /// </summary>
        public PlotModel Model
        {
            // Unlike OxyPlot.Wpf, a Model set here is never attached to this view.
            get { return (PlotModel)this.GetValue(ModelProperty); }
            set { this.SetValue(ModelProperty, value); }
        }
    }
}
