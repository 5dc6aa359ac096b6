using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace NumberSystem
{
    /// <summary>
    /// 자연로그의 밑 e를 나타냅니다.
    ///
    /// 절대값은 약 2.718281828459045입니다.
    /// exact 기호 표현은 "e"로 유지합니다.
    /// </summary>
    public sealed class E : INumberSystem, IEquatable<E>
    {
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

        public E()
        {
        }

        /// <summary>
        /// -e
        /// </summary>
        public NumberProduct Negate() =>
            new NumberProduct(new Rational(-1), this);

        INumberSystem INumberSystem.Negate() => Negate();

        /// <summary>
        /// e is positive, so its absolute value is itself.
        /// </summary>
        INumberSystem INumberSystem.Abs() => this;

        public INumberSystem Simplify() => this;

        public double ToDouble() => Math.E;

        public override string ToString() => "e";

        public string ToLaTeX() => "e";

        public Canvas ToCanvas(double fontSize = 24, double padding = 4)
        {
            return LaTexRenderer.Render(ToLaTeX(), fontSize, padding);

        }

        /// <summary>
        /// Equality carries no data: any non-null E equals any other, and GetHashCode gives the
        /// same value for all instances to match.
        /// </summary>
        public bool Equals(E? other) => other != null;

        public override bool Equals(object? obj) => obj is E;

        public override int GetHashCode() =>
            typeof(E).GetHashCode();

        /// <summary>
        /// True for the same reference or for any two non-null instances; a null and an instance
        /// are unequal.
        /// </summary>
        public static bool operator ==(E? a, E? b) => ReferenceEquals(a, b) || a is not null && b is not null;

        public static bool operator !=(E? a, E? b) => !(a == b);
        /// <summary>
        /// Writes value as k·e and returns k through coefficient. Null gives false with coefficient
        /// 0, zero gives true with 0, and e gives 1. A product whose only non-rational factor is e
        /// gives its rational factor, so 3e yields 3. Anything else, such as a Power or a sum,
        /// gives false with coefficient left at 0.
        /// </summary>
        public static bool TryGetECoefficient(INumberSystem value, out Rational coefficient)
        {
            coefficient = Rational.Zero;

            if (value is null)
            {
                return false;
            }

            // Simplifying first lets forms that reduce to e or k·e be recognized; the tests below
            // see only the simplified result.
            value = value.Simplify();

            if (value.IsZero)
            {
                return true;
            }

            if (value is E)
            {
                coefficient = Rational.One;
                return true;
            }

            if (value is NumberProduct product)
            {
                IReadOnlyList<INumberSystem> rest = product.WithoutRationalCoefficient();

                if (rest.Count == 1 && rest[0] is E)
                {
                    coefficient = product.GetRationalCoefficient();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Every arithmetic operator defers to NumberArithmetic, so the result is whatever that
        /// class builds.
        /// </summary>
        public static INumberSystem operator +(E a, E b) => NumberArithmetic.Add(a, b);
        public static INumberSystem operator -(E a, E b) => NumberArithmetic.Subtract(a, b);
        public static INumberSystem operator *(E a, E b) => NumberArithmetic.Multiply(a, b);
        public static INumberSystem operator /(E a, E b) => NumberArithmetic.Divide(a, b);

        public static INumberSystem operator +(E a, Rational b) => NumberArithmetic.Add(a, b);
        public static INumberSystem operator +(Rational a, E b) => NumberArithmetic.Add(a, b);
        public static INumberSystem operator -(E a, Rational b) => NumberArithmetic.Subtract(a, b);
        public static INumberSystem operator -(Rational a, E b) => NumberArithmetic.Subtract(a, b);
        public static INumberSystem operator *(E a, Rational b) => NumberArithmetic.Multiply(a, b);
        public static INumberSystem operator *(Rational a, E b) => NumberArithmetic.Multiply(a, b);
        public static INumberSystem operator /(E a, Rational b) => NumberArithmetic.Divide(a, b);
        public static INumberSystem operator /(Rational a, E b) => NumberArithmetic.Divide(a, b);

        /// <summary>
        /// Unary minus yields the symbolic product -1·e.
        /// </summary>
        public static NumberProduct operator -(E a) => a.Negate();
    }
}
