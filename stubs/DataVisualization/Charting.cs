// Stand-in for the WPF Toolkit's charting (System.Windows.Controls.DataVisualization.Charting),
// which no package registry here serves. It holds only what Chart.xaml uses: a Chart that holds
// its series, and LineSeries that draw their items as a line scaled to their size.
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Media;

namespace System.Windows.Controls.DataVisualization.Charting
{
    /// <summary>
    /// A plain Grid, unlike the toolkit's Chart: it draws no axes or legend, and Title is never
    /// shown.
    /// </summary>
    public class Chart : Grid
    {
        public object Title { get; set; }
    }

    public class LineSeries : FrameworkElement
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource",
            typeof(IEnumerable), typeof(LineSeries), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object Title { get; set; }
        public string IndependentValuePath { get; set; }
        public string DependentValuePath { get; set; }

        /// <summary>
        /// Unlike the toolkit, this draws no axes or markers: X spans min to max, Y spans 0 to max,
        /// and Title sits at the line's end.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (ItemsSource == null) return;
            Point[] values = ItemsSource.Cast<object>()
                .Select(item => new Point(Value(item, IndependentValuePath), Value(item, DependentValuePath))).ToArray();
            if (values.Length < 2) return;
            double minX = values.Min(p => p.X), width = values.Max(p => p.X) - minX, height = values.Max(p => p.Y);
            if (width <= 0 || height <= 0) return;
            Point[] line = values.Select(p => new Point((p.X - minX) / width * ActualWidth, ActualHeight - p.Y / height * ActualHeight)).ToArray();

            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext context = geometry.Open())
            {
                context.BeginFigure(line[0], false, false);
                context.PolyLineTo(line.Skip(1).ToArray(), true, false);
            }
            drawingContext.DrawGeometry(null, new Pen(Brushes.SteelBlue, 2), geometry);
            FormattedText title = new FormattedText(Convert.ToString(Title), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 12, Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            drawingContext.DrawText(title, new Point(line[line.Length - 1].X - title.Width, line[line.Length - 1].Y));
        }

        static double Value(object item, string path)
        {
            return Convert.ToDouble(item.GetType().GetProperty(path).GetValue(item));
        }
    }
}
