/*
 * Checks that exact arithmetic merges like terms for products of roots, sums of roots, pi
 * multiples in either order and conjugate products.
 */
using NumberSystem;

namespace NumberSystem.Tests;

public class ArithmeticTests
{
    [Fact]
    public void ExactArithmetic_MergesLikeTerms()
    {
        Assert.Equal(new Radical(6), Radical.Sqrt2 * Radical.Sqrt3);
        // √12 is 2√3 and √27 is 3√3, so the sum is 5√3.
        Assert.Equal("5√3", (Radical.Sqrt(12) + Radical.Sqrt(27)).ToString());
        Assert.Equal("4pi", (Pi.Instance + 3 * Pi.Instance).ToString());
        Assert.Equal("4pi", (3 * Pi.Instance + Pi.Instance).ToString());
        Assert.Equal("1", ((INumberSystem.Sqrt2 + 1) * (INumberSystem.Sqrt2 - 1)).ToString());
        Assert.Equal("5√2", (INumberSystem.Sqrt2 + 3 * INumberSystem.Sqrt2 + INumberSystem.Sqrt2).ToString());
    }
}
