/*
 * Represents the constant pi as an exact, positive, stateless value whose instances all compare
 * equal. Negation gives the product -1·pi rather than a Pi, and the static helpers convert between
 * a rational coefficient c and the value or LaTeX form of c·pi. TryGetPiCoefficient reverses this
 * by simplifying a value and reading back c when it is exactly c·pi. The arithmetic operators hand
 * off to NumberArithmetic.
 */
using System;
using System.Numerics;
using Canvas = System.Windows.Controls.Canvas;

namespace NumberSystem
{
    public sealed class Pi : INumberSystem, IEquatable<Pi>
    {
        /// <summary>
        /// A shared instance. The constructor is public, so other instances can exist, and the
        /// equality members treat every instance as equal.
        /// </summary>
        public static Pi Instance { get; } = new Pi();

        public TypeOfNumber Kind => TypeOfNumber.Transcendental;
        public NumberState State => NumberState.Normal;
        public bool IsInfinity => false;
        public bool IsUndefined => false;
        public bool IsExact => true;
        public bool IsZero => false;
        public bool IsOne => false;
        public bool IsMinusOne => false;
        public bool IsPositive => true;
        public bool IsNegative => false;

        public Pi()
        {
        }

        /// <summary>
        /// The result is a product, not a Pi. Sums and TryGetPiCoefficient therefore see -pi as pi
        /// with coefficient -1.
        /// </summary>
        public NumberProduct Negate()
        {
            return new NumberProduct(new Rational(-1), this);
        }

        INumberSystem INumberSystem.Negate()
        {
            return Negate();
        }

        /// <summary>
        /// Pi is positive, so its absolute value is the same instance.
        /// </summary>
        INumberSystem INumberSystem.Abs()
        {
            return this;
        }

        public INumberSystem Simplify()
        {
            return this;
        }

        public double ToDouble()
        {
            return Math.PI;
        }

        public override string ToString()
        {
            return "pi";
        }

        public string ToLaTeX()
        {
            return "\\pi";
        }

        public Canvas ToCanvas(double fontSize = 24.0, double padding = 4.0)
        {
            return LaTexRenderer.Render(ToLaTeX(), fontSize, padding);
        }

        /// <summary>
        /// Any non-null Pi is equal to this one, since the class carries no state.
        /// </summary>
        public bool Equals(Pi other)
        {
            return !ReferenceEquals(other, null);
        }

        public override bool Equals(object obj)
        {
            return obj is Pi;
        }

        /// <summary>
        /// The hash is the same for every instance, which matches Equals treating all instances as
        /// equal.
        /// </summary>
        public override int GetHashCode()
        {
            return typeof(Pi).GetHashCode();
        }

        /// <summary>
        /// True when both sides are null or both are non-null; a Pi and null are unequal.
        /// </summary>
        public static bool operator ==(Pi a, Pi b)
        {
            return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null));
        }

        public static bool operator !=(Pi a, Pi b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Returns coefficient * pi normalized.
        /// Example: Of(3) -> 3pi. Of(0) -> 0. Of(1) -> pi.
        /// </summary>
        public static INumberSystem Of(Rational coefficient)
        {
            if (coefficient == null)
                throw new ArgumentNullException(nameof(coefficient));

            if (coefficient.IsZero)
                return Rational.Zero;

            if (coefficient.IsOne)
                return Pi.Instance;

            return new NumberProduct(coefficient, Pi.Instance);
        }

        /// <summary>
        /// The sign comes from IsNegative, and a numerator of one is left out. Example: 3/4 gives
        /// \frac{3\pi}{4}, 2 gives 2\pi and zero gives "0".
        /// </summary>
        public static string ToLaTeX(Rational coefficient)
        {
            if (coefficient == null)
                throw new ArgumentNullException(nameof(coefficient));

            if (coefficient.IsZero)
                return "0";

            var sign = coefficient.IsNegative ? "-" : "";
            var num = coefficient.Numerator;
            var den = coefficient.Denominator;

            var piText = num.IsOne
                ? "\\pi"
                : num.ToString() + "\\pi";

            if (den.IsOne)
                return sign + piText;

            return sign + "\\frac{" + piText + "}{" + den.ToString() + "}";
        }

        public static Canvas ToCanvas(Rational coefficient, double fontSize = 24.0, double padding = 4.0)
        {
            return LaTexRenderer.Render(ToLaTeX(coefficient), fontSize, padding);
        }

        /// <summary>
        /// Extracts a rational coefficient if the value is exactly coefficient * pi.
        /// </summary>
        public static bool TryGetPiCoefficient(INumberSystem value, out Rational coefficient)
        {
            // Starts at zero, so a false result leaves the coefficient zero.
            coefficient = Rational.Zero;

            if (value == null)
                return false;

            // The value is simplified first, so forms that reduce to pi or c·pi are recognized.
            value = value.Simplify();

            // Zero counts as 0·pi, so the method returns true with a coefficient of zero.
            if (value.IsZero)
                return true;

            if (value is Pi)
            {
                coefficient = Rational.One;
                return true;
            }

            if (value is NumberProduct p)
            {
                var rest = p.WithoutRationalCoefficient();

                // Only a product whose non-coefficient part is exactly one Pi factor matches.
                // Products such as pi·pi or 2·pi·x return false.
                if (rest.Count == 1 && rest[0] is Pi)
                {
                    coefficient = p.GetRationalCoefficient();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Every operator hands off to NumberArithmetic and returns a general INumberSystem, so pi
        /// + pi may come back as a product such as 2·pi.
        /// </summary>
        public static INumberSystem operator +(Pi a, Pi b) => NumberArithmetic.Add(a, b);
        public static INumberSystem operator -(Pi a, Pi b) => NumberArithmetic.Subtract(a, b);
        public static INumberSystem operator *(Pi a, Pi b) => NumberArithmetic.Multiply(a, b);
        public static INumberSystem operator /(Pi a, Pi b) => NumberArithmetic.Divide(a, b);
        public static INumberSystem operator +(Pi a, Rational b) => NumberArithmetic.Add(a, b);
        public static INumberSystem operator +(Rational a, Pi b) => NumberArithmetic.Add(a, b);
        public static INumberSystem operator -(Pi a, Rational b) => NumberArithmetic.Subtract(a, b);
        public static INumberSystem operator -(Rational a, Pi b) => NumberArithmetic.Subtract(a, b);
        public static INumberSystem operator *(Pi a, Rational b) => NumberArithmetic.Multiply(a, b);
        public static INumberSystem operator *(Rational a, Pi b) => NumberArithmetic.Multiply(a, b);
        public static INumberSystem operator /(Pi a, Rational b) => NumberArithmetic.Divide(a, b);
        public static INumberSystem operator /(Rational a, Pi b) => NumberArithmetic.Divide(a, b);
        /// <summary>
        /// Unary minus returns the NumberProduct built by Negate.
        /// </summary>
        public static NumberProduct operator -(Pi a) => a.Negate();
    }
}
