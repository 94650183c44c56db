// Stand-in for LiveCharts / LiveCharts.Wpf (not served by any registry here): only the members the
// program calls. A chart renderer is not rebuilt: CartesianChart draws each series as a plain
// polyline (or dots for scatter, bars for columns) on its axes, nothing more.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace LiveCharts
{
    public class ChartValues<T> : ObservableCollection<T>
    {
    }

    public class SeriesCollection : ObservableCollection<LiveCharts.Wpf.Series>
    {
    }
}

namespace LiveCharts.Defaults
{
    public class ScatterPoint
    {
        public ScatterPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }
}

namespace LiveCharts.Wpf
{
    public static class DefaultGeometries
    {
        public static readonly Geometry? None = null;
        public static readonly Geometry Circle = Geometry.Parse("M 0,0.5 A 0.5,0.5 0 1 0 1,0.5 A 0.5,0.5 0 1 0 0,0.5");
        public static readonly Geometry Diamond = Geometry.Parse("M 0.5,0 L 1,0.5 L 0.5,1 L 0,0.5 Z");
    }

    /// <summary>
    /// LiveCharts makes these dependency properties, but here they are plain properties, so a
    /// {Binding} set on them in XAML cannot target them.
    /// </summary>
    public abstract class Series : FrameworkElement
    {
        public string Title { get; set; } = "";
        public IList Values { get; set; } = new ChartValues<double>();
        public Brush? Stroke { get; set; }
        public Brush? Fill { get; set; }
        public double StrokeThickness { get; set; } = 2;
        public Geometry? PointGeometry { get; set; }
        public double PointGeometrySize { get; set; } = 8;
        public Brush? PointForeground { get; set; }
        public int ScalesYAt { get; set; }
    }

    public class LineSeries : Series
    {
        public double LineSmoothness { get; set; }
    }

    public class ColumnSeries : Series
    {
    }

    public class ScatterSeries : Series
    {
        public double MinPointShapeDiameter { get; set; } = 4;
        public double MaxPointShapeDiameter { get; set; } = 4;
    }

    public class Separator
    {
        public double StrokeThickness { get; set; } = 1;
    }

    public class AxisSection : FrameworkElement
    {
        public double Value { get; set; }
        public double SectionWidth { get; set; }
    }

    public class Axis : FrameworkElement
    {
        public static readonly DependencyProperty LabelsProperty = DependencyProperty.Register(
            nameof(Labels), typeof(IList<string>), typeof(Axis));
        public static readonly DependencyProperty LabelFormatterProperty = DependencyProperty.Register(
            nameof(LabelFormatter), typeof(Func<double, string>), typeof(Axis));

        public string Title { get; set; } = "";
        public double MinValue { get; set; } = double.NaN;
        public double MaxValue { get; set; } = double.NaN;
        public Collection<AxisSection> Sections { get; } = new Collection<AxisSection>();
        public Separator Separator { get; set; } = new Separator();

        public IList<string>? Labels
        {
            get => (IList<string>?)GetValue(LabelsProperty);
            set => SetValue(LabelsProperty, value);
        }

        public Func<double, string>? LabelFormatter
        {
            get => (Func<double, string>?)GetValue(LabelFormatterProperty);
            set => SetValue(LabelFormatterProperty, value);
        }
    }

