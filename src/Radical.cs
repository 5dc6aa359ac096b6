/*
 * Represents the positive real root Radicand^(1/RadicalDegree) as a degree of at least 1 and a
 * positive integer radicand, and rewrites it into simpler exact forms. Simplify factors the
 * radicand, moves whole prime powers outside as a Rational coefficient and lowers the degree by
 * the gcd of the remaining exponents, returning a Rational, a Radical, or a NumberProduct of the
 * two. FromRational and Divide turn a fractional radicand into an integer radicand times
 * 1/denominator, so each Radical they build keeps an integer radicand, and negative square roots
 * come back as a ComplexNumber. Multiply and Divide first raise both operands to the LCM degree,
 * while the operators hand their work to NumberArithmetic.
 */
using System;
using System.Numerics;

namespace NumberSystem;

/// <summary>
/// 근호 표현. RadicalDegree차 근호 RadicalDegree√Radicand.
///
/// 예시로, √45은 45 = 3^2*5이고 근호 2차로 {5}^{1/2}*3*(3^2)^(1/2) = 3*sqrt{5}
/// √2 + √3은 더 이상 square-free 및 곱으로 인수분해할 수 없다.
/// </summary>
public sealed class Radical : INumberSystem, IEquatable<Radical>
{
    /// <summary>
    /// Shared √2, √3 and √5 instances, already in simplest form because 2, 3 and 5 are prime.
    /// </summary>
    public static Radical Sqrt2 { get; } = new(2, 2);
    public static Radical Sqrt3 { get; } = new(2, 3);
    public static Radical Sqrt5 { get; } = new(2, 5);

    public long RadicalDegree { get; private set; }
    public BigInteger Radicand { get; private set; }

    public TypeOfNumber Kind => TypeOfNumber.Radical;
    public NumberState State => NumberState.Normal;
    public bool IsInfinity => false;
    public bool IsUndefined => false;
    public bool IsExact => true;
    public bool IsZero => false;
    /// <summary>
    /// A radicand of 1 is 1 at any degree, so the degree is not checked.
    /// </summary>
    public bool IsOne => Radicand == BigInteger.One;
    public bool IsMinusOne => false;
    public bool IsPositive => true;
    public bool IsNegative => false;

    /// <summary>
    /// Decided by the degree alone: an unsimplified √4 reports false here until Simplify turns it
    /// into the Rational 2.
    /// </summary>
    public bool IsRational => RadicalDegree == 1;
    public bool IsIrrational => !IsRational;

    /// <summary>
    /// The parameterless form builds √2, not 0 or 1.
    /// </summary>
    public Radical() : this(2L, new BigInteger(2)) { }

    public Radical(int radicand)
        : this(2L, new BigInteger(radicand)) { }

    public Radical(long degree, int radicand)
        : this(degree, new BigInteger(radicand)) { }

    /// <summary>
    /// The other constructors all funnel here. Zero and negative radicands are rejected because a
    /// Radical is always a positive real, which is why IsZero, IsNegative and IsMinusOne are
    /// constant false.
    /// </summary>
    public Radical(long degree, BigInteger radicand)
    {
        if (degree < 1)
            throw new ArgumentException("근호의 차수는 1 이상이어야 합니다.", nameof(degree));
        if (radicand <= BigInteger.Zero)
            throw new ArgumentException("Radical의 radicand는 양의 정수여야 합니다. 0이나 음수는 Rational 또는 다른 표현으로 처리하십시오.", nameof(radicand));

        RadicalDegree = degree;
        Radicand = radicand;
    }

    /// <summary>
    /// 수학적 근호 단순화.
    /// 차수와 근호 내부 숫자 값은 변경될 수 있으나, 값을 잃지 않도록 계산함.
    ///
    /// x^(1/n) = y * z^(1/n)
    ///   y = 근호 밖으로 꺼낸 완전거듭제곱 부분
    ///   z = remaining radicand
    /// 이후 z의 소인수 지수와 n의 공약수로 차수를 줄임.
    /// </summary>
    public INumberSystem Simplify()
    {
        // A radicand of 1 is 1 at any degree, and degree 1 is the radicand itself, so both cases
        // leave the Radical type early.
        if (Radicand == BigInteger.One)
            return Rational.One;
        if (RadicalDegree == 1)
            return new Rational(Radicand);

        // Worked case √45: 45 = 3^2 * 5 gives outside 3 and inside 5, so the result is
        // NumberProduct(3, √5).
        ExtractPerfectPowers(Radicand, RadicalDegree, out var outside, out var inside);
        long degree = RadicalDegree;
        BigInteger remaining = inside;
        // A perfect power such as ∛64 leaves inside 1 and collapses to the Rational outside part,
        // here 4.
        if (remaining == BigInteger.One)
            return new Rational(outside);

        // The same locals are passed by value and as out targets; the inputs are copied before the
        // outputs are written. Example ⁶√8: extraction leaves 8 = 2^3, the gcd of 6 and 3 is 3,
        // giving √2.
        ReduceDegree(degree, remaining, out degree, out remaining);
        var reduced = new Radical(degree, remaining);
        if (outside == BigInteger.One)
            return reduced;
        return new NumberProduct(new Rational(outside), reduced);
    }

