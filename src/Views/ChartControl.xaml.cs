/*
 * Code-behind for the chart view that only calls InitializeComponent to load its XAML.
 */
using System.Windows.Controls;

namespace PelroTix.ResourcesStatisticsPlugin.Views
{
    /// <summary>
    /// ChartControl.xaml の相互作用ロジック
    /// </summary>
    public partial class ChartControl : UserControl
    {
        public ChartControl()
        {
            InitializeComponent();
        }
    }
}
