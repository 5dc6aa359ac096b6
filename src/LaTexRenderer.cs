/*
 * Turns LaTeX strings into WPF Canvas elements. WpfMath parses the string and renders it to a
 * Geometry, which goes into a Path on a canvas sized to the geometry's bounds plus padding. If
 * parsing or rendering throws, or the geometry is empty, the raw text is shown in a measured
 * TextBlock instead. Render always returns a canvas, and TryRender builds the same canvases but
 * tells through its bool whether formula rendering succeeded. Inputs are normalized first: blank
 * LaTeX becomes "0", a non-positive font size becomes 24 and negative padding becomes 0.
 */
using System;
using WpfMath.Parsers;
using WpfMath.Rendering;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace NumberSystem
{
    public static class LaTexRenderer
    {
        private static readonly XamlMath.TexFormulaParser Parser = WpfTeXFormulaParser.Instance;
        private const string DefaultFontFamily = "Cambria Math";
        public static readonly Size InfiniteSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
        public static Canvas Render(string latex, double fontSize = 24, double padding = 4, Brush? foreground = null)
        {
            if (string.IsNullOrWhiteSpace(latex))
                latex = "0";
            if (fontSize <= 0) fontSize = 24;
            if (padding < 0) padding = 0;
            try
            {
                var formula = Parser.Parse(latex);
                var environment = WpfTeXEnvironment.Create(XamlMath.TexStyle.Display, fontSize);
                var geometry = formula.RenderToGeometry(environment, fontSize);
                if (geometry == null || geometry.IsEmpty())
                    return CreateTextCanvas(latex, fontSize, padding);

                // Offsetting by padding minus the bounds' left and top moves the geometry's corner
                // to (padding, padding). For example, bounds starting at (-2, 5) with padding 4
                // give an offset of (6, -1).
                var bounds = geometry.Bounds;
                var dx = padding - bounds.Left;
                var dy = padding - bounds.Top;

                var path = new Path
                {
                    Data = geometry,
                    Fill = foreground ?? Brushes.Black,
                    Stretch = Stretch.None,
                    SnapsToDevicePixels = false
                };
                Canvas.SetLeft(path, dx);
                Canvas.SetTop(path, dy);

                // Padding is added on both sides, and each side is kept at least 1 so the canvas
                // never collapses to zero size.
                var canvas = new Canvas
                {
                    Width = Math.Max(1, bounds.Width + padding * 2),
                    Height = Math.Max(1, bounds.Height + padding * 2),
                    ClipToBounds = false
                };
                canvas.Children.Add(path);
                return canvas;
            }
            catch (Exception)
            {
                // Any exception from parsing or rendering becomes a plain-text canvas instead of
                // propagating.
                return CreateTextCanvas(latex, fontSize, padding);
            }
        }

        public static bool TryRender(string latex, out Canvas canvas,
            double fontSize = 24, double padding = 4, Brush? foreground = null)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(latex))
                    latex = "0";
                if (fontSize <= 0) fontSize = 24;
                if (padding < 0) padding = 0;
                var formula = Parser.Parse(latex);
                var environment = WpfTeXEnvironment.Create(XamlMath.TexStyle.Display, fontSize);
                var geometry = formula.RenderToGeometry(environment, fontSize);
                if (geometry == null || geometry.IsEmpty())
                {
                    canvas = CreateTextCanvas(latex, fontSize, padding);
                    return false;
                }

                var bounds = geometry.Bounds;
                var dx = padding - bounds.Left;
                var dy = padding - bounds.Top;
                var path = new Path
                {
                    Data = geometry,
                    Fill = foreground ?? Brushes.Black,
                    Stretch = Stretch.None,
                    SnapsToDevicePixels = false
                };
                Canvas.SetLeft(path, dx);
                Canvas.SetTop(path, dy);
                canvas = new Canvas
                {
                    Width = Math.Max(1, bounds.Width + padding * 2),
                    Height = Math.Max(1, bounds.Height + padding * 2),
                    ClipToBounds = false
                };
                canvas.Children.Add(path);
                return true;
            }
            catch
            {
                // On failure a text canvas is still produced, so callers receive a usable element
                // together with false.
                canvas = CreateTextCanvas(latex ?? "0", fontSize, padding);
                return false;
            }
        }
        public static Canvas CreateTextCanvas(string text, double fontSize, double padding)
        {
            var canvas = new Canvas();
            var textBlock = CreateMeasuredText(text, fontSize, DefaultFontFamily);
            canvas.Children.Add(textBlock);
            Canvas.SetLeft(textBlock, padding);
            Canvas.SetTop(textBlock, padding);
            // Canvas does not size itself to its children, so the size is taken from the
            // TextBlock's DesiredSize, which CreateMeasuredText has already measured.
            canvas.Width = textBlock.DesiredSize.Width + padding * 2;
            canvas.Height = textBlock.DesiredSize.Height + padding * 2;
            return canvas;
        }
        public static TextBlock CreateMeasuredText(string text, double fontSize, string fontFamily = DefaultFontFamily)
        {
            var textBlock = new TextBlock
            {
                Text = text,
                FontSize = fontSize,
                FontFamily = new FontFamily(fontFamily),
                Foreground = Brushes.Black
            };
            // Measuring against an unbounded size fills DesiredSize with the text's natural width
            // and height, so callers can read it before any layout pass.
            textBlock.Measure(InfiniteSize);
            return textBlock;
        }
    }
}
