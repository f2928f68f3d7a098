/*
 * WPF value converter that chooses a Visibility by a null test alone: null maps to NullVisiblity
 * and anything else to NotNullVisibility. These default to Collapsed and Visible, and both can be
 * set as properties.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PelroTix.ResourcesStatisticsPlugin.Views.Converters
{
    public sealed class NullVisibilityConverter : IValueConverter
    {
        public NullVisibilityConverter()
        {
            NullVisiblity = Visibility.Collapsed;
            NotNullVisibility = Visibility.Visible;
        }

        public Visibility NullVisiblity { get; set; }
        public Visibility NotNullVisibility { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? NullVisiblity : NotNullVisibility;
        }

        /// <summary>
        /// One-way only; a binding that tries to write back gets a NotSupportedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
