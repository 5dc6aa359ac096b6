/*
 * Exact rational numbers kept in normalized form: Numerator and Denominator hold magnitudes with
 * no common factor, Sign carries -1, 0 or 1, and zero is stored as 0/1. The public BigInteger
 * constructor does the normalization and the arithmetic methods create their results through it,
 * so results come back reduced; SignedNumerator recombines sign and magnitude for
 * cross-multiplication. Decimal and double inputs are read through the bit layout of
 * System.Decimal. Besides field arithmetic the class offers integer powers, floor and fractional
 * parts, GCD and LCM of rationals, exact square and n-th roots, and text or LaTeX output.
 */
using System;
using System.Numerics;
using System.Windows.Controls;

namespace NumberSystem;

/// <summary>
/// 유리수. 분자와 분모는 언제나 정수이며,
/// 반드시 서로소(GCD = 1)인 상태로 정규화됨.
/// </summary>
public sealed class Rational : INumberSystem, IComparable<Rational>, IEquatable<Rational>
{
    /// <summary>
    /// Built with the private constructor that skips normalization; the values passed are already
    /// reduced and non-negative.
    /// </summary>
    public static readonly Rational Zero = new Rational(BigInteger.Zero, BigInteger.One, true);
    public static readonly Rational One = new Rational(BigInteger.One, BigInteger.One, true);
    /// <summary>
    /// Goes through the public constructor so that Sign becomes -1.
    /// </summary>
    public static readonly Rational MinusOne = new Rational(-1);

    public BigInteger Numerator { get; private set; }
    public BigInteger Denominator { get; private set; }
    public int Sign { get; private set; }
    public BigInteger SignedNumerator => Sign < 0 ? -Numerator : Numerator;

    public TypeOfNumber Kind => TypeOfNumber.Rational;
    public NumberState State => NumberState.Normal;

    public bool IsInfinity => false;
    public bool IsUndefined => false;
    public bool IsZero => Numerator.IsZero;
    /// <summary>
    /// Structural comparison against One; IsMinusOne builds a new negated One on every call.
    /// </summary>
    public bool IsOne => this == One;
    public bool IsMinusOne => this == -One;
    public bool IsExact => true;
    public bool IsPositive => Sign > 0;
    public bool IsNegative => Sign < 0;
    /// <summary>
    /// Zero is excluded even though it is stored as 0/1.
    /// </summary>
    public bool IsInteger => !IsZero && Denominator == BigInteger.One;
    /// <summary>
    /// Compares magnitudes, so -1/2 is proper while -3/2 and 4/1 are improper.
    /// </summary>
    public bool IsProperFraction => !IsZero && Numerator < Denominator;
    public bool IsImproperFraction => !IsZero && Numerator >= Denominator;

    /// <summary>
    /// The parameterless form yields 1, not 0.
    /// </summary>
    public Rational() : this(BigInteger.One, BigInteger.One) { }

    public Rational(int value)
        : this((BigInteger)value, BigInteger.One) { }

    public Rational(long value)
        : this((BigInteger)value, BigInteger.One) { }

    public Rational(BigInteger value)
        : this(value, BigInteger.One) { }

    public Rational(int numerator, int denominator)
        : this((BigInteger)numerator, (BigInteger)denominator) { }

    public Rational(long numerator, long denominator)
        : this((BigInteger)numerator, (BigInteger)denominator) { }

    public Rational(BigInteger numerator, BigInteger denominator)
    {
        if (denominator.IsZero)
            throw new DivideByZeroException(
                "Rational의 분모는 0이 될 수 없습니다. 무한대는 Infinity를 사용하십시오.");

        if (numerator.IsZero)
        {
            Numerator = BigInteger.Zero;
            Denominator = BigInteger.One;
            Sign = 0;
        }
        else
        {
            // The sign is taken from both arguments before the magnitudes are stored, so 3/-6 gets
            // Sign -1 and, after reduction, magnitude 1/2.
            Sign = (numerator.Sign < 0 ? -1 : 1) * (denominator.Sign < 0 ? -1 : 1);
            Numerator = BigInteger.Abs(numerator);
            Denominator = BigInteger.Abs(denominator);

            SimplifyInPlace();
        }
    }

