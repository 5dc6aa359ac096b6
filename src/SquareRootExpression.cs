/*
 * Holds a square root of any number value and rewrites it in exact form when the radicand's shape
 * allows. Simplify dispatches on the radicand's type. Rationals and radicals go to Radical,
 * products become √c times a root, sums are tried for denesting into √m ± √n, and nested roots are
 * simplified from the inside out. Anything left over stays wrapped. The static Sqrt builds and
 * simplifies in one step. FloorSquareRoot and TryGetSquareRoot find exact integer square roots of
 * BigInteger values by Newton's method.
 */
using System;
using System.Numerics;

namespace NumberSystem
{
    /// <summary>
    /// 아직 exact radical canonical form으로 정리되지 않은 square-root 식을 보관하는 TypeOfNumber.Radical 값입니다.
    /// 정리 가능한 경우 <see cref="Simplify"/>가 Radical.Sqrt 등을 통해 정확한 형태로 변환하고,
    /// 그렇지 않으면 식을 그대로 보존합니다.
    /// </summary>
    public sealed class SquareRootExpression : INumberSystem, IEquatable<SquareRootExpression>
    {
        public INumberSystem Radicand { get; }

        public TypeOfNumber Kind => TypeOfNumber.Radical;

        /// <summary>
        /// State, exactness, zero and one are all read from the radicand.
        /// </summary>
        public NumberState State => Radicand.State;

        public bool IsExact => Radicand.IsExact;

        public bool IsZero => Radicand.IsZero;

        public bool IsOne => Radicand.IsOne;

        /// <summary>
        /// Both IsMinusOne and IsNegative are fixed at false whatever the radicand is.
        /// </summary>
        public bool IsMinusOne => false;

        public bool IsInfinity => State == NumberState.Infinity;

        public bool IsUndefined => State == NumberState.Undefined;

        public bool IsPositive => State == NumberState.Normal && Radicand.IsPositive;

        public bool IsNegative => false;

        public SquareRootExpression(INumberSystem radicand)
        {
            // A null radicand throws, so every later member can read Radicand without a check.
            Radicand = radicand ?? throw new ArgumentNullException(nameof(radicand));
        }

        public static INumberSystem Sqrt(INumberSystem value)
        {
            ArgumentNullException.ThrowIfNull(value);

            return new SquareRootExpression(value).Simplify();
        }

        public INumberSystem Simplify()
        {
            // Undefined, infinite and zero radicands are handled first, so the type switch only
            // sees normal nonzero values. An infinite radicand always gives positive infinity.
            if (Radicand.IsUndefined)
                return Undefined.Value;

            if (Radicand.IsInfinity)
                return Infinity.FromSign(1);

            if (Radicand.IsZero)
                return Rational.Zero;

            switch (Radicand)
            {
                case Rational rational:
                    // A rational radicand becomes a degree-2 Radical.
                    return Radical.FromRational(2, rational);

                case Radical radical:
                    return radical.Sqrt();

                case NumberProduct product:
                    return SimplifyProduct(product);

                case NumberSum sum:
                    return SimplifySum(sum);

                case SquareRootExpression nested:
                    return SimplifyNested(nested);

                default:
                    // Any other radicand type, such as a ComplexNumber, is kept wrapped.
                    return this;
            }
        }

        /// <summary>
        /// Simplifies the product first. If it collapses to another type, Simplify restarts on the
        /// result.
        /// </summary>
        private static INumberSystem SimplifyProduct(NumberProduct original)
        {
            INumberSystem simplified = original.Simplify();

            if (simplified is not NumberProduct product)
                return new SquareRootExpression(simplified).Simplify();

            Rational coefficient = product.GetRationalCoefficient();
            var nonRational = product.WithoutRationalCoefficient();

            if (coefficient.IsZero)
                return Rational.Zero;

            // With no non-rational factor left, the result is the square root of the coefficient.
            if (nonRational.Count == 0)
                return Radical.FromRational(2, coefficient);

            // A negative coefficient is left wrapped, so no square root of it is taken.
            if (coefficient.IsNegative)
                return new SquareRootExpression(product);

            // Splits √(c·√x) into √c times the root of √x. For 9·√5 the result is √9 times
            // (√5).Sqrt(), simplified.
            if (nonRational.Count == 1 &&
                nonRational[0] is Radical radical)
            {
                INumberSystem sqrtCoefficient =
                    Radical.Sqrt(coefficient);

                INumberSystem sqrtRadical =
                    radical.Sqrt();

                return new NumberProduct(
                    sqrtCoefficient,
                    sqrtRadical).Simplify();
            }

            // Products with several non-rational factors, or with a factor that is not a Radical,
            // stay wrapped.
            return new SquareRootExpression(product);
        }

