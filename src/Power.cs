using System;
using System.Numerics;
using System.Windows.Controls;

namespace NumberSystem
{
    /// <summary>
    /// 거듭제곱을 나타냅니다.
    ///
    /// 예:
    /// 5^2
    /// (1/2)^3
    /// e^x
    /// pi^2
    /// (x+1)^(1/2)
    ///
    /// exact 형태를 최대한 유지합니다.
    /// 단,
    ///
    /// (-1)^0.5 -> 이 클래스에서는 exact 결과로 만들지 않음
    /// </summary>
    public sealed class Power : INumberSystem, IEquatable<Power>
    {
        public INumberSystem Base { get; }
        public Exponent Exponent { get; }

        public TypeOfNumber Kind => TypeOfNumber.Exponential;

        public NumberState State
        {
            get
            {
                // Checks run in order. An undefined base or exponent wins, then infinity, and then
                // a zero base with a negative rational exponent, such as 0^-2, is undefined as a
                // division by zero.
                if (Base.State == NumberState.Undefined
                    || Exponent.State == NumberState.Undefined)
                    return NumberState.Undefined;

                if (Base.State == NumberState.Infinity
                    || Exponent.State == NumberState.Infinity)
                    return NumberState.Infinity;

                if (Base.IsZero && Exponent.Value is Rational exp
                    && exp.Sign < 0)
                    return NumberState.Undefined;

                return NumberState.Normal;
            }
        }

        public bool IsInfinity => State == NumberState.Infinity;

        public bool IsUndefined => State == NumberState.Undefined;

        public bool IsExact => Base.IsExact && Exponent.IsExact;

        /// <summary>
        /// 기본적으로 밑이 0이면 0이지만,
        /// 0^0은 정의되지 않으므로 zero로 보지 않음.
        /// </summary>
        public bool IsZero
        {
            get
            {
                // Zero only for a zero base with a positive rational exponent: 0^3 is zero, while
                // 0^0, 0^-1 and 0^x with a symbolic x are not.
                if (!Base.IsZero || Exponent.IsZero)
                {
                    return false;
                }

                return Exponent.Value is Rational exp
                       && exp.Sign > 0;
            }
        }

        /// <summary>
        /// a^0 = 1
        /// (-1)^even = 1 은 보수적으로 구현하지 않음
        /// </summary>
        public bool IsOne =>
            Base.IsOne || Exponent.IsZero;

        public bool IsMinusOne
        {
            get
            {
                // Minus one only when the base is -1 and the exponent is an odd integer: (-1)^3
                // qualifies, while (-1)^2 and (-1)^(1/2) do not.
                if (!Base.IsMinusOne
                    || Exponent.Value is not Rational exp)
                {
                    return false;
                }

                if (exp.Denominator != BigInteger.One)
                    return false;

                return BigInteger.Abs(exp.Numerator) % 2 != 0;
            }
        }

        public bool IsPositive
        {
            get
            {
                // Undefined and zero powers are neither positive nor negative.
                if (IsUndefined || IsZero)
                    return false;

                // A negative rational base with an integer exponent takes its sign from parity:
                // (-2)^4 is positive and (-2)^3 is negative. Other cases use the base's own sign.
                if (Base is Rational b
                    && Exponent.Value is Rational exp
                    && b.IsNegative
                    && exp.Denominator == BigInteger.One)
                {
                    return
                        BigInteger.Abs(exp.Numerator) % 2 == 0;
                }

                return Base.IsPositive;
            }
        }

        public bool IsNegative
        {
            get
            {
                if (IsUndefined || IsZero)
                    return false;

                // Same parity rule as IsPositive, with odd integer exponents giving a negative
                // result.
                if (Base is Rational b
                    && Exponent.Value is Rational exp
                    && b.IsNegative
                    && exp.Denominator == BigInteger.One)
                {
                    return
                        BigInteger.Abs(exp.Numerator) % 2 != 0;
                }

                return Base.IsNegative;
            }
        }

        /// <summary>
        /// Every constructor funnels here, so a null base or exponent throws.
        /// </summary>
        public Power(INumberSystem @base, Exponent exponent)
        {
            Base = @base ?? throw new ArgumentNullException(nameof(@base));
            Exponent = exponent ?? throw new ArgumentNullException(nameof(exponent));
        }

        public Power(INumberSystem @base, INumberSystem exponent)
            : this(@base, new Exponent(exponent))
        {
        }

        public Power(INumberSystem @base, Rational exponent)
            : this(@base, new Exponent(exponent))
        {
        }

        public Power(INumberSystem @base, int exponent)
            : this(@base, new Exponent(exponent))
        {
        }