    /// <summary>
    /// Trusts its arguments: it neither reduces them nor reads the numerator's sign, and sets Sign
    /// to 1 for any nonzero numerator; here it only builds 0/1 and 1/1.
    /// </summary>
    private Rational(BigInteger numerator, BigInteger denominator, bool normalized)
    {
        Numerator = numerator;
        Denominator = denominator;
        Sign = numerator.IsZero ? 0 : 1;
    }

    public Rational(decimal value)
        : this(FromDecimal(value)) { }

    /// <summary>
    /// The double is converted to decimal first, so 0.1 becomes 0.1m and then 1/10; values
    /// Convert.ToDecimal cannot represent make it throw OverflowException.
    /// </summary>
    public Rational(double value)
        : this(FromDecimal(Convert.ToDecimal(value))) { }

    /// <summary>
    /// Copies an already normalized instance; the decimal and double constructors use it to adopt
    /// the result of FromDecimal.
    /// </summary>
    private Rational(Rational other)
    {
        Numerator = other.Numerator;
        Denominator = other.Denominator;
        Sign = other.Sign;
    }

    public Rational(Rational numerator, Rational denominator)
    {
        if (numerator is null)
            throw new ArgumentNullException(nameof(numerator));

        if (denominator is null)
            throw new ArgumentNullException(nameof(denominator));

        if (denominator.IsZero)
            throw new DivideByZeroException(
                "0으로 나눌 수 없습니다.");

        Rational result = numerator.Divide(denominator);

        Numerator = result.Numerator;
        Denominator = result.Denominator;
        Sign = result.Sign;
    }

    public static implicit operator Rational(int value) => new Rational(value);
    public static implicit operator Rational(long value) => new Rational(value);
    public static implicit operator Rational(decimal value) => new Rational(value);
    public static implicit operator Rational(double value) => new Rational(value);

    /// <summary>
    /// System.Decimal stores a 96-bit integer in the first three words and a sign bit and
    /// power-of-ten scale in the fourth. Example 1.25m: integer 125, scale 2, so 125/100 reduces to
    /// 5/4.
    /// </summary>
    private static Rational FromDecimal(decimal value)
    {
        int[] b = decimal.GetBits(value);

        // Casting each word to uint first keeps a set top bit from sign-extending into the
        // BigInteger.
        BigInteger lo = (uint)b[0];
        BigInteger mid = (uint)b[1];
        BigInteger hi = (uint)b[2];

        BigInteger num = lo | (mid << 32) | (hi << 64);

        bool negative = (b[3] & 0x80000000) != 0;
        if (negative) num = -num;

        int scale = (b[3] >> 16) & 0xFF;
        BigInteger den = Pow10(scale);

        return new Rational(num, den);
    }

    private static BigInteger Pow10(int n)
    {
        BigInteger result = BigInteger.One;
        for (int i = 0; i < n; i++)
            result *= 10;
        return result;
    }

    public INumberSystem Simplify() => Simplified();

    /// <summary>
    /// Reduces this instance in place and returns it rather than a copy; since the public
    /// constructors already reduce, the call usually changes nothing.
    /// </summary>
    public Rational Simplified()
    {
        SimplifyInPlace();
        return this;
    }

    private void SimplifyInPlace()
    {
        if (Numerator.IsZero)
        {
            Numerator = BigInteger.Zero;
            Denominator = BigInteger.One;
            return;
        }

        if (Denominator < 0)
        {
            Numerator = -Numerator;
            Denominator = -Denominator;
        }

        // Example 6/4: gcd 2 gives 3/2. Sign is stored separately and is not changed here.
        BigInteger gcd = BigInteger.GreatestCommonDivisor(
            BigInteger.Abs(Numerator),
            BigInteger.Abs(Denominator));

        if (gcd > BigInteger.One)
        {
            Numerator /= gcd;
            Denominator /= gcd;
        }
    }


    INumberSystem INumberSystem.Negate() => Negate();

    /// <summary>
    /// The magnitude is passed with the opposite sign so the constructor recomputes Sign: -2/3
    /// becomes 2/3 and 2/3 becomes -2/3.
    /// </summary>
    public Rational Negate()
    {
        if (IsZero)
            return Zero;

        return new Rational(
            Sign < 0 ? Numerator : -Numerator,
            Denominator);
    }