        private static INumberSystem SimplifySum(NumberSum original)
        {
            INumberSystem simplified = original.Simplify();
            // NumberSum.Simplify keeps a one-term sum, so its term is taken out here.
            simplified = (simplified as NumberSum)?.GetSingleTerm() ?? simplified;

            // A sum that simplifies to another type restarts Simplify on that value.
            if (simplified is not NumberSum sum)
                return new SquareRootExpression(simplified).Simplify();

            // If denesting fails, the simplified sum stays under the root.
            return TryDenestSum(sum) ?? new SquareRootExpression(sum);
        }

        private static INumberSystem SimplifyNested(
            SquareRootExpression inner)
        {
            // The inner root is simplified before it is wrapped again.
            INumberSystem simplifiedInner = inner.Simplify();

            // A still-wrapped inner root is wrapped without another Simplify call. Calling
            // Simplify on it would re-enter this method with the same inner value.
            if (simplifiedInner is SquareRootExpression)
                return new SquareRootExpression(simplifiedInner);

            return new SquareRootExpression(simplifiedInner).Simplify();
        }

        /// <summary>
        /// Denests √(a + b√r) as √m ± √n, where m and n = (a ± √(a² − b²r)) / 2. For √(3 + 2√2):
        /// the discriminant is 9 − 8 = 1, m = 2 and n = 1, giving √2 + √1, which simplifies to √2 +
        /// 1.
        /// </summary>
        private static INumberSystem? TryDenestSum(NumberSum sum)
        {
            if (sum is null || sum.Terms.Count == 0)
                return null;

            Rational rationalPart = Rational.Zero;
            Rational radicalCoefficient = Rational.Zero;
            // A zero radicand marks that no square-root term has been seen yet.
            BigInteger radicand = BigInteger.Zero;

            foreach (INumberSystem term in sum.Terms)
            {
                if (term is Rational rational)
                {
                    rationalPart += rational;
                    continue;
                }

                if (!TryReadSqrtTerm(
                        term,
                        out Rational coefficient,
                        out Radical? radical))
                {
                    return null;
                }

                // All square-root terms must share one radicand, and their coefficients are
                // summed.
                if (radicand.IsZero)
                    radicand = radical!.Radicand;
                else if (radicand != radical!.Radicand)
                    return null;

                radicalCoefficient += coefficient;
            }

            // Returns null when there is no square-root term or the coefficients cancel, leaving
            // nothing to denest.
            if (radicand.IsZero || radicalCoefficient.IsZero)
                return null;

            Rational discriminant =
                rationalPart * rationalPart -
                radicalCoefficient * radicalCoefficient * new Rational(radicand);

            if (discriminant.IsNegative)
                return null;

            // The discriminant must be a perfect rational square, or the roots of m and n would
            // nest again.
            if (Radical.Sqrt(discriminant) is not Rational discriminantRoot)
                return null;

            Rational half = new(1, 2);
            Rational outer1 = (rationalPart + discriminantRoot) * half;
            Rational outer2 = (rationalPart - discriminantRoot) * half;

            // Both halves must be non-negative for their square roots to be real.
            if (outer1.IsNegative || outer2.IsNegative)
                return null;

            INumberSystem root1 = Radical.Sqrt(outer1);
            INumberSystem root2 = Radical.Sqrt(outer2);

            // The sign of b chooses between √m + √n and √m − √n. √(3 − 2√2) gives √2 − 1.
            return radicalCoefficient.IsPositive
                ? new NumberSum(root1, root2).Simplify()
                : new NumberSum(root1, root2.Negate()).Simplify();
        }

