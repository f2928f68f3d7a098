/*
 * Code-behind whose only work is loading the control's XAML markup through InitializeComponent.
 */
using System.Windows.Controls;

namespace PelroTix.ResourcesStatisticsPlugin.Views
{
    /// <summary>
    /// PluginControl.xaml の相互作用ロジック
    /// </summary>
    public partial class PluginControl : UserControl
    {
        public PluginControl()
        {
            InitializeComponent();
        }
    }
}