    /// <summary>
    /// Computes radicand^(1/degree) for a fractional radicand, returning Rational.Zero for zero and
    /// the radicand unchanged for degree 1.
    /// </summary>
    public static INumberSystem FromRational(long degree, Rational radicand)
    {
        if (radicand is null)
            throw new ArgumentNullException(nameof(radicand));
        if (degree < 1)
            throw new ArgumentException("근호의 차수는 1 이상이어야 합니다.", nameof(degree));

        if (radicand.IsZero)
            return Rational.Zero;
        if (degree == 1)
            return radicand;

        bool negative = radicand.IsNegative;

        // Even roots of a negative number are handled only for degree 2, as an imaginary part
        // built from the positive root; other even degrees throw NotSupportedException.
        if (negative && degree % 2 == 0)
        {
            if (degree != 2)
                throw new NotSupportedException("현재는 음수의 제곱근만 복소수 범위에서 지원합니다.");

            // (-a / b)^(1/2) = i * (a / b)^(1/2)
            var positiveRadicand = radicand.Negate(); // a / b
            var positiveRoot = FromRational(2, positiveRadicand); // √(a / b)

            return new ComplexNumber(Rational.Zero, positiveRoot); // i√(a / b)
        }

        // Odd degrees keep the sign outside: the root of the absolute value is taken and the
        // coefficient is negated afterwards.
        Rational r = negative ? radicand.Negate() : radicand;

        BigInteger num = r.Numerator;
        BigInteger den = r.Denominator;

        // Uses (n/d)^(1/k) = (n*d^(k-1))^(1/k) / d to get an integer radicand. Example √(1/2):
        // value = 1*2 = 2, result √2, coefficient 1/2. The checked cast throws OverflowException
        // when degree - 1 does not fit in an int.
        BigInteger value = num * Integer.Power(den, checked((int)(degree - 1)), out _);

        INumberSystem result = new Radical(degree, value).Simplify();
        Rational coefficient = new Rational(BigInteger.One, den);
        // Cube root of -8/27: value 8*27^2 = 5832 = 2^3*3^6 simplifies to the Rational 18, the
        // coefficient becomes -1/27, and the product -18/27 reduces to -2/3.
        if (negative)
            coefficient = coefficient.Negate();

        if (coefficient == Rational.One)
            return result;

        // A Rational result is folded into the coefficient; any other result is wrapped in a
        // NumberProduct with it.
        return result is Rational rr ? coefficient * rr : new NumberProduct(coefficient, result);
    }

    public static INumberSystem FromRational(Rational radicand)
        => FromRational(2, radicand);

    public static INumberSystem Sqrt(Rational value)
        => FromRational(2L, value);

    // 음수의 제곱근은, TypeOfNumber에 따른 값이 명확하게 처리되는 경우를 제외하고는,
    // 복소수로 표현되므로 ComplexNumber로 처리하여야 함.
    public static INumberSystem Sqrt(INumberSystem value)
    {
        if (value is null)
            throw new ArgumentNullException(nameof(value));

        // The value is simplified first so the rational check below sees its reduced form; a value
        // that is not recognised as rational throws NotSupportedException.
        value = value.Simplify();

        if (value.IsUndefined || value.IsInfinity)
            throw new ArgumentException(
                "제곱근을 계산할 수 없는 값입니다.",
                nameof(value));

        if (RationalRadicalHelper.TryGetRational(
            value,
            out var rational))
        {
            return Sqrt(rational);
        }

        throw new NotSupportedException(
            "현재 " + value.GetType().Name + " 형식의 제곱근은 지원하지 않습니다.");
    }

    /// <summary>
    /// Unlike the Rational overload, a negative BigInteger throws ArithmeticException instead of
    /// producing a ComplexNumber.
    /// </summary>
    public static INumberSystem Sqrt(BigInteger value)
    {
        if (value == BigInteger.Zero)
            return Rational.Zero;

        if (value < BigInteger.Zero)
            throw new ArithmeticException(
                "음수의 제곱근은 실수 범위에서 정의되지 않습니다.");

        return new Radical(2, value).Simplify();
    }

    public static INumberSystem Sqrt(int value) => Sqrt((BigInteger)value);

