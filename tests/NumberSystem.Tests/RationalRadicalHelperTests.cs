/*
 * Checks splitting a value into a rational part plus a rational multiple of one square root,
 * reading a sum as rational, squaring such a value and taking a modulus.
 */
using NumberSystem;

namespace NumberSystem.Tests;

public class RationalRadicalHelperTests
{
    [Fact]
    public void SplitSquareAndModulus()
    {
        Assert.True(RationalRadicalHelper.TrySplit(NumberExpressionParser.Parse("1+3√2"),
            out Rational rationalPart, out Rational coefficient, out Radical? radical));
        Assert.Equal(new Rational(1), rationalPart);
        Assert.Equal(new Rational(3), coefficient);
        Assert.Equal(new Radical(2), radical);
        // Each √4 counts as 2, so the rational part is 1 + 2 + 2 = 5.
        Assert.True(RationalRadicalHelper.TrySplit(new NumberSum(new INumberSystem[] { new Rational(1), new Radical(4), new Radical(4), Radical.Sqrt2 }),
            out rationalPart, out _, out _));
        Assert.Equal(new Rational(5), rationalPart);
        Assert.True(RationalRadicalHelper.TryGetRational(new NumberSum(new Rational(1), new Rational(-1)), out Rational rational));
        Assert.Equal(Rational.Zero, rational);
        // (1 + √2)² = 1 + 2√2 + 2.
        Assert.Equal("3 + 2√2", RationalRadicalHelper.Square(NumberExpressionParser.Parse("1+√2")).ToString());
        Assert.Equal(new Rational(5), RationalRadicalHelper.Modulus(new Rational(3), new Rational(4)));
    }
}