    public class CartesianChart : FrameworkElement
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register(
            nameof(Series), typeof(SeriesCollection), typeof(CartesianChart),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, (d, e) => ((CartesianChart)d).Watch(e.NewValue as SeriesCollection)));

        public CartesianChart()
        {
            // The axes live in plain lists, outside the element tree: hand them this chart's data
            // context so that their {Binding} labels and formatters resolve.
            DataContextChanged += (s, e) =>
            {
                foreach (Axis a in AxisX.Concat(AxisY))
                {
                    a.DataContext = DataContext;
                }
            };
        }

        public SeriesCollection Series
        {
            get => (SeriesCollection)GetValue(SeriesProperty);
            set => SetValue(SeriesProperty, value);
        }

        public Collection<Axis> AxisX { get; } = new Collection<Axis>();
        public Collection<Axis> AxisY { get; } = new Collection<Axis>();
        /// <summary>
        /// Stored but never read: this chart has no animations.
        /// </summary>
        public bool DisableAnimations { get; set; }

        // Redraw when a series or a value is added or removed, as the real chart does
        private void Watch(SeriesCollection? series)
        {
            if (series == null) return;
            series.CollectionChanged += (s, e) => { Watch(e.NewItems); InvalidateVisual(); };
            Watch(series);
        }

        private void Watch(IList? series)
        {
            foreach (Series s in series ?? new List<Series>())
            {
                if (s.Values is System.Collections.Specialized.INotifyCollectionChanged values)
                    values.CollectionChanged += (o, e) => InvalidateVisual();
            }
        }

        public void Update()
        {
            Update(false, false);
        }

        /// <summary>
        /// Both arguments are ignored; the call only schedules a redraw.
        /// </summary>
        public void Update(bool restartView, bool force)
        {
            InvalidateVisual();
        }

        // x and y of every point of one series: a ScatterPoint gives both, any other value is y at its index.
        private static IEnumerable<Point> PointsOf(Series s)
        {
            int i = 0;
            foreach (object v in s.Values)
            {
                yield return v is LiveCharts.Defaults.ScatterPoint p
                    ? new Point(p.X, p.Y)
                    : new Point(i, Convert.ToDouble(v, CultureInfo.InvariantCulture));
                i++;
            }
        }

        private static (double min, double max) Range(Axis? axis, IEnumerable<double> values)
        {
            double min = axis != null && !double.IsNaN(axis.MinValue) ? axis.MinValue : values.DefaultIfEmpty(0).Min();
            double max = axis != null && !double.IsNaN(axis.MaxValue) ? axis.MaxValue : values.DefaultIfEmpty(1).Max();
            return max > min ? (min, max) : (min - 1, min + 1);
        }

        protected override void OnRender(DrawingContext dc)
        {
            double w = ActualWidth, h = ActualHeight;
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(0, 0, w, h));
            if (Series == null || w < 2 || h < 2)
            {
                return;
            }
            var all = Series.Select(s => (s, pts: PointsOf(s).ToList())).ToList();
            var (xMin, xMax) = Range(AxisX.FirstOrDefault(), all.SelectMany(a => a.pts).Select(p => p.X));
            var typeface = new Typeface("Segoe UI");
            double dpi = VisualTreeHelper.GetDpi(this).PixelsPerDip;
            for (int axisIndex = 0; axisIndex < Math.Max(1, AxisY.Count); axisIndex++)
            {
                Axis? yAxis = AxisY.Count > axisIndex ? AxisY[axisIndex] : null;
                var onAxis = all.Where(a => a.s.ScalesYAt == axisIndex).ToList();
                var (yMin, yMax) = Range(yAxis, onAxis.SelectMany(a => a.pts).Select(p => p.Y));
                Point ToScreen(Point p) => new Point((p.X - xMin) / (xMax - xMin) * w, h - (p.Y - yMin) / (yMax - yMin) * h);
                if (yAxis != null)
                {
                    foreach (AxisSection sec in yAxis.Sections.Where(sec => sec.SectionWidth > 0))
                    {
                        Point a = ToScreen(new Point(xMin, sec.Value + sec.SectionWidth)), b = ToScreen(new Point(xMax, sec.Value));
                        // Sections always get a fixed faint white fill. In LiveCharts, AxisSection
                        // has its own fill and stroke.
                        dc.DrawRectangle(new SolidColorBrush(Color.FromArgb(40, 255, 255, 255)), null, new Rect(a, b));
                    }
                    // Each y axis shows a single label: its title followed by the top of its
                    // range. The Labels list and separators are never drawn, and the x axis gets
                    // no label.
                    string label = yAxis.LabelFormatter != null ? yAxis.LabelFormatter(yMax) : yMax.ToString("0.##", CultureInfo.InvariantCulture);
                    dc.DrawText(new FormattedText(yAxis.Title + " " + label, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, typeface, 10, Brushes.Gray, dpi), new Point(2 + axisIndex * 120, 2));
                }
                foreach (var (s, pts) in onAxis)
                {
                    Brush brush = s.Stroke ?? s.Fill ?? Brushes.CornflowerBlue;
                    var pen = new Pen(brush, Math.Max(1, s.StrokeThickness));
                    if (s is ScatterSeries sc)
                    {
                        foreach (Point p in pts)
                        {
                            // Every scatter point uses the minimum diameter, so
                            // MaxPointShapeDiameter has no effect.
                            dc.DrawEllipse(sc.Fill ?? brush, null, ToScreen(p), sc.MinPointShapeDiameter / 2, sc.MinPointShapeDiameter / 2);
                        }
                    }
                    else if (s is ColumnSeries)
                    {
                        double barWidth = w / Math.Max(1, pts.Count + 1);
                        foreach (Point p in pts)
                        {
                            Point top = ToScreen(p), bottom = ToScreen(new Point(p.X, Math.Max(yMin, 0)));
                            dc.DrawRectangle(s.Fill ?? brush, null, new Rect(top.X - barWidth / 2, Math.Min(top.Y, bottom.Y), barWidth * 0.8, Math.Abs(bottom.Y - top.Y)));
                        }
                    }
                    else
                    {
                        // Lines are straight segments between points. LineSmoothness and the point
                        // geometry are not drawn here, unlike in LiveCharts.
                        for (int i = 1; i < pts.Count; i++)
                        {
                            dc.DrawLine(pen, ToScreen(pts[i - 1]), ToScreen(pts[i]));
                        }
                    }
                }
            }
        }
    }
}