    /// <summary>
    /// A square root doubles the degree: ∛5 becomes ⁶√5, and √16 becomes ⁴√16, which Simplify
    /// reduces to 2. The checked multiplication throws when the doubled degree exceeds the long
    /// range.
    /// </summary>
    public INumberSystem Sqrt()
    {
        return new Radical(
            checked(RadicalDegree * 2),
            Radicand)
            .Simplify();
    }

    /// <summary>
    /// Negation cannot stay a Radical because the radicand must be positive, so it is expressed as
    /// -1 times this value; Abs returns the same instance for the same reason.
    /// </summary>
    public INumberSystem Negate() => new NumberProduct(new Rational(-1), this);
    public INumberSystem Abs() => this;

    public Rational ToRational()
    {
        if (!IsRational)
            throw new InvalidOperationException(
                "Radical의 차수가 1인 경우에만 Rational로 변환할 수 있습니다. 먼저 Simplify()를 사용하십시오.");

        return new Rational(Radicand);
    }

    public bool TryToRational(out Rational result)
    {
        if (IsRational)
        {
            result = ToRational();
            return true;
        }

        // On failure the out value is Rational.Zero, which is not a root of anything here.
        result = Rational.Zero;
        return false;
    }

    /// <summary>
    /// A floating-point approximation; large radicands lose precision in the conversion to double.
    /// </summary>
    public double ToDouble()
        => Math.Pow((double)Radicand, 1.0 / RadicalDegree);


    // 일반 index 제곱근끼리의 곱은 일반화된 근호를 사용하지 않고는
    // LCM(Index1, Index2)와 같은 근호로 열지 못함.
    // 근호를 곱하거나 나누려면 먼저 최소공배수 지수로 맞춘 뒤 계산해야 함.
    public INumberSystem Multiply(Radical other)
    {
        if (other is null)
            throw new ArgumentNullException(nameof(other));

        // Example √2 * ∛3: LCM 6, exponents 3 and 2, 2^3 * 3^2 = 72, giving ⁶√72, which Simplify
        // leaves as is since no exponent reaches 6 and gcd(6, 3, 2) is 1.
        long degree = Integer.LCM(
        RadicalDegree,
        other.RadicalDegree);

        long exponent1 = degree / RadicalDegree;

        long exponent2 = degree / other.RadicalDegree;

        BigInteger value1 = Integer.Power(Radicand, checked((int)exponent1), out _);
        BigInteger value2 = Integer.Power(other.Radicand, checked((int)exponent2), out _);

        BigInteger value = value1 * value2;


        return new Radical(degree, value).Simplify();
    }

    /// <summary>
    /// Aligns both roots to the LCM degree as Multiply does, then lets FromRational clear the
    /// denominator. Example √2 / √3: the radicand 2/3 becomes √6 with coefficient 1/3.
    /// </summary>
    public INumberSystem Divide(Radical other)
    {
        if (other is null)
            throw new ArgumentNullException(nameof(other));

        long degree = Integer.LCM(
            RadicalDegree,
            other.RadicalDegree);

        long exponent1 = degree / RadicalDegree;
        long exponent2 = degree / other.RadicalDegree;

        BigInteger value1 =
            Integer.Power(
                Radicand,
                checked((int)exponent1),
                out _);

        BigInteger value2 =
            Integer.Power(
                other.Radicand,
                checked((int)exponent2),
                out _);

        return FromRational(
            degree,
            new Rational(value1, value2));
    }

    /// <summary>
    /// Normalize <paramref name="value"/> ^ (1 / <paramref name="degree"/>) as:
    /// outside * inside^(1 / degree)
    /// </summary>
    private static void ExtractPerfectPowers(
        BigInteger value,
        long degree,
        out BigInteger outside,
        out BigInteger inside)
    {
        // Each prime exponent e is split as e = q*degree + r: p^q goes outside and p^r stays
        // inside. A degree of 1 or less puts the whole value outside.
        outside = BigInteger.One;
        inside = BigInteger.One;

        if (degree <= 1)
        {
            outside = value;
            return;
        }

        var factors = Integer.Factorize(value);

        foreach (var pair in factors)
        {
            BigInteger prime = pair.Key;
            int exponent = pair.Value;

            long quotient = exponent / degree;
            long remainder = exponent % degree;

            if (quotient > 0)
            {
                outside *= Integer.Power(
                    prime,
                    checked((int)quotient),
                    out _);
            }

            if (remainder > 0)
            {
                inside *= Integer.Power(
                    prime,
                    checked((int)remainder),
                    out _);
            }
        }
    }

