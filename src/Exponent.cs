/*
 * Wraps the value that sits in a power's exponent. State, exactness, the zero test, negation, text
 * and equality are all forwarded to that value.
 */
using System;

namespace NumberSystem
{
    /// <summary>
    /// 거듭제곱에서 지수만 따로 다루기 위한 타입입니다.
    ///
    /// 예:
    /// x^2
    /// 2^(1/2)
    /// x^(-3)
    /// (x+1)^(1/2)
    ///
    /// 밑까지 포함한 완전한 거듭제곱은 Power 클래스가 담당합니다.
    /// </summary>
    public sealed class Exponent : IEquatable<Exponent>
    {
        public INumberSystem Value { get; }

        public NumberState State => Value.State;
        public bool IsExact => Value.IsExact;

        public bool IsZero => Value.IsZero;

        public Exponent(INumberSystem value)
        {
            // All constructors end here, so a null value throws.
            Value = value ?? throw new ArgumentNullException(nameof(value));
        }

        /// <summary>
        /// The cast picks the INumberSystem constructor; without it the call would target this same
        /// Rational overload.
        /// </summary>
        public Exponent(Rational value)
            : this((INumberSystem)value)
        {
        }

        public Exponent(int value)
            : this(new Rational(value))
        {
        }

        /// <summary>
        /// 지수의 부호 반전: -n
        /// </summary>
        public Exponent Negate() =>
            new Exponent(Value.Negate());

        public override string ToString() => Value.ToString();

        public string ToLaTeX() => Value.ToLaTeX();

        public bool Equals(Exponent? other) =>
            other != null && Value.Equals(other.Value);

        public override bool Equals(object? obj) => Equals(obj as Exponent);
        public override int GetHashCode() => Value.GetHashCode();

        /// <summary>
        /// Two nulls are equal and one null is not; otherwise Equals compares the wrapped values.
        /// </summary>
        public static bool operator ==(Exponent? a, Exponent? b) => ReferenceEquals(a, b) || a is not null && b is not null && a.Equals(b);
        public static bool operator !=(Exponent? a, Exponent? b) => !(a == b);
    }
}
