/*
 * Recognises values built only from rationals and radicals, splits them into a rational part plus
 * a rational multiple of one radical, and squares them, adds squares and takes complex moduli. The
 * Try methods pattern-match on Rational, Radical, NumberProduct and NumberSum. They read products
 * through GetRationalCoefficient and WithoutRationalCoefficient, and any other shape makes them
 * return false. Square hands products and sums to SquareProduct and SquareSum, which call Square
 * again on the parts. SumOfSquares adds two such squares, and Modulus takes the square root of
 * that result by its shape. No state is kept between calls.
 */
using System;
using System.Collections.Generic;

namespace NumberSystem
{
    /// <summary>
    /// Rational과 Radical 조합으로만 이루어진 값을 인식하고 변환하기 위한 헬퍼 클래스입니다.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Complex, RealFraction과 같은 복소수 및 분수 구조에서 Real/Imaginary 부분의 타입 검사, 추출,
    /// 제곱 및 제곱합(√(a² + b²))과 같은 계산을 일관되게 처리하기 위해 제공됩니다.
    /// </para>
    /// <para>
    /// 공개되는 연산들은 모두 정확한 값의 유지를 기본 원칙으로 합니다. 부동소수점 연산을 사용하지 않으며,
    /// 결과를 더 정밀하게 단순화할 수 없을 경우 예외를 발생시키거나 <c>false</c>를 반환하여 근사값으로의 변환을 방지합니다.
    /// </para>
    /// </remarks>
    public static class RationalRadicalHelper
    {
        /// <summary>
        /// 값이 Rational 또는 Rational과 Radical의 사칙연산 형태로만 구성되는지 확인하고, 해당 구성 요소를 분리합니다.
        /// </summary>
        /// <param name="value">검사할 대상 값입니다.</param>
        /// <param name="rationalPart">추출된 유리수 부분입니다.</param>
        /// <param name="radicalCoefficient">거듭제곱근 앞의 유리수 계수입니다.</param>
        /// <param name="radical">검출된 거듭제곱근 부분입니다.</param>
        /// <remarks>
        /// <para>
        /// 지원하는 패턴은 다음과 같습니다.
        /// <list type="bullet">
        /// <item><description><c>Rational</c></description></item>
        /// <item><description><c>a + b√x</c> 형태의 값</description></item>
        /// </list>
        /// 이 외의 구조(예: 여러 radical term)가 포함된 경우에는 <c>false</c>를 반환합니다.
        /// </para>
        /// </remarks>
        public static bool TrySplit(
            INumberSystem value,
            out Rational rationalPart,
            out Rational radicalCoefficient,
            out Radical? radical)
        {
            // Out parameters are filled before any return. The coefficient defaults to One so that
            // a bare Radical reads as 1·√x.
            rationalPart = Rational.Zero;
            radicalCoefficient = Rational.One;
            radical = null;

            if (value is null)
                return false;

            // A Rational leaves radical null, so callers tell the pure-rational case from a + b√x
            // by checking radical for null.
            if (value is Rational rational)
            {
                rationalPart = rational;
                return true;
            }

            // A bare radical keeps rational part zero and coefficient one.
            if (value is Radical directRadical)
            {
                radical = directRadical;
                return true;
            }

            if (value is NumberProduct product)
                return TrySplitProduct(product, out rationalPart, out radicalCoefficient, out radical);

            if (value is NumberSum sum)
                return TrySplitSum(sum, out rationalPart, out radicalCoefficient, out radical);

            // Every other type fails here, including ComplexNumber.
            return false;
        }

        /// <summary>
        /// Reads a product as c·√x with a zero rational part. For 2·√3 it gives coefficient 2 and
        /// radical √3.
        /// </summary>
        private static bool TrySplitProduct(
            NumberProduct product,
            out Rational rationalPart,
            out Rational radicalCoefficient,
            out Radical? radical)
        {
            rationalPart = Rational.Zero;
            radicalCoefficient = Rational.One;
            radical = null;

            if (product is null)
                return false;

            Rational coefficient = product.GetRationalCoefficient();
            IReadOnlyList<INumberSystem> nonRationalFactors = product.WithoutRationalCoefficient();

            // Exactly one non-rational factor must remain, and it must be a Radical. A product
            // with no non-rational factor fails here, as does one with two radicals such as
            // 2·√3·√5.
            if (nonRationalFactors.Count != 1 || nonRationalFactors[0] is not Radical foundRadical)
                return false;

            radicalCoefficient = coefficient;
            radical = foundRadical;
            return true;
        }

