/*
 * Checks that nonzero over zero gives a signed infinity, 0/0 and infinity times zero are
 * undefined, and adding the undefined value throws.
 */
using NumberSystem;

namespace NumberSystem.Tests;

public class ExtendedArithmeticTests
{
    [Fact]
    public void DivisionByZero_GivesInfinityOrUndefined()
    {
        Assert.Equal(Infinity.Positive, NumberOperation.Divide(Rational.One, Rational.Zero));
        Assert.Equal(Infinity.Negative, NumberOperation.Divide(Rational.MinusOne, Rational.Zero));
        // The int operands are converted so NumberValue's division operator runs.
        Assert.IsType<Undefined>(((NumberValue)0 / (NumberValue)0).Value);
        Assert.IsType<Undefined>(new NumberProduct(Infinity.Positive, Rational.Zero).Simplify());
    }

    [Fact]
    public void UndefinedOperand_Throws()
    {
        Assert.Throws<ArithmeticException>(() => NumberOperation.Add(Undefined.Value, Rational.One));
    }
}
