namespace NumberSystem;

public sealed class Logarithm : INumberSystem, IEquatable<Logarithm>
{
    public INumberSystem Base { get; }
    public INumberSystem Argument { get; }

    public TypeOfNumber Kind => TypeOfNumber.Logarithm;

    public bool IsInfinity => false;
    public bool IsUndefined => false;

    /// <summary>
    /// The sign comes from SignOfValue, so for a non-rational base or argument it rests on
    /// floating-point evaluation.
    /// </summary>
    public bool IsPositive => SignOfValue() > 0;

    public bool IsNegative => SignOfValue() < 0;

    public NumberState State
    {
        get
        {
            // An infinite base or argument makes the logarithm Undefined rather than infinite; any
            // other state of the operands gives Normal.
            if (Base.State == NumberState.Undefined || Argument.State == NumberState.Undefined)
                return NumberState.Undefined;
            if (Base.State == NumberState.Infinity || Argument.State == NumberState.Infinity)
                return NumberState.Undefined;
            return NumberState.Normal;
        }
    }

    public bool IsExact => Base.IsExact && Argument.IsExact;
    /// <summary>
    /// Zero only when the argument is the Rational 1; an argument of another type whose value is 1
    /// is not detected here.
    /// </summary>
    public bool IsZero => Argument is Rational a && a == Rational.One;
    /// <summary>
    /// log_b b = 1, judged by Equals on the operands, so it needs structurally equal base and
    /// argument.
    /// </summary>
    public bool IsOne => Base.Equals(Argument);
    /// <summary>
    /// The value is −1 exactly when base times argument is 1, because then argument = 1/base; for
    /// example, base 2 and argument 1/2 simplify to a product of 1.
    /// </summary>
    public bool IsMinusOne => new NumberProduct(Base, Argument).Simplify().IsOne;

    public bool IsRational
    {
        get
        {
            if (Base.Equals(Argument) || IsZero)
            {
                return true;
            }
            // An argument that is a whole power of a rational base is rational too: log_2 8 = 3
            // and log_2(1/8) = -3. Powers of the base step away from 1 until they reach the
            // argument, or its reciprocal when the two lie on opposite sides of 1.
            if (Base is Rational b && Argument is Rational a)
            {
                // For base 1/3 and argument 1/9, both lie below 1, so the target stays 1/9. The
                // power then goes 1/3 → 1/9 and stops equal to the target, giving true. Validate
                // keeps a rational base away from 1 and argument 1 returned earlier, so the power
                // moves strictly toward the target and the loop ends.
                Rational target = (a > Rational.One) == (b > Rational.One) ? a : Rational.One / a;
                Rational power = b;
                while (b > Rational.One ? power < target : power > target)
                    power *= b;
                return power == target;
            }
            else return false;
        }
    }
    public bool IsIrrational => !IsRational;

    public Logarithm(INumberSystem @base, INumberSystem argument)
    {
        // Null operands are rejected before Validate, which reads their State.
        Base = @base ?? throw new ArgumentNullException(nameof(@base));
        Argument = argument ?? throw new ArgumentNullException(nameof(argument));

        Validate();
    }

    /// <summary>
    /// Both integers become Rationals, so Validate applies its full range checks, e.g. new
    /// Logarithm(2, 8) passes and new Logarithm(1, 8) throws.
    /// </summary>
    public Logarithm(int baseValue, int argumentValue)
        : this(new Rational(baseValue), new Rational(argumentValue))
    {
    }

    /// <summary>
    /// No rewriting is done; the value is returned as built.
    /// </summary>
    public INumberSystem Simplify() => this;

    /// <summary>
    /// The range checks run only for Rational operands; any other base or argument is accepted on
    /// its State alone.
    /// </summary>
    private void Validate()
    {
        if (Base.State != NumberState.Normal)
            throw new ArgumentException("로그의 밑은 정상적인 수여야 합니다.");

        if (Argument.State != NumberState.Normal)
            throw new ArgumentException("로그의 진수는 정상적인 수여야 합니다.");

        if (Base is Rational b)
        {
            if (b <= Rational.Zero)
                throw new ArgumentException("로그의 밑은 0보다 커야 합니다.");

            if (b == Rational.One)
                throw new ArgumentException("로그의 밑은 1이 될 수 없습니다.");
        }

        if (Argument is Rational a)
        {
            if (a <= Rational.Zero)
                throw new ArgumentException("로그의 진수는 0보다 커야 합니다.");
        }
    }

    public static Logarithm Ln(INumberSystem argument)
    {
        // Uses an E instance as base, which ToString and ToLaTeX print as ln.
        return new Logarithm(new E(), argument);
    }

