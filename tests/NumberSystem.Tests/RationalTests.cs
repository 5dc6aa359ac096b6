/*
 * Checks rational helpers: gcd, rational square and odd nth roots, repeating decimals, floor
 * integer part and negative powers.
 */
using System.Numerics;
using NumberSystem;

namespace NumberSystem.Tests;

public class RationalTests
{
    [Fact]
    public void RationalTools()
    {
        Assert.Equal(new Rational(2, 9), Rational.RationalGCD(new Rational(2, 3), new Rational(4, 9)));
        Assert.True(Rational.TryRationalSquareRoot(new Rational(9, 4), out Rational root));
        Assert.Equal(new Rational(3, 2), root);
        Assert.True(new Rational(1, 6).IsRepeatingDecimal());
        // -7/2 is -3.5, and the expected -4 shows IntegerPart rounds down, not toward zero.
        Assert.Equal(new BigInteger(-4), new Rational(-7, 2).IntegerPart);
        // (-2/3)^-3 is (-3/2)^3 = -27/8.
        Assert.Equal(new Rational(-27, 8), new Rational(-2, 3).PowerFraction(-3));
    }

    [Fact]
    public void OddRootOfANegative_IsNegative()
    {
        Assert.True(Rational.TryRationalNthRoot(new Rational(-8, 27), 3, out Rational root));
        Assert.Equal(new Rational(-2, 3), root);
    }
}
