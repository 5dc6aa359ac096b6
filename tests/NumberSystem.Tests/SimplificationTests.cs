/*
 * Checks simplification of roots, products and absolute values, order-independent product equality
 * and hashing, and denesting of a square root.
 */
using NumberSystem;

namespace NumberSystem.Tests;

public class SimplificationTests
{
    [Fact]
    public void Simplify_ReducesRootsProductsAndAbsoluteValues()
    {
        Assert.Equal(new Radical(2, 2), new Radical(6, 8).Simplify());
        // 2·√2·√2 = 2·2 = 4.
        Assert.Equal(new Rational(4), new NumberProduct(new Rational(2), new Radical(2), new Radical(2)).Simplify());
        Assert.Contains(new NumberProduct(Pi.Instance, new Rational(2)), new HashSet<NumberProduct> { new NumberProduct(new Rational(2), Pi.Instance) });
        Assert.Equal(new Rational(5), new AbsoluteValue(new Rational(-5)).Simplify());
    }

    [Fact]
    public void Sqrt_DenestsANestedRoot()
    {
        // 3 + 2√2 equals (1 + √2)², so its square root denests to √2 + 1.
        var radicand = new NumberSum(new Rational(3), new NumberProduct(new Rational(2), new Radical(2)));

        Assert.Equal("√2 + 1", SquareRootExpression.Sqrt(radicand).ToString());
    }
}