    public static Logarithm Log10(INumberSystem argument)
    {
        return new Logarithm(new Rational(10), argument);
    }
    INumberSystem INumberSystem.Negate()
    {
        // log_b 1 is 0, which is its own negation.
        if (IsZero)
            return this;

        // Uses −log_b a = log_b(1/a) so the result stays a Logarithm, e.g. −log_2 8 becomes
        // log_2(1/8).
        if (Argument is Rational a)
            return new Logarithm(Base, Rational.One / a);

        return new NumberProduct(new Rational(-1), this);
    }
    INumberSystem INumberSystem.Abs()
    {
        // Negates only when the sign is negative, so zero and positive values are returned
        // unchanged.
        return SignOfValue() < 0 ? ((INumberSystem)this).Negate() : this;
    }

    private int SignOfValue()
    {
        if (IsZero)
            return 0;

        // The sign is exact: it is positive when both are above 1 or both are below 1. For
        // example, log_{1/2}(1/4) = 2 and log_2(1/4) = −2.
        if (Base is Rational b && Argument is Rational a)
        {
            bool baseAboveOne = b > Rational.One;
            bool argumentAboveOne = a > Rational.One;

            return baseAboveOne == argumentAboveOne ? 1 : -1;
        }

        // Other operand types use the floating-point value; a NaN result gives 0 because both
        // comparisons fail.
        double value = ToDouble();
        return value > 0 ? 1 : value < 0 ? -1 : 0;
    }

    public override string ToString()
    {
        if (IsZero)
            return "0";

        if (Base is E)
            return $"ln({Argument})";

        // The short log form is used only when the base is the Rational 10.
        if (Base is Rational b && b == new Rational(10))
            return $"log({Argument})";

        return $"log_{Base}({Argument})";
    }

    public string ToLaTeX()
    {
        if (IsZero)
            return "0";
        string a = Argument.ToLaTeX();

        if (Base is E)
            return $@"\ln\left({a}\right)";

        if (Base is Rational b && b == new Rational(10))
            return $@"\log\left({a}\right)";
        string x = Base.ToLaTeX();

        // The doubled braces in the interpolated string emit literal braces, grouping the base's
        // LaTeX as the subscript.
        return $@"\log_{{{x}}}\left({a}\right)";
    }
    public System.Windows.Controls.Canvas ToCanvas(
        double fontSize = 24,
        double padding = 4)
    {
        // Drawing goes through ToLaTeX, so the canvas shows the same ln and log shortcuts as the
        // LaTeX text.
        return LaTexRenderer.Render(
            ToLaTeX(),
            fontSize,
            padding,
            null
        );
    }
    public bool Equals(Logarithm? other)
    {
        if (other == null)
            return false;

        // Equality is structural: log_2 8 and log_4 64 are both 3 but compare unequal. GetHashCode
        // combines the same two operands, so equal instances hash alike.
        return Base.Equals(other.Base) &&
               Argument.Equals(other.Argument);
    }

    public double ToDouble()
    {
        // Math.Log(a, newBase) computes the change of base in double precision, so log_2 8 yields
        // about 3.
        return Math.Log(
            Argument.ToDouble(),
            Base.ToDouble()
        );
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as Logarithm);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(Base, Argument);
    }

    public static bool operator ==(Logarithm? left, Logarithm? right)
    {
        // The reference check first makes two nulls equal.
        if (ReferenceEquals(left, right))
            return true;

        if (left is null || right is null)
            return false;

        return left.Equals(right);
    }

    public static bool operator !=(Logarithm? left, Logarithm? right)
    {
        return !(left == right);
    }

    /// <summary>
    /// Every operator delegates to NumberArithmetic and returns INumberSystem, since a sum or
    /// product of logarithms is generally not a Logarithm.
    /// </summary>
    public static INumberSystem operator +(Logarithm a, Logarithm b)
        => NumberArithmetic.Add(a, b);

    public static INumberSystem operator -(Logarithm a, Logarithm b)
        => NumberArithmetic.Subtract(a, b);

    public static INumberSystem operator *(Logarithm a, Logarithm b)
        => NumberArithmetic.Multiply(a, b);

    public static INumberSystem operator /(Logarithm a, Logarithm b)
        => NumberArithmetic.Divide(a, b);

    public static INumberSystem operator +(Logarithm a, Rational b)
        => NumberArithmetic.Add(a, b);

    public static INumberSystem operator +(Rational a, Logarithm b)
        => NumberArithmetic.Add(a, b);

    public static INumberSystem operator -(Logarithm a, Rational b)
        => NumberArithmetic.Subtract(a, b);

    public static INumberSystem operator -(Rational a, Logarithm b)
        => NumberArithmetic.Subtract(a, b);

    public static INumberSystem operator *(Logarithm a, Rational b)
        => NumberArithmetic.Multiply(a, b);

    public static INumberSystem operator *(Rational a, Logarithm b)
        => NumberArithmetic.Multiply(a, b);

    public static INumberSystem operator /(Logarithm a, Rational b)
        => NumberArithmetic.Divide(a, b);

    public static INumberSystem operator /(Rational a, Logarithm b)
        => NumberArithmetic.Divide(a, b);

    public static INumberSystem operator -(Logarithm a)
        => ((INumberSystem)a).Negate();
}
