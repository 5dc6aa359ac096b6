// Stand-in for the WpfMath package, which the package registry here does not serve. It holds only
// what src/LaTexRenderer.cs calls, and does no TeX typesetting: a formula is drawn as the outline
// of its source text.
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using XamlMath;

namespace XamlMath
{
    public enum TexStyle
    {
        Display
    }

    public sealed class TexFormula
    {
        internal TexFormula(string source) => Source = source;

        internal string Source { get; }
    }

    public class TexFormulaParser
    {
        public TexFormula Parse(string value) => new TexFormula(value);
    }
}

namespace WpfMath.Parsers
{
    public static class WpfTeXFormulaParser
    {
        public static TexFormulaParser Instance { get; } = new TexFormulaParser();
    }
}

namespace WpfMath.Rendering
{
    public sealed class WpfTeXEnvironment
    {
        private WpfTeXEnvironment()
        {
        }

        public static WpfTeXEnvironment Create(TexStyle style, double scale) => new WpfTeXEnvironment();
    }

    public static class WpfTeXFormulaExtensions
    {
        public static Geometry RenderToGeometry(this TexFormula formula, WpfTeXEnvironment environment, double scale)
        {
            var text = new FormattedText(
                formula.Source,
                CultureInfo.InvariantCulture,
                FlowDirection.LeftToRight,
                new Typeface("Cambria Math"),
                scale,
                Brushes.Black,
                1.0);
            return text.BuildGeometry(new Point(0, 0));
        }
    }
}
