/*
 * Code-behind whose only work is loading the control's XAML markup through InitializeComponent.
 */
using System.Windows.Controls;

namespace PelroTix.ResourcesStatisticsPlugin.Views
{
    /// <summary>
    /// SettingsControl.xaml の相互作用ロジック
    /// </summary>
    public partial class SettingsControl : UserControl
    {
        public SettingsControl()
        {
            InitializeComponent();
        }
    }
}