        /// <summary>
        /// Negation stays symbolic as -1 times this power.
        /// </summary>
        public NumberProduct Negate() => new NumberProduct(new Rational(-1), this);
        INumberSystem INumberSystem.Negate() => Negate();

        /// <summary>
        /// Returns the node unchanged; neither part is simplified or evaluated.
        /// </summary>
        public INumberSystem Simplify() =>
            this;

        /// <summary>
        /// Sums, products, complex, negative, fractional and power bases need grouping so the
        /// exponent applies to the whole base: (1+i)^2, not 1+i^2, (-2)^2, not -2^2, and (1/2)^3,
        /// not 1/2^3.
        /// </summary>
        private bool NeedsParentheses()
        {
            return
                Base is NumberSum
                || Base is NumberProduct
                || Base is ComplexNumber
                || Base is Power
                || (Base is Rational r && r.Denominator != BigInteger.One)
                || Base.IsNegative;
        }

        public override string ToString()
        {
            // A zero exponent prints 1, and an exponent equal to Rational 1 prints the bare base;
            // both checks come before parentheses are considered.
            if (Exponent.IsZero)
                return "1";

            if (Exponent.Value is Rational rat && rat == Rational.One)
                return Base.ToString();

            string b = Base.ToString();

            // Grouping wraps the whole base text before ^ and the exponent are appended, so a sum
            // base prints as (a+b)^n.
            if (NeedsParentheses())
                b = "(" + b + ")";

            return $"{b}^{Exponent}";
        }

        public string ToLaTeX()
        {
            if (Exponent.IsZero)
                return "1";

            if (Exponent.Value is Rational rat && rat == Rational.One)
                return Base.ToLaTeX();

            string b = Base.ToLaTeX();

            // \left( and \right) let the brackets grow with tall bases such as fractions, and
            // braces around the exponent keep a multi-character exponent raised as one group.
            if (NeedsParentheses())
                b = "\\left(" + b + "\\right)";

            return b + "^{" + Exponent.ToLaTeX() + "}";
        }

        public double ToDouble()
        {
            double b = Base.ToDouble();
            double e = Exponent.Value.ToDouble();

            // Both parts go through doubles, so the result is approximate. Math.Pow returns NaN
            // for a negative base with a non-integer exponent, e.g. (-8)^(1/3).
            return Math.Pow(b, e);
        }

        public Canvas ToCanvas(double fontSize = 24, double padding = 4)
        {
            return LaTexRenderer.Render(ToLaTeX(), fontSize, padding);
        }

        /// <summary>
        /// A negative power becomes the product -1 times itself; otherwise the node is returned as
        /// is.
        /// </summary>
        public INumberSystem Abs() => IsNegative ? Negate() : this;
        /// <summary>
        /// Equality compares base and exponent with their own Equals, matching the hash built from
        /// the same two parts.
        /// </summary>
        public bool Equals(Power? other) =>
            other != null &&
            Base.Equals(other.Base) &&
            Exponent.Equals(other.Exponent);

        public override bool Equals(object? obj) => Equals(obj as Power);

        public override int GetHashCode() =>
            HashCode.Combine(Base, Exponent);

        public static bool operator ==(Power? a, Power? b) => ReferenceEquals(a, b) || a is not null && b is not null && a.Equals(b);
        public static bool operator !=(Power? a, Power? b) => !(a == b);

        /// <summary>
        /// All arithmetic operators defer to NumberArithmetic and return INumberSystem; unary minus
        /// returns the NumberProduct from Negate.
        /// </summary>
        public static INumberSystem operator +(Power a, Power b) => NumberArithmetic.Add(a, b);
        public static INumberSystem operator -(Power a, Power b) => NumberArithmetic.Subtract(a, b);
        public static INumberSystem operator *(Power a, Power b) => NumberArithmetic.Multiply(a, b);
        public static INumberSystem operator /(Power a, Power b) => NumberArithmetic.Divide(a, b);

        public static INumberSystem operator +(Power a, Rational b) => NumberArithmetic.Add(a, b);
        public static INumberSystem operator +(Rational a, Power b) => NumberArithmetic.Add(a, b);
        public static INumberSystem operator -(Power a, Rational b) => NumberArithmetic.Subtract(a, b);
        public static INumberSystem operator -(Rational a, Power b) => NumberArithmetic.Subtract(a, b);
        public static INumberSystem operator *(Power a, Rational b) => NumberArithmetic.Multiply(a, b);
        public static INumberSystem operator *(Rational a, Power b) => NumberArithmetic.Multiply(a, b);
        public static INumberSystem operator /(Power a, Rational b) => NumberArithmetic.Divide(a, b);
        public static INumberSystem operator /(Rational a, Power b) => NumberArithmetic.Divide(a, b);

        public static NumberProduct operator -(Power a) => a.Negate();
    }
}