    /// <summary>
    /// Divides the degree and every prime exponent by their common gcd, which keeps the value since
    /// (p^e)^(1/n) = (p^(e/g))^(1/(n/g)). In Simplify it receives the inside part from
    /// ExtractPerfectPowers, whose exponents are already below the degree.
    /// </summary>
    private static void ReduceDegree(
        long degree,
        BigInteger radicand,
        out long reducedDegree,
        out BigInteger reducedRadicand)
    {
        reducedDegree = degree;
        reducedRadicand = radicand;

        if (degree <= 1)
            return;

        if (radicand == BigInteger.One)
            return;

        var factors = Integer.Factorize(radicand);

        if (factors.Count == 0)
            return;

        long common = degree;

        foreach (var pair in factors)
        {
            common = Integer.GCD(common, pair.Value);
        }

        // A gcd of 1 means no reduction is possible, and the inputs are returned unchanged.
        if (common <= 1)
            return;

        reducedDegree = degree / common;
        reducedRadicand = BigInteger.One;

        foreach (var pair in factors)
        {
            long exponent = pair.Value / common;

            reducedRadicand *= Integer.Power(
                pair.Key,
                checked((int)exponent),
                out _);
        }
    }

    /// <summary>
    /// Degree 1 prints the bare integer and degree 2 omits the index; higher degrees show the index
    /// as superscript digits before the root sign.
    /// </summary>
    public override string ToString()
    {
        if (RadicalDegree == 1)
            return Radicand.ToString();

        if (Radicand == BigInteger.One)
            return "1";

        if (RadicalDegree == 2)
            return $"√{Radicand}";

        return $"{ToSuperscript(RadicalDegree)}√{Radicand}";
    }

    public string ToLaTeX()
    {
        if (RadicalDegree == 1)
            return Radicand.ToString();

        if (Radicand == BigInteger.One)
            return "1";

        // Doubled braces in the interpolated strings emit literal LaTeX braces.
        return RadicalDegree == 2
            ? $@"\sqrt{{{Radicand}}}"
            : $@"\sqrt[{RadicalDegree}]{{{Radicand}}}";
    }

    public System.Windows.Controls.Canvas ToCanvas(
        double fontSize = 24,
        double padding = 4)
        => LaTexRenderer.Render(
            ToLaTeX(),
            fontSize,
            padding,
            null);

    /// <summary>
    /// Maps each character of the decimal text to the character at the same position in the
    /// superscript set; characters outside 0-9 and '-' are copied unchanged.
    /// </summary>
    private static string ToSuperscript(long value)
    {
        const string digits = "⁰¹²³⁴⁵⁶⁷⁸⁹⁻";

        string s = value.ToString();
        var sb = new System.Text.StringBuilder(s.Length);

        foreach (char c in s)
        {
            int d = "0123456789-".IndexOf(c);

            sb.Append(
                d >= 0
                    ? digits[d]
                    : c);
        }

        return sb.ToString();
    }

    /// <summary>
    /// Equality is structural, not numeric: √4 differs from Radical(1, 2), and ⁴√4 differs from √2,
    /// unless both sides are simplified to the same form first.
    /// </summary>
    public bool Equals(Radical other)
    {
        return other is not null
            && RadicalDegree == other.RadicalDegree
            && Radicand == other.Radicand;
    }
    public override bool Equals(object obj)
        => Equals(obj as Radical);

    public override int GetHashCode()
        => HashCode.Combine(RadicalDegree, Radicand);

    public static bool operator ==(Radical left, Radical right)
        => ReferenceEquals(left, right)
           || (left is not null
               && right is not null
               && left.Equals(right));

    public static bool operator !=(Radical left, Radical right)
        => !(left == right);

    /// <summary>
    /// The binary operators defer to NumberArithmetic, so their results may be of any INumberSystem
    /// kind.
    /// </summary>
    public static INumberSystem operator +(Radical a, Radical b)
    => NumberArithmetic.Add(a, b);

    public static INumberSystem operator -(Radical a, Radical b)
    => NumberArithmetic.Subtract(a, b);

    public static INumberSystem operator *(Radical a, Radical b)
    => NumberArithmetic.Multiply(a, b);

    public static INumberSystem operator /(Radical a, Radical b)
    => NumberArithmetic.Divide(a, b);

    public static INumberSystem operator +(Radical a, Rational b)
     => NumberArithmetic.Add(a, b);

    public static INumberSystem operator +(Rational a, Radical b)
     => NumberArithmetic.Add(a, b);

    public static INumberSystem operator -(Radical a, Rational b)
     => NumberArithmetic.Subtract(a, b);

    public static INumberSystem operator -(Rational a, Radical b)
     => NumberArithmetic.Subtract(a, b);

    public static INumberSystem operator *(Radical a, Rational b)
    => NumberArithmetic.Multiply(a, b);

    public static INumberSystem operator *(Rational a, Radical b)
    => NumberArithmetic.Multiply(a, b);

    public static INumberSystem operator /(Radical a, Rational b)
        => NumberArithmetic.Divide(a, b);

    public static INumberSystem operator /(Rational a, Radical b)
        => NumberArithmetic.Divide(a, b);

    public static INumberSystem operator -(Radical a)
        => a.Negate();
}
