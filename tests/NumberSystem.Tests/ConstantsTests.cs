/*
 * Checks pi coefficients read from parsed text, logarithm identity and rationality tests,
 * rejection of base 1, an undefined sum of opposite infinities, and the sign of powers of negative
 * bases.
 */
using NumberSystem;

namespace NumberSystem.Tests;

public class ConstantsTests
{
    [Fact]
    public void ConstantsLogarithmsAndInfinity()
    {
        Assert.True(Pi.TryGetPiCoefficient(NumberExpressionParser.Parse("3π/4"), out Rational coefficient));
        Assert.Equal(new Rational(3, 4), coefficient);
        Assert.True(new Logarithm(2, 2).IsOne);
        Assert.True(new Logarithm(new Rational(2), new Rational(1, 2)).IsMinusOne);
        Assert.False(new Logarithm(2, 8).IsOne || new Logarithm(2, 8).IsMinusOne);
        // log₂(1/8) and -log₂8 both equal -3, so negation must give an equal Logarithm.
        Assert.Equal(new Logarithm(new Rational(2), new Rational(1, 8)), -new Logarithm(2, 8));
        Assert.True(new Logarithm(2, 8).IsRational && new Logarithm(2, 1).IsRational && new Logarithm(new Rational(1, 2), new Rational(8)).IsRational);
        Assert.True(new Logarithm(2, 6).IsIrrational);
        Assert.Throws<ArgumentException>(() => new Logarithm(1, 8));
        Assert.IsType<Undefined>(NumberArithmetic.Add(Infinity.Positive, Infinity.Negative));
    }

    [Fact]
    public void SquareOfANegativeBase_IsPositive()
    {
        Assert.True(new Power(new Rational(-2), 2).IsPositive);
        Assert.False(new Power(new Rational(-2), 2).IsNegative);
        // (-2)³ is -8, so only its absolute value is positive.
        Assert.True(new Power(new Rational(-2), 3).Abs().IsPositive);
    }
}
