// Stand-in for MahApps.Metro.IconPacks (not served by any registry here): only the members the
// program calls. The icon art is not rebuilt: the icon is a blank placeholder showing its kind as text.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/iconpacks", "MahApps.Metro.IconPacks")]

namespace MahApps.Metro.IconPacks
{
    // Only the weather kinds that MainWindow.weatherSelect returns.
    public enum PackIconMaterialKind
    {
        None,
        WeatherSunny,
        WeatherPartlyCloudy,
        WeatherCloudy,
        WeatherRainy,
        WeatherPouring,
        WeatherLightning
    }

    public class PackIconMaterial : Control
    {
        public static readonly DependencyProperty KindProperty = DependencyProperty.Register(
            nameof(Kind), typeof(PackIconMaterialKind), typeof(PackIconMaterial),
            new PropertyMetadata(PackIconMaterialKind.None, (d, e) => ((PackIconMaterial)d).ToolTip = e.NewValue.ToString()));

        public PackIconMaterialKind Kind
        {
            get => (PackIconMaterialKind)GetValue(KindProperty);
            set => SetValue(KindProperty, value);
        }
    }
}