        /// <summary>
        /// Adds up the rational terms and accepts at most one radical term, bare or with a
        /// coefficient. For 1 + 2√3 + 1/2 it gives 3/2, 2 and √3. 1 + √3 + √3 returns false because
        /// radical terms are not merged, even when they match.
        /// </summary>
        private static bool TrySplitSum(
            NumberSum sum,
            out Rational rationalPart,
            out Rational radicalCoefficient,
            out Radical? radical)
        {
            rationalPart = Rational.Zero;
            radicalCoefficient = Rational.One;
            radical = null;
            if (sum is null)
                return false;

            Rational foundRationalPart = Rational.Zero;
            // The coefficient is overwritten when a radical term is found and is never
            // accumulated.
            Rational foundRadicalCoefficient = Rational.Zero;
            Radical? foundRadical = null;

            foreach (INumberSystem term in sum.Terms)
            {
                if (term is Rational termRational)
                {
                    foundRationalPart += termRational;
                    continue;
                }

                if (term is Radical termRadical)
                {
                    // A second radical term rejects the whole sum.
                    if (foundRadical != null)
                        return false;

                    foundRadical = termRadical;
                    foundRadicalCoefficient = Rational.One;
                    continue;
                }

                if (term is NumberProduct termProduct)
                {
                    Rational coefficient = termProduct.GetRationalCoefficient();
                    IReadOnlyList<INumberSystem> nonRationalFactors = termProduct.WithoutRationalCoefficient();

                    if (nonRationalFactors.Count != 1 || nonRationalFactors[0] is not Radical productRadical)
                        return false;

                    if (foundRadical != null)
                        return false;

                    foundRadical = productRadical;
                    foundRadicalCoefficient = coefficient;
                    continue;
                }

                // Nested sums and any other term type reject the sum.
                return false;
            }

            // Without a radical term only the rational part is set. The coefficient stays One and
            // radical stays null, and an empty sum yields zero with true.
            if (foundRadical is null)
            {
                rationalPart = foundRationalPart;
                return true;
            }

            rationalPart = foundRationalPart;
            radicalCoefficient = foundRadicalCoefficient;
            radical = foundRadical;
            return true;
        }

        /// <summary>
        /// 값이 Rational로 직접 표현되는지 확인합니다.
        /// </summary>
        /// <param name="value">검사할 대상 값입니다.</param>
        /// <param name="result">추출된 Rational 값입니다.</param>
        public static bool TryGetRational(INumberSystem value, out Rational result)
        {
            // Type patterns never match null, so a null value falls to the default branch.
            switch (value)
            {
                case Rational rational:
                    result = rational;
                    return true;

                // Radical, product and sum count only when their own IsRational flag is set.
                case Radical { IsRational: true } radical:
                    result = radical.ToRational();
                    return true;

                // For a product flagged rational, only its rational coefficient is returned.
                case NumberProduct { IsRational: true } product:
                    result = product.GetRationalCoefficient();
                    return true;

                case NumberSum { IsRational: true } sum:
                    // Every term is Rational, so TrySplitSum adds them up; an empty sum gives zero.
                    return TrySplitSum(sum, out result, out _, out _);

                default:
                    result = Rational.Zero;
                    return false;
            }
        }

        /// <summary>
        /// 값이 Rational 또는 Rational + Radical 형태인지 확인합니다.
        /// </summary>
        /// <param name="value">검사할 대상 값입니다.</param>
        public static bool IsRationalPlusRadical(INumberSystem value)
        {
            // Accepts the same shapes as TrySplit, but without extracting the parts.
            if (value is null)
                return false;

            if (value is Rational)
                return true;

            if (value is Radical)
                return true;

            if (value is NumberProduct product)
            {
                IReadOnlyList<INumberSystem> nonRationalFactors = product.WithoutRationalCoefficient();

                // Uses the same shape test as TrySplitProduct.
                return nonRationalFactors.Count == 1 && nonRationalFactors[0] is Radical;
            }

            if (value is NumberSum sum)
            {
                // The split parts are discarded; only TrySplitSum's success matters.
                return TrySplitSum(sum, out _, out _, out _);
            }

            return false;
        }

