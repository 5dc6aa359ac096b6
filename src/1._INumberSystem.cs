/*
 * Builds LaTeX fragments and WPF elements for showing numbers. It can place a label beside a
 * rendered formula, print decimals with up to four fractional digits, turn a value into a signed
 * term for joining sums, and put a negative value in parentheses as a factor. Exact INumberSystem
 * values are used when present, with a double as the fallback.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace NumberSystem
{
    public static class LaTeXHelper
    {
        private static readonly System.Globalization.CultureInfo Inv = System.Globalization.CultureInfo.InvariantCulture;

        public static FrameworkElement LabeledLaTeX(string label, string latex, double fontSize)
        {
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };

            if (!string.IsNullOrEmpty(label))
            {
                TextBlock tb = LaTexRenderer.CreateMeasuredText(label, fontSize, "Cambria Math");
                tb.VerticalAlignment = VerticalAlignment.Center;
                panel.Children.Add(tb);
            }

            Canvas canvas = LaTexRenderer.Render(latex, fontSize, 1);
            canvas.VerticalAlignment = VerticalAlignment.Center;
            panel.Children.Add(canvas);

            return panel;
        }

        /// <summary>
        /// Format 0.#### with the invariant culture rounds to at most four decimals, drops trailing
        /// zeros and always uses a dot, so 2.50 gives 2.5 and 1/3 gives 0.3333.
        /// </summary>
        public static string DecimalText(double value)
        {
            return value.ToString("0.####", Inv);
        }

        private static string ExactOrDoubleLaTeX(INumberSystem? exact, double approx)
        {
            return exact != null ? exact.ToLaTeX() : DecimalText(approx);
        }

        public static string SignedTermLaTeX(INumberSystem? exact, double approx)
        {
            if (exact != null)
            {
                // A zero term returns an empty string so it drops out of a sum. Otherwise the sign
                // becomes the operator before the magnitude, so -3 gives " - 3".
                if (exact.IsZero) return string.Empty;
                return exact.IsNegative ? " - " + exact.Negate().ToLaTeX() : " + " + exact.ToLaTeX();
            }
            // Doubles within 1e-12 of zero count as zero, so rounding noise does not print a term.
            if (Math.Abs(approx) < 1e-12) return string.Empty;
            return approx < 0 ? " - " + DecimalText(-approx) : " + " + DecimalText(approx);
        }

        public static string FactorLaTeX(INumberSystem value)
        {
            return value.IsNegative
                ? "\\left(" + value.ToLaTeX() + "\\right)"
                : value.ToLaTeX();
        }
    }
}