    public Rational Abs() => IsNegative ? Negate() : this;

    INumberSystem INumberSystem.Abs() => Abs();

    public Rational Reciprocal()
    {
        if (IsZero)
            throw new DivideByZeroException("0의 역수는 Rational로 정의되지 않습니다.");

        // Multiplying the denominator by Sign carries the sign across: -2/3 gives -3/2.
        return new Rational(Sign * Denominator, Numerator);
    }

    public Rational Add(Rational other)
    {
        if (other is null)
            throw new ArgumentNullException(nameof(other));

        // A zero operand makes the method return the other instance itself, not a copy.
        if (IsZero) return other;
        if (other.IsZero) return this;

        // Example 1/6 + 1/4: common denominator 12, numerators 2 and 3, sum 5/12; the constructor
        // then reduces the sum if needed.
        BigInteger commonDen = Integer.LCM(Denominator, other.Denominator);
        BigInteger thisNum = SignedNumerator * (commonDen / Denominator);
        BigInteger otherNum = other.SignedNumerator * (commonDen / other.Denominator);

        return new Rational(thisNum + otherNum, commonDen);
    }

    public Rational Subtract(Rational other)
    {
        if (other is null)
            throw new ArgumentNullException(nameof(other));

        return Add(other.Negate());
    }

    public Rational Multiply(Rational other)
    {
        if (other is null)
            throw new ArgumentNullException(nameof(other));

        if (IsZero || other.IsZero)
            return Zero;

        // SignedNumerator puts the sign into the product and the constructor reduces it, e.g. 2/3
        // * 3/4 = 6/12 = 1/2.
        BigInteger num = SignedNumerator * other.SignedNumerator;
        BigInteger den = Denominator * other.Denominator;
        return new Rational(num, den);
    }

    public Rational Divide(Rational other)
    {
        if (other is null)
            throw new ArgumentNullException(nameof(other));

        if (other.IsZero)
            throw new DivideByZeroException(
                "0으로 나눌 수 없습니다. 결과는 NumberArithmetic에서 Infinity로 처리하십시오.");

        return Multiply(other.Reciprocal());
    }

    public Rational MultiplyByScalar(BigInteger scalar)
    {
        return Multiply(new Rational(scalar));
    }

    public Rational Square() => Multiply(this);

    public Rational PowerFraction(int exponent)
    {
        // An exponent of 0 returns One for every value, including zero.
        if (exponent == 0)
            return One;

        if (IsZero)
        {
            if (exponent < 0)
                throw new DivideByZeroException(
                "0의 음의 지수는 정의되지 않습니다.");

            return Zero;
        }

        // Math.Abs throws OverflowException for int.MinValue. Only odd exponents keep a negative
        // sign. Example (-2/3)^-3: powers 8 and 27, sign -1, giving -8/27, then the reciprocal
        // -27/8.
        BigInteger n = Pow(Numerator, Math.Abs(exponent));
        BigInteger d = Pow(Denominator, Math.Abs(exponent));

        int sign = Sign < 0 && (Math.Abs(exponent) & 1) == 1 ? -1 : 1;
        Rational result = new Rational(sign < 0 ? -n : n, d);

        return exponent < 0 ? result.Reciprocal() : result;
    }

    public static Rational PowerFraction(Rational value, int exponent)
    {
        return value.PowerFraction(exponent);
    }

    /// <summary>
    /// Square-and-multiply over the exponent's bits. Example exponent 5 (binary 101): result picks
    /// up b, then b^4, giving b^5; the check before squaring skips a final unused multiplication.
    /// Exponent 0 returns 1.
    /// </summary>
    private static BigInteger Pow(BigInteger value, int exponent)
    {
        BigInteger result = BigInteger.One;
        BigInteger baseValue = value;

        int remaining = exponent;

        while (remaining > 0)
        {
            if ((remaining & 1) != 0)
                result *= baseValue;

            remaining >>= 1;

            if (remaining > 0)
                baseValue *= baseValue;
        }

        return result;
    }