        /// <summary>
        /// Reads a sum as p + q√r. It adds up all rational terms and, unlike TrySplitSum, merges
        /// square-root terms that share a radicand. For example, 1 + 2√3 + 1/2 + √3 gives p = 3/2,
        /// q = 3 and r = 3.
        /// </summary>
        public static bool TryGetRationalPlusSquareRoot(
            NumberSum sum,
            out Rational p,
            out Rational q,
            out Rational r)
        {
            // r is the shared radicand and q is the sum of coefficients of the square-root terms.
            p = Rational.Zero;
            q = Rational.Zero;
            r = Rational.Zero;

            if (sum is null)
                return false;

            bool hasRadical = false;

            foreach (INumberSystem item in sum.Terms)
            {
                if (item is Rational rational)
                {
                    p += rational;
                    continue;
                }

                Radical radical;
                Rational coefficient;

                if (item is Radical directRadical)
                {
                    coefficient = Rational.One;
                    radical = directRadical;
                }
                else if (item is NumberProduct product)
                {
                    IReadOnlyList<INumberSystem> remaining = product.WithoutRationalCoefficient();

                    // The product must reduce to a rational coefficient times a single Radical.
                    if (remaining.Count != 1 ||
                        remaining[0] is not Radical productRadical)
                    {
                        return false;
                    }

                    coefficient = product.GetRationalCoefficient();
                    radical = productRadical;
                }
                else
                {
                    return false;
                }

                // Only square roots are accepted, so a cube root rejects the whole sum.
                if (radical.RadicalDegree != 2L)
                    return false;

                // The radicand is turned into a Rational so it can be compared with r and returned
                // in it.
                Rational radicandRational = new Rational(radical.Radicand);

                // The first square-root term fixes r. Each later one must have the same radicand.
                if (!hasRadical)
                {
                    r = radicandRational;
                    hasRadical = true;
                }
                else if (r != radicandRational)
                {
                    return false;
                }

                q += coefficient;
            }

            // A sum whose square roots cancel gives false. For 5 + √2 − √2, q reaches 0.
            return hasRadical && !q.IsZero;
        }

        /// <summary>
        /// 값을 제곱합니다.
        /// </summary>
        /// <param name="value">제곱할 값입니다.</param>
        /// <remarks>
        /// Rational은 곱셈 결과를 정확히 계산하고, Radical은 <see cref="Radical.Multiply(Radical)"/>을 사용합니다.
        /// </remarks>
        public static INumberSystem Square(INumberSystem value)
        {
            // Dispatches on the value's type, and SquareSum calls back into Square for each term.
            // Other types throw NotSupportedException.
            ArgumentNullException.ThrowIfNull(value);

            if (value is Rational rational)
                return rational * rational;

            // Radical.Multiply decides the result type, so √x·√x may come back as a Rational or as
            // another form.
            if (value is Radical radical)
                return radical.Multiply(radical);

            if (value is NumberProduct product)
                return SquareProduct(product);

            if (value is NumberSum sum)
                return SquareSum(sum);

            throw new NotSupportedException(
                $"현재 {nameof(RationalRadicalHelper)}.{nameof(Square)}는 {value.GetType().Name}을 지원하지 않습니다.");
        }

        /// <summary>
        /// Uses (c·√x)² = c²·(√x)². For 3√2 the coefficient squares to 9, and √2·√2 is computed by
        /// Radical.Multiply; if that returns the Rational 2, the result is 18.
        /// </summary>
        private static INumberSystem SquareProduct(NumberProduct product)
        {
            Rational coefficient = product.GetRationalCoefficient();
            IReadOnlyList<INumberSystem> nonRationalFactors = product.WithoutRationalCoefficient();

            // A purely rational product squares just its coefficient.
            if (nonRationalFactors.Count == 0)
            {
                return coefficient * coefficient;
            }

            if (nonRationalFactors.Count == 1 &&
                nonRationalFactors[0] is Radical radical)
            {
                INumberSystem radicalSquared = radical.Multiply(radical);
                Rational coefficientSquared = coefficient * coefficient;

                // When c is 1 or −1, the coefficient is dropped and only the radical's square is
                // returned.
                if (coefficientSquared == Rational.One)
                    return radicalSquared;

                // A rational square of the radical folds into one Rational; otherwise the result
                // stays a product.
                return radicalSquared is Rational radicalRational
                    ? coefficientSquared * radicalRational
                    : new NumberProduct(coefficientSquared, radicalSquared);
            }

            throw new NotSupportedException(
                $"현재 {nameof(Square)}는 단일 {nameof(Radical)}을 포함한 {nameof(NumberProduct)}만 지원합니다.");
        }

        /// <summary>
        /// Expands (a + b)² as a² + 2ab + b². Empty sums give zero, one-term sums square their
        /// term, and three or more terms throw.
        /// </summary>
        private static INumberSystem SquareSum(NumberSum sum)
        {
            IReadOnlyList<INumberSystem> terms = sum.Terms;

            if (terms.Count == 0)
                return Rational.Zero;

            if (terms.Count == 1)
                return Square(terms[0]);

            if (terms.Count != 2)
            {
                throw new NotSupportedException(
                    $"현재 {nameof(Square)}는 두 항으로 이루어진 {nameof(NumberSum)}만 지원합니다.");
            }

            INumberSystem a = terms[0];
            INumberSystem b = terms[1];

            // Each term is squared first, so a term Square cannot handle throws before the cross
            // term is built.
            INumberSystem aSquared = Square(a);
            INumberSystem bSquared = Square(b);

            // The cross term is built as a NumberProduct and simplified, not squared, then doubled
            // in a second product. For (1 + √2)² the three parts are 1, 2·(1·√2) and the square of
            // √2, and their sum is simplified last.
            INumberSystem extraTerm =
                new NumberProduct(a, b)
                    .Simplify();

            INumberSystem extraTermDoubled =
                new NumberProduct(new Rational(2), extraTerm)
                    .Simplify();

            NumberSum result =
                new NumberSum(new INumberSystem[]
                {
                    aSquared,
                    extraTermDoubled,
                    bSquared
                });

            return result.Simplify();
        }

