/*
 * Provides the four operations on any INumberSystem pair by trying cases in a fixed order. First
 * come the null check, Undefined propagation and zero identities. Then come two Rationals, Radical
 * pairs for multiplication and division, and promotion of both operands to ComplexNumber when
 * either is complex. Anything else becomes a simplified NumberSum or NumberProduct. Subtraction
 * and division reduce to addition and multiplication through Negate and Reciprocal, and division
 * by zero throws.
 */
namespace NumberSystem;

public static class NumberArithmetic
{
    public static INumberSystem Add(INumberSystem a, INumberSystem b)
    {
        Check(a, b);
        if (a.IsUndefined || b.IsUndefined)
            return Undefined.Value;
        if (a.IsZero)
            return b;
        if (b.IsZero)
            return a;
        if (a is Rational x && b is Rational y)
            return x + y;
        if (a is ComplexNumber || b is ComplexNumber)
            return ToComplex(a).Add(ToComplex(b));
        // Simplifying a sum can leave zero or one terms; Collapse turns those into Rational.Zero
        // or the lone term.
        return Collapse(new NumberSum(a, b).Simplify());
    }

    public static INumberSystem Subtract(INumberSystem a, INumberSystem b)
    {
        Check(a, b);
        if (a.IsUndefined || b.IsUndefined)
            return Undefined.Value;
        if (b.IsZero)
            return a;
        if (a is Rational x && b is Rational y)
            return x - y;
        if (a is ComplexNumber || b is ComplexNumber)
            return ToComplex(a).Subtract(ToComplex(b));
        // A zero minuend is not short-circuited here; it reaches Add, whose zero check returns the
        // negated b.
        return Add(a, b.Negate());
    }

    public static INumberSystem Multiply(INumberSystem a, INumberSystem b)
    {
        Check(a, b);
        if (a.IsUndefined || b.IsUndefined)
            return Undefined.Value;
        // Infinity times zero is tested before the zero shortcut, so it yields Undefined instead
        // of 0.
        if (a.IsInfinity && b.IsZero || b.IsInfinity && a.IsZero)
            return Undefined.Value;
        if (a.IsZero || b.IsZero)
            return Rational.Zero;
        if (a is Rational x && b is Rational y)
            return x * y;
        if (a is Radical ra && b is Radical rb)
            return ra.Multiply(rb);
        if (a is ComplexNumber || b is ComplexNumber)
            return ToComplex(a).Multiply(ToComplex(b));
        return new NumberProduct(a, b).Simplify();
    }

    public static INumberSystem Divide(INumberSystem a, INumberSystem b)
    {
        Check(a, b);
        if (a.IsUndefined || b.IsUndefined)
            return Undefined.Value;
        // The zero divisor is tested before a zero dividend, so 0/0 throws as well.
        if (b.IsZero)
            throw new DivideByZeroException("0으로 나눌 수 없습니다.");
        if (a.IsZero)
            return Rational.Zero;
        if (a is Rational x && b is Rational y)
            return x / y;
        if (a is Radical ra && b is Radical rb)
            return ra.Divide(rb);
        if (a is ComplexNumber || b is ComplexNumber)
            return ToComplex(a).Divide(ToComplex(b));
        // For example, π / 2 becomes π · (1/2) through Reciprocal.
        return Multiply(a, Reciprocal(b));
    }

    /// <summary>
    /// Rationals invert exactly and a Power negates its exponent. A Radical is rebuilt from the
    /// reciprocal of its radicand with the same degree, and any other type is wrapped as value^−1.
    /// </summary>
    public static INumberSystem Reciprocal(INumberSystem value) => value switch
    {
        Rational x => Rational.One / x,
        Radical x => Radical.FromRational(x.RadicalDegree, new Rational(System.Numerics.BigInteger.One, x.Radicand)),
        NumberProduct x => x.Reciprocal(),
        Power x => new Power(x.Base, x.Exponent.Negate()),
        ComplexNumber x => x.Reciprocal(),
        _ => new Power(value, -1)
    };

    private static ComplexNumber ToComplex(INumberSystem value) => value as ComplexNumber ?? new ComplexNumber(value);
    private static INumberSystem Collapse(INumberSystem value) => value switch
    {
        NumberSum s when s.Terms.Count == 0 => Rational.Zero,
        NumberSum s when s.Terms.Count == 1 => s.Terms[0],
        _ => value
    };

    private static void Check(INumberSystem a, INumberSystem b)
    {
        if (a is null) throw new ArgumentNullException(nameof(a));
        if (b is null) throw new ArgumentNullException(nameof(b));
    }
}