    /// <summary>
    /// A reduced fraction has a terminating decimal exactly when its denominator has no prime
    /// factors other than 2 and 5. Example 7/12: 12 reduces to 3, so repeating; 3/40 reduces to 1,
    /// so terminating.
    /// </summary>
    public bool IsRepeatingDecimal()
    {
        if (IsZero)
            return false;

        BigInteger den = Denominator;

        while (den % 2 == 0)
            den /= 2;

        while (den % 5 == 0)
            den /= 5;

        return den != BigInteger.One;
    }

    public double ToDouble() => IsZero ? 0.0 : (double)SignedNumerator / (double)Denominator;
    /// <summary>
    /// The explicit BigInteger-to-decimal conversions throw OverflowException when a part exceeds
    /// the decimal range.
    /// </summary>
    public decimal ToDecimal() => IsZero ? 0m : (decimal)SignedNumerator / (decimal)Denominator;

    public BigInteger IntegerPart
    {
        get
        {
            if (IsZero)
                return BigInteger.Zero;

            // BigInteger division truncates toward zero, so a negative remainder steps the
            // quotient down to give the floor. Example -7/2: quotient -3, remainder -1, result -4.
            BigInteger quotient =
                SignedNumerator / Denominator;

            BigInteger remainder =
                SignedNumerator % Denominator;

            if (remainder < 0)
                quotient--;

            return quotient;
        }
    }

    public Rational DecimalPart
    {
        get
        {
            if (IsZero || IsInteger)
                return Zero;

            // Subtracting the floor keeps the result in [0, 1): -7/2 gives -7/2 + 4 = 1/2.
            return Subtract(new Rational(IntegerPart));
        }
    }


    public string ToLaTeX()
    {
        if (IsZero)
            return "0";

        string sign = Sign < 0 ? "-" : "";
        // The sign is written before \frac, not inside the numerator.
        return Denominator == BigInteger.One
            ? sign + Numerator.ToString()
            : $@"{sign}\frac{{{Numerator}}}{{{Denominator}}}";
    }

    public System.Windows.Controls.Canvas ToCanvas(
        double fontSize = 24,
        double padding = 4)
        => LaTexRenderer.Render(ToLaTeX(), fontSize, padding, null);

    public System.Windows.Controls.Canvas ToCanvas(
        double fontSize, double padding, System.Windows.Media.Brush foreground)
        => LaTexRenderer.Render(ToLaTeX(), fontSize, padding, foreground);


    public System.Windows.Controls.Canvas Draw(double fontSize = 24.0, double padding = 4.0)
        => ToCanvas(fontSize, padding);

    public string GetLaTeX() => ToLaTeX();

    public override string ToString()
    {
        if (IsZero)
            return "0";

        string prefix = Sign < 0 ? "-" : "";
        if (Denominator == BigInteger.One)
            return prefix + Numerator.ToString();

        return $"{prefix}{Numerator}/{Denominator}";
    }

    public int CompareTo(Rational other)
    {
        if (other is null) return 1;

        // Denominators are positive, so cross-multiplying keeps the order. Example 1/3 against
        // 2/5: 5 < 6, so -1. A null other sorts first.
        BigInteger left = SignedNumerator * other.Denominator;
        BigInteger right = other.SignedNumerator * Denominator;

        return left < right ? -1 : left > right ? 1 : 0;
    }

    /// <summary>
    /// Field-by-field equality matches numeric equality because instances are kept reduced with the
    /// sign in Sign; GetHashCode combines the same three fields.
    /// </summary>
    public bool Equals(Rational other)
        => other is not null
           && Sign == other.Sign
           && Numerator == other.Numerator
           && Denominator == other.Denominator;

    public override bool Equals(object obj)
        => obj is Rational other && Equals(other);

    public override int GetHashCode()
        => HashCode.Combine(Sign, Numerator, Denominator);

    public static Rational operator +(Rational a, Rational b) => a.Add(b);
    public static Rational operator -(Rational a, Rational b) => a.Subtract(b);
    public static Rational operator *(Rational a, Rational b) => a.Multiply(b);
    public static Rational operator /(Rational a, Rational b) => a.Divide(b);
    public static Rational operator -(Rational a) => a.Negate();

    public static Rational operator ^(Rational a, int b) => a.PowerFraction(b);