        private static INumberSystem Multiply(INumberSystem left, INumberSystem right)
        {
            if (left is Rational a && right is Rational b)
                return a * b;

            if (left is Radical x && right is Radical y)
                return x.Multiply(y);

            if (left is Rational r1 && right is Radical x1)
                return new NumberProduct(r1, x1).Simplify();

            if (left is Radical x2 && right is Rational r2)
                return new NumberProduct(r2, x2).Simplify();

            if (left is NumberProduct leftProduct)
                return new NumberProduct(leftProduct, right).Simplify();

            if (right is NumberProduct rightProduct)
                return new NumberProduct(left, rightProduct).Simplify();

            return new NumberProduct(left, right).Simplify();
        }

        /// <summary>
        /// <c>a² + b²</c>를 정확히 계산합니다.
        ///
        /// To keep complex modulus logic root-convention-independent, squared modulus calculations operate on
        /// squares directly and do not assume sign/root branch conventions.
        /// </summary>
        public static INumberSystem SumOfSquares(INumberSystem a, INumberSystem b)
        {
            ArgumentNullException.ThrowIfNull(a);
            ArgumentNullException.ThrowIfNull(b);

            // Square throws NotSupportedException for shapes outside rational and radical forms,
            // so such inputs fail before the addition.
            INumberSystem aSquared = Square(a);
            INumberSystem bSquared = Square(b);

            // NumberArithmetic.Add unwraps a one-term sum, so 3² + 4² comes back as the Rational 25.
            return NumberArithmetic.Add(aSquared, bSquared);
        }

        /// <summary>
        /// Squared modulus of the value represented by <paramref name="real"/> and <paramref name="imaginary"/>:
        /// <c>real² + imaginary²</c>.
        /// </summary>
        public static INumberSystem ModulusSquared(INumberSystem real, INumberSystem imaginary)
            => SumOfSquares(real, imaginary);

        /// <summary>
        /// Modulus of <paramref name="real"/> + <paramref name="imaginary"/> i.
        /// This uses <see cref="Radical.Sqrt"/> and NumberProduct arithmetic.
        /// </summary>
        public static INumberSystem Modulus(INumberSystem real, INumberSystem imaginary)
        {
            ArgumentNullException.ThrowIfNull(real);
            ArgumentNullException.ThrowIfNull(imaginary);

            // |z|² is computed first and its shape picks the root. For real 3 and imaginary 4 it
            // comes back as the Rational 25, which Radical.Sqrt handles.
            INumberSystem squaredModulus = ModulusSquared(real, imaginary);

            if (squaredModulus is Rational rational)
                return Radical.Sqrt(rational);

            // If |z|² is itself a radical, its own Sqrt method takes the root.
            if (squaredModulus is Radical radical)
                return radical.Sqrt();

            // A product c·√x is rooted as √c times the root of √x, and the product is simplified.
            if (squaredModulus is NumberProduct product)
            {
                Rational coefficient = product.GetRationalCoefficient();
                IReadOnlyList<INumberSystem> nonRationalFactors = product.WithoutRationalCoefficient();

                if (nonRationalFactors.Count == 1 && nonRationalFactors[0] is Radical radicalFactor)
                {
                    // A zero coefficient makes the whole product zero.
                    if (coefficient.IsZero)
                        return Rational.Zero;

                    // A squared modulus below zero cannot come from real parts, so it throws
                    // rather than returning a root.
                    if (coefficient.IsNegative)
                    {
                        throw new ArithmeticException("절댓값 제곱은 음수가 될 수 없습니다.");
                    }

                    INumberSystem sqrtCoefficient = Radical.Sqrt(coefficient);
                    INumberSystem sqrtRadical = radicalFactor.Sqrt();
                    INumberSystem result = new NumberProduct(sqrtCoefficient, sqrtRadical);

                    return result.Simplify();
                }
            }

            // Any other shape of |z|² throws, including a sum left as p + q√r.
            throw new NotSupportedException(
                "현재 Modulus는 |z|²가 Rational, Radical 또는 Rational * Radical 형태로 단순화되는 경우만 지원합니다.");
        }

        /// <summary>
        /// Takes the modulus from the complex number's Real and Imaginary parts.
        /// </summary>
        public static INumberSystem Modulus(ComplexNumber value)
        {
            ArgumentNullException.ThrowIfNull(value);

            return Modulus(value.Real, value.Imaginary);
        }
    }
}
