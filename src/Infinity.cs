/*
 * Models +∞ and -∞ as two shared instances chosen by sign. The constructor is private, so FromSign
 * and Negate return Positive or Negative instead of new objects. Equality and hashing rest on Sign
 * alone, and the text, LaTeX, canvas and double forms follow the sign.
 */
using System;
using System.Windows.Media;

namespace NumberSystem
{
    /// <summary>
    /// 확장 실수계의 양의 무한대와 음의 무한대를 나타냅니다.
    ///
    /// Infinity.Positive = +∞
    /// Infinity.Negative = -∞
    /// </summary>
    public sealed class Infinity : INumberSystem, IEquatable<Infinity>
    {
        /// <summary>
        /// Created once when the type is first used; the constructor is private, so these two are
        /// the only instances.
        /// </summary>
        public static readonly Infinity Positive = new Infinity(1);
        public static readonly Infinity Negative = new Infinity(-1);

        /// <summary>
        /// +1이면 +∞, -1이면 -∞
        /// </summary>
        public int Sign { get; }

        public TypeOfNumber Kind => TypeOfNumber.Infinity;

        public NumberState State => NumberState.Infinity;

        public bool IsInfinity => true;

        public bool IsUndefined => false;

        public bool IsZero => false;

        public bool IsOne => false;

        public bool IsMinusOne => false;

        public bool IsExact => true;

        public bool IsPositive => Sign > 0;

        public bool IsNegative => Sign < 0;

        /// <summary>
        /// Any nonzero sign is reduced to ±1, so Sign can be compared directly; zero throws.
        /// </summary>
        private Infinity(int sign)
        {
            if (sign == 0)
                throw new ArgumentException(
                    "Infinity의 부호는 0일 수 없습니다.",
                    nameof(sign));

            Sign = sign > 0 ? 1 : -1;
        }

        /// <summary>
        /// Maps any positive int to Positive and any negative one to Negative, e.g. 7 to +∞. Zero
        /// throws the same ArgumentException as the constructor.
        /// </summary>
        public static Infinity FromSign(int sign)
        {
            if (sign == 0)
                throw new ArgumentException(
                    "Infinity의 부호는 0일 수 없습니다.",
                    nameof(sign));

            return sign > 0 ? Positive : Negative;
        }

        INumberSystem INumberSystem.Negate() => Negate();
        public Infinity Negate() => Sign > 0 ? Negative : Positive;
        /// <summary>
        /// Both infinities have absolute value +∞.
        /// </summary>
        public INumberSystem Abs() => Positive;
        public INumberSystem Simplify() => this;

        public override string ToString() => Sign > 0 ? "∞" : "-∞";

        public string ToLaTeX() => Sign > 0 ? "\\infty" : "-\\infty";

        public System.Windows.Controls.Canvas ToCanvas(
            double fontSize = 24,
            double padding = 4)
        {
            return LaTexRenderer.Render(ToLaTeX(), fontSize, padding);
        }

        /// <summary>
        /// Overload that also passes a foreground brush to the renderer.
        /// </summary>
        public System.Windows.Controls.Canvas ToCanvas(
            double fontSize,
            double padding,
            Brush foreground)
        {
            return LaTexRenderer.Render(
                ToLaTeX(),
                fontSize,
                padding,
                foreground);
        }

        public double ToDouble()
        {
            // Maps to the IEEE double infinities, so the value keeps its sign in double
            // arithmetic.
            return Sign > 0
                ? double.PositiveInfinity
                : double.NegativeInfinity;
        }

        public bool Equals(Infinity? other) =>
            other != null && Sign == other.Sign;

        public override bool Equals(object? obj) => Equals(obj as Infinity);

        /// <summary>
        /// The hash is the sign itself, consistent with Equals.
        /// </summary>
        public override int GetHashCode() => Sign;

        public static bool operator ==(Infinity? a, Infinity? b) => ReferenceEquals(a, b) || a is not null && b is not null && a.Sign == b.Sign;
        public static bool operator !=(Infinity? a, Infinity? b) => !(a == b);

        /// <summary>
        /// Null is rejected with ArgumentNullException; otherwise the opposite shared instance is
        /// returned.
        /// </summary>
        public static Infinity operator -(Infinity? value)
        {
            return value?.Negate() ?? throw new ArgumentNullException(nameof(value));
        }
    }
}
