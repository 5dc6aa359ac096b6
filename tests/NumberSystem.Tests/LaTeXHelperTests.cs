/*
 * Checks decimal rounding to four places, signed term text with a zero term giving nothing, and a
 * negative factor wrapped in parentheses.
 */
using NumberSystem;

namespace NumberSystem.Tests;

public class LaTeXHelperTests
{
    [Fact]
    public void TextHelpers()
    {
        Assert.Equal("1.2346", LaTeXHelper.DecimalText(1.23456));
        Assert.Equal(" - 3", LaTeXHelper.SignedTermLaTeX(new Rational(-3), 0));
        Assert.Equal("", LaTeXHelper.SignedTermLaTeX(Rational.Zero, 0));
        Assert.Equal("\\left(-2\\right)", LaTeXHelper.FactorLaTeX(new Rational(-2)));
    }
}
