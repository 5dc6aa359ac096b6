/*
 * Checks complex multiplication, exact and floating moduli, principal square roots and conjugate
 * products, including that an irrational modulus stays a Radical.
 */
using NumberSystem;

namespace NumberSystem.Tests;

public class ComplexNumberTests
{
    [Fact]
    public void ComplexArithmetic_ModulusAndRoots()
    {
        // (1+2i)(3+4i) = 3 + 10i + 8i², and i² = -1 gives -5 + 10i.
        Assert.Equal("-5 + 10i", (new ComplexNumber(1, 2) * new ComplexNumber(3, 4)).ToString());
        Assert.Equal(new Rational(5), new ComplexNumber(3, 4).Abs());
        Assert.Equal(5.0, new ComplexNumber(3, 4).Magnitude);
        // (2+i)² = 4 + 4i - 1 = 3 + 4i.
        Assert.Equal("2 + i", ComplexNumber.ComplexSqrt(new ComplexNumber(3, 4)).ToLaTeX());
        Assert.Equal("2i", ComplexNumber.ComplexSqrt(new ComplexNumber(-4, 0)).ToString());
        Assert.Equal(new Rational(5), new ComplexNumber(1, 2).ConjugateProduct());
    }

    [Fact]
    public void ComplexSqrt_TakesTheSignOfTheImaginaryPart()
    {
        Assert.Equal("2 - i", ComplexNumber.ComplexSqrt(new ComplexNumber(3, -4)).ToLaTeX());
    }

    [Fact]
    public void Abs_KeepsAnIrrationalModulusExact()
    {
        Assert.Equal(new Radical(2), new ComplexNumber(1, 1).Abs());
    }
}
