/*
 * Supplies a 16-pixel application icon image to XAML. It is both a markup extension and a one-way
 * value converter, and when the bound value is a Window it also assigns that window's Icon.
 * ProvideValue hands every XAML use the one static instance, so the bitmaps are loaded once and
 * then shared. Convert returns the default image. GetIcon separately builds a System.Drawing icon
 * from the same resource file.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media.Imaging;

namespace MelreRel.Wpf.Controls.Converters
{
    public class MainWindowIconProvider : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Shared instance returned by ProvideValue, created on its first call and reused after
        /// that.
        /// </summary>
        private static MainWindowIconProvider _converter;
        private readonly BitmapImage _default;
        private readonly BitmapImage _modelingAndDesign;
        private readonly BitmapImage _draftingAndDocumentation;
        private readonly BitmapImage _designDataAndExchange;
        private readonly BitmapImage _platforms;

        /// <summary>
        /// Each image comes from a pack URI into this assembly's Resources folder, so every new
        /// instance loads all five bitmaps.
        /// </summary>
        public MainWindowIconProvider()
        {
            _default = new BitmapImage(new Uri(
                "pack://application:,,,/MelreRel.Wpf.Controls;component/Resources/default_icon16.ico", 
                UriKind.RelativeOrAbsolute));
            
            _modelingAndDesign = new BitmapImage(new Uri(
                "pack://application:,,,/MelreRel.Wpf.Controls;component/Resources/3d_modeling_icon16.ico", 
                UriKind.RelativeOrAbsolute));
            
            _draftingAndDocumentation = new BitmapImage(new Uri(
                "pack://application:,,,/MelreRel.Wpf.Controls;component/Resources/2d_drafting_icon16.ico", 
                UriKind.RelativeOrAbsolute));
            
            _designDataAndExchange = new BitmapImage(new Uri(
                "pack://application:,,,/MelreRel.Wpf.Controls;component/Resources/data_managament_icon16.ico", 
                UriKind.RelativeOrAbsolute));
            
            _platforms = new BitmapImage(new Uri(
                "pack://application:,,,/MelreRel.Wpf.Controls;component/Resources/default_icon16.ico", 
                UriKind.RelativeOrAbsolute));
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returns the cached instance rather than this, so the object XAML constructed for a
            // later use is not the converter that gets bound.
            return _converter ?? (_converter = new MainWindowIconProvider());
        }

        /// <summary>
        /// Defaults let code call Convert() with no arguments. A Window value gets its Icon set as
        /// a side effect, while any other value, including null, only receives the image.
        /// </summary>
        public object Convert(object value = null, Type targetType = null, object parameter = null, 
            System.Globalization.CultureInfo culture = null)
        {
            try
            {
                var icon = _default;

                if (value is Window window)
                {
                    window.Icon = icon;
                }

                return icon;
            }
            catch (Exception)
            {
                // ignored
            }

            // Reached only when assigning the icon throws; the input value is then passed back
            // unchanged.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, 
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Loads a fresh BitmapImage of the default icon on every call and passes it to
        /// ImageUtils.ToIcon16 to get a System.Drawing.Icon.
        /// </summary>
        public static Icon GetIcon()
        {
            return MelreRel.Utilities.ImageUtils.ToIcon16(new BitmapImage(new Uri(
                "pack://application:,,,/MelreRel.Wpf.Controls;component/Resources/default_icon16.ico",
                UriKind.RelativeOrAbsolute)));
        }
    }
}