        /// <summary>
        /// Accepts √x or c·√x only when the Radical has degree 2, and reports the coefficient as 1
        /// for a bare root.
        /// </summary>
        internal static bool TryReadSqrtTerm(
            INumberSystem term,
            out Rational coefficient,
            out Radical? radical)
        {
            coefficient = Rational.Zero;
            radical = null;

            if (term is Radical directRadical &&
                directRadical.RadicalDegree == 2)
            {
                coefficient = Rational.One;
                radical = directRadical;
                return true;
            }

            if (term is NumberProduct product)
            {
                var remaining = product.WithoutRationalCoefficient();

                if (remaining.Count == 1 &&
                    remaining[0] is Radical productRadical &&
                    productRadical.RadicalDegree == 2)
                {
                    coefficient = product.GetRationalCoefficient();
                    radical = productRadical;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs Newton's method from a power of two at or above the root. The values fall until
        /// next ≥ x, and that x is the floor. For 10: start 4, then (4 + 2) &gt;&gt; 1 = 3, then (3
        /// + 3) &gt;&gt; 1 = 3 ≥ 3, so the result is 3.
        /// </summary>
        public static BigInteger FloorSquareRoot(BigInteger value)
        {
            if (value < BigInteger.Zero)
                throw new ArithmeticException(
                    "음수의 정수 제곱근은 정의되지 않습니다.");

            // 0 and 1 are their own roots, and the loop's division needs x > 0.
            if (value < 2)
                return value;

            // For 10 the bit length is 4, so x = 1 << 2 = 4 ≥ √10. Starting above the root keeps
            // the sequence decreasing.
            BigInteger x =
                BigInteger.One <<
                (int)((value.GetBitLength() + 1) / 2);

            while (true)
            {
                BigInteger next =
                    (x + value / x) >> 1;

                if (next >= x)
                    return x;

                x = next;
            }
        }

        /// <summary>
        /// Reports only perfect squares, and returns false for negatives rather than throwing. 49
        /// gives 7, while for 50 the floor 7 squares to 49 ≠ 50.
        /// </summary>
        public static bool TryGetSquareRoot(
            BigInteger value,
            out BigInteger root)
        {
            root = BigInteger.Zero;

            if (value < BigInteger.Zero)
                return false;

            BigInteger candidate = FloorSquareRoot(value);

            if (candidate * candidate != value)
                return false;

            root = candidate;
            return true;
        }

        /// <summary>
        /// Negation wraps the root in a product with −1 and leaves the radicand unchanged.
        /// </summary>
        public INumberSystem Negate() =>
            new NumberProduct(Rational.MinusOne, this);

        /// <summary>
        /// Returns itself, matching IsNegative always being false.
        /// </summary>
        public INumberSystem Abs() => this;

        /// <summary>
        /// A negative radicand makes Math.Sqrt return NaN.
        /// </summary>
        public double ToDouble() =>
            Math.Sqrt(Radicand.ToDouble());

        public override string ToString() =>
            $"√({Radicand})";

        public string ToLaTeX() =>
            $"\\sqrt{{{Radicand.ToLaTeX()}}}";

        public System.Windows.Controls.Canvas ToCanvas(
            double fontSize = 24,
            double padding = 4) =>
            LaTexRenderer.Render(
                ToLaTeX(),
                fontSize,
                padding,
                null);

        /// <summary>
        /// Equality compares radicands only. A wrapped root never equals a value of another type,
        /// such as a Rational.
        /// </summary>
        public bool Equals(SquareRootExpression? other) =>
            other is not null &&
            Equals(Radicand, other.Radicand);

        public override bool Equals(object? obj) =>
            Equals(obj as SquareRootExpression);

        /// <summary>
        /// The type is mixed into the hash, which stays consistent with Equals comparing only the
        /// radicand.
        /// </summary>
        public override int GetHashCode() =>
            HashCode.Combine(
                typeof(SquareRootExpression),
                Radicand);

        public static bool operator ==(
            SquareRootExpression? left,
            SquareRootExpression? right) =>
            ReferenceEquals(left, right) ||
            (left is not null &&
             right is not null &&
             left.Equals(right));

        public static bool operator !=(
            SquareRootExpression? left,
            SquareRootExpression? right) =>
            !(left == right);
    }
}