    public static bool operator ==(Rational a, Rational b) => ReferenceEquals(a, b) || (a is not null && b is not null && a.Equals(b));
    public static bool operator !=(Rational a, Rational b) => !(a == b);
    public static bool operator >(Rational a, Rational b) => a.CompareTo(b) > 0;
    public static bool operator <(Rational a, Rational b) => a.CompareTo(b) < 0;
    public static bool operator >=(Rational a, Rational b) => a.CompareTo(b) >= 0;
    public static bool operator <=(Rational a, Rational b) => a.CompareTo(b) <= 0;

    /// <summary>
    /// 유리수에 대한 최대공약수(GCD)
    /// </summary>
    public static Rational RationalGCD(Rational a, Rational b)
    {
        // GCD(a,0)=|a| and GCD(0,b)=|b|
        if (a.IsZero)
            return b.Abs();

        if (b.IsZero)
            return a.Abs();

        // Numerator holds magnitudes, so input signs are ignored. The gcd of the numerators over
        // the lcm of the denominators divides both: gcd(1/2, 3/4) = 1/4, since 1/2 = 2*(1/4) and
        // 3/4 = 3*(1/4).
        BigInteger numerator =
            Integer.GCD(
                a.Numerator,
                b.Numerator);

        BigInteger denominator =
            Integer.LCM(
                a.Denominator,
                b.Denominator);

        return new Rational(
            numerator,
            denominator);
    }

    /// <summary>
    /// 유리수에 대한 최소공배수(LCM)
    /// </summary>
    public static Rational RationalLCM(Rational a, Rational b)
    {
        // LCM(0,x) = 0
        if (a.IsZero || b.IsZero)
            return Zero;

        // The dual of RationalGCD: lcm of the numerators over gcd of the denominators. Example
        // lcm(1/2, 3/4) = 3/2, which is 3 times 1/2 and 2 times 3/4.
        BigInteger numerator =
            Integer.LCM(
                a.Numerator,
                b.Numerator);

        BigInteger denominator =
            Integer.GCD(
                a.Denominator,
                b.Denominator);

        return new Rational(
            numerator,
            denominator);
    }

    /// <summary>
    /// 어떤 정규화된 유리수에 대하여, 제곱하면 똑같은 유리수가 될 유리수 제곱근을 반환함.
    /// </summary>
    public static bool TryRationalSquareRoot(
        Rational value,
        out Rational result)
    {
        result = Zero;

        // Negative values have no real square root; the out value stays Zero on every failure.
        if (value < Zero)
            return false;

        BigInteger numerator =
            Integer.IntegerSquareRoot(value.Numerator);

        BigInteger denominator =
            Integer.IntegerSquareRoot(value.Denominator);

        // Because numerator and denominator are coprime, the fraction is a rational square only
        // when both are perfect squares: 9/4 gives 3/2, while 2/9 fails on the numerator.
        if (numerator * numerator != value.Numerator)
            return false;

        if (denominator * denominator != value.Denominator)
            return false;

        result = new Rational(
            numerator,
            denominator);

        return true;
    }

    /// <summary>
    /// 어떤 정규화된 유리수에 대하여, 똑같은 유리수가 될 정규화 n차 제곱근을 가지는 유리수를 반환함.
    /// n은 정수.
    /// </summary>
    public static bool TryRationalNthRoot(Rational value, int n, out Rational result)
    {
        result = Zero;

        // A non-positive n throws instead of returning false.
        if (n <= 0)
            throw new ArgumentOutOfRangeException(
                nameof(n),
                "n must be positive.");

        // 음수에 대한 정의되지 않는 유리수 계산 방지
        if (value < Zero && n % 2 == 0)
            return false;

        // The signed numerator is passed so that an odd root of a negative value can carry the
        // sign into the result.
        if (!Integer.TryGetNthRoot(
            value.SignedNumerator,
            n,
            out var numerator))
            return false;

        if (!Integer.TryGetNthRoot(
            value.Denominator,
            n,
            out var denominator))
            return false;

        // Each candidate is raised back to the n-th power and must match exactly. Example 16/81
        // with n = 4: 2^4 = 16 and 3^4 = 81, so the root is 2/3.
        if (BigInteger.Pow(numerator, n)
            != value.SignedNumerator)
            return false;

        if (BigInteger.Pow(denominator, n)
            != value.Denominator)
            return false;

        result = new Rational(
            numerator,
            denominator);

        return true;
    }
}
