/*
 * Checks plain text and LaTeX output: signs, common denominators for sums and complex numbers, and
 * parentheses around negative, fractional or power bases.
 */
using NumberSystem;

namespace NumberSystem.Tests;

public class OutputTests
{
    [Fact]
    public void TextAndLaTeX_OfEachKind()
    {
        Assert.Equal("-3pi", NumberExpressionParser.Parse("-3π").ToString());
        var sum = new NumberSum(new INumberSystem[] { new Rational(1, 3), Pi.Instance, new NumberProduct(new Rational(2, 3), Pi.Instance) });
        // pi + 2/3 pi merges to 5/3 pi, and with 1/3 the shared denominator 3 gives (1 + 5pi)/3.
        Assert.Equal("(1 + 5pi)/3", sum.ToString(CommonDenominatorMode.SameDenominatorOnly));
        // 1/2 + 3/4 i over the common denominator 4 becomes (2 + 3i)/4.
        Assert.Equal("\\frac{2+3i}{4}", new ComplexNumber(new Rational(1, 2), new Rational(3, 4)).ToLaTeX());
        Assert.Equal("\\frac{2\\sqrt{2}+3i}{4}", new ComplexNumber(new NumberProduct(new Rational(1, 2), Radical.Sqrt2), new Rational(3, 4)).ToLaTeX());
        Assert.Equal("\\frac{-3i}{4}", new ComplexNumber(Rational.Zero, new Rational(-3, 4)).ToLaTeX());
        // The base -2 is parenthesized so the text does not read as -(2^2).
        Assert.Equal("(-2)^2", new Power(new Rational(-2), 2).ToString());
        Assert.Equal("-\\frac{3\\pi}{4}", Pi.ToLaTeX(new Rational(-3, 4)));
    }

    [Fact]
    public void NegativeTermsAndBases_KeepTheirSign()
    {
        Assert.Equal("1 - 2√2", NumberExpressionParser.Parse("1-2√2").ToString());
        Assert.Equal("\\left(-2\\right)^{2}", new Power(new Rational(-2), 2).ToLaTeX());
        Assert.Equal("(1/2)^3", new Power(new Rational(1, 2), 3).ToString());
        Assert.Equal("(2^3)^2", new Power(new Power(new Rational(2), 3), 2).ToString());
    }
}
