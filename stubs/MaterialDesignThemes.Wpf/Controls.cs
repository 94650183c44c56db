// Stand-in for MaterialDesignThemes.Wpf (not served by any registry here): only the members the
// program calls. Icon art is not rebuilt: PackIcon draws its area and its kind's name.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]

namespace MaterialDesignThemes.Wpf
{
    public enum PackIconKind
    {
        None,
        Close
    }

    // Has no template: it draws its area with the background, so WPF hit-tests it and it takes
    // mouse clicks, and writes the name of its kind inside.
    public class PackIcon : Control
    {
        public static readonly DependencyProperty KindProperty = DependencyProperty.Register(
            nameof(Kind), typeof(PackIconKind), typeof(PackIcon),
            new FrameworkPropertyMetadata(PackIconKind.None, FrameworkPropertyMetadataOptions.AffectsRender));

        public PackIcon()
        {
            Background = Brushes.Transparent;
        }

        protected override void OnRender(DrawingContext dc)
        {
            var area = new Rect(RenderSize);
            dc.DrawRectangle(Background, new Pen(Foreground, 1), area);
            var name = new FormattedText(Kind.ToString(), CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 8, Foreground, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            dc.PushClip(new RectangleGeometry(area));
            dc.DrawText(name, new Point((area.Width - name.Width) / 2, (area.Height - name.Height) / 2));
            dc.Pop();
        }

        public PackIconKind Kind
        {
            get => (PackIconKind)GetValue(KindProperty);
            set => SetValue(KindProperty, value);
        }
    }

    // A rating the user picks by dragging or clicking: whole steps from 0 to Max.
    public class RatingBar : Slider
    {
        public RatingBar()
        {
            Minimum = 0;
            IsSnapToTickEnabled = true;
            TickFrequency = 1;
            TickPlacement = TickPlacement.BottomRight;
            IsMoveToPointEnabled = true;
            Maximum = 5;
        }

        public int Max
        {
            get => (int)Maximum;
            set => Maximum = value;
        }

        public new int Value
        {
            get => (int)base.Value;
            set => base.Value = value;
        }
    }

    // A colour picked with three sliders (red, green, blue).
    public class ColorPicker : StackPanel
    {
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(
            nameof(Color), typeof(Color), typeof(ColorPicker),
            new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((ColorPicker)d).ShowColor((Color)e.NewValue)));

        private readonly Slider[] channels = new Slider[3];
        private bool showing;

        public ColorPicker()
        {
            for (int i = 0; i < 3; i++)
            {
                channels[i] = new Slider { Minimum = 0, Maximum = 255, IsSnapToTickEnabled = true, TickFrequency = 1 };
                channels[i].ValueChanged += (s, e) =>
                {
                    if (!showing)
                    {
                        Color = Color.FromRgb((byte)channels[0].Value, (byte)channels[1].Value, (byte)channels[2].Value);
                    }
                };
                Children.Add(channels[i]);
            }
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        private void ShowColor(Color c)
        {
            showing = true;
            channels[0].Value = c.R;
            channels[1].Value = c.G;
            channels[2].Value = c.B;
            showing = false;
        }
    }
}
