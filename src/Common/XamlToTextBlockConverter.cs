/*
 * Turns a bound string into a Uri by inserting it into the format string given as
 * ConverterParameter. The value "Main" with 'ru-RU/Localization_NikUI.{0}.xaml' gives that path
 * with Main in place of {0}. ProvideValue returns this instance so XAML can use the converter
 * inline. ConvertBack throws, so bindings must be one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace InstallerUI.Common
{
   /*
	* TextBlockConverter <TextBlock Text="{Binding LixName, Converter={nik:XamlToTextBlockConverter}, ConverterParameter='ru-RU/Localization_NikUI.{0}.xaml'}" />
	*/

   public class XamlToTextBlockConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new Uri(string.Format((string)parameter, (string)value), UriKind.RelativeOrAbsolute);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
