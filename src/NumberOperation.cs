/*
 * Offers a second set of arithmetic entry points beside NumberArithmetic, with different edge
 * handling. Undefined operands throw ArithmeticException, and addition and multiplication have no
 * zero shortcuts. Division by zero yields an infinity or Undefined instead of throwing. Two
 * Rationals are computed directly, and a ComplexNumber on either side promotes the other operand.
 * Anything else becomes a simplified NumberSum or NumberProduct.
 */
namespace NumberSystem;

public static class NumberOperation
{
    private static void Validate(INumberSystem left, INumberSystem right)
    {
        ArgumentNullException.ThrowIfNull(left);
        ArgumentNullException.ThrowIfNull(right);

        // The test is by type, so values whose IsUndefined is true but are not the Undefined type
        // pass.
        if (left is Undefined || right is Undefined)
            throw new ArithmeticException("정의되지 않은 값은 일반 사칙연산을 수행할 수 없습니다.");
    }

    public static INumberSystem Add(INumberSystem left, INumberSystem right)
    {
        Validate(left, right);

        if (left is Rational l && right is Rational r)
            return l.Add(r);

        // The left operand is checked first, so for two ComplexNumbers the left one's method is
        // used.
        if (left is ComplexNumber cl)
            return cl.Add(ToComplex(right));

        if (right is ComplexNumber cr)
            return ToComplex(left).Add(cr);

        return new NumberSum(new INumberSystem[] { left, right }).Simplify();
    }

    public static INumberSystem Subtract(INumberSystem left, INumberSystem right)
    {
        Validate(left, right);

        if (left is Rational l && right is Rational r)
            return l.Subtract(r);

        if (left is ComplexNumber cl)
            return cl.Subtract(ToComplex(right));

        if (right is ComplexNumber cr)
            return ToComplex(left).Subtract(cr);

        // Other differences become addition of the negation, e.g. π − √2 becomes π + Negate(√2).
        return Add(left, Negate(right));
    }

    public static INumberSystem Multiply(INumberSystem left, INumberSystem right)
    {
        Validate(left, right);

        if (left is Rational l && right is Rational r)
            return l.Multiply(r);

        if (left is ComplexNumber cl)
            return cl.Multiply(ToComplex(right));

        if (right is ComplexNumber cr)
            return ToComplex(left).Multiply(cr);

        return new NumberProduct(left, right).Simplify();
    }

    public static INumberSystem Divide(INumberSystem left, INumberSystem right)
    {
        Validate(left, right);

        // A zero divisor is judged by the dividend's sign: 0/0 is Undefined, 3/0 is positive
        // infinity and −3/0 is negative infinity.
        if (right.IsZero)
        {
            if (left.IsZero)
                return Undefined.Value;
            if (left.IsPositive)
                return Infinity.Positive;
            if (left.IsNegative)
                return Infinity.Negative;
            // A dividend that reports neither zero, positive nor negative throws instead.
            throw new DivideByZeroException("0으로 나눌 수 없습니다.");
        }

        if (left is Rational l && right is Rational r)
            return l.Divide(r);

        if (left is ComplexNumber cl)
            return cl.Divide(ToComplex(right));

        if (right is ComplexNumber cr)
            return ToComplex(left).Divide(cr);

        // Other quotients become left times right raised to −1, then simplified.
        return new NumberProduct(left, new Power(right, -1)).Simplify();
    }

    public static INumberSystem Negate(INumberSystem value)
    {
        if (value is null)
            throw new ArgumentNullException(nameof(value));

        if (value is Rational x)
            return x.Negate();
        if (value is NumberProduct p)
            return p.Negate().Simplify();
        if (value is NumberSum s)
            return s.Negate().Simplify();
        if (value is ComplexNumber c)
            return c.Negate();
        if (value is E e)
            return e.Negate();

        // Types without their own negation are multiplied by −1 and simplified.
        return new NumberProduct(new Rational(-1), value).Simplify();
    }

    public static INumberSystem Simplify(INumberSystem value)
    {
        ArgumentNullException.ThrowIfNull(value);

        if (value is NumberProduct p)
            return p.Simplify();

        if (value is NumberSum s)
            return s.Simplify();

        if (value is SquareRootExpression sr)
            return sr.Simplify();

        // Types other than the three listed are returned unchanged.
        return value;
    }

    public static INumberSystem Reciprocal(INumberSystem value)
    {
        if (value is Rational r)
            return r.Reciprocal();

        if (value is NumberProduct p)
            return p.Reciprocal();

        // Other values become a Power with a Rational −1 exponent.
        return new Power(value, new Rational(-1));
    }

    private static ComplexNumber ToComplex(INumberSystem value)
    {
        if (value is ComplexNumber c)
            return c;

        // A non-complex value is passed with Rational.Zero as the second constructor argument.
        return new ComplexNumber(value, Rational.Zero);
    }
}
