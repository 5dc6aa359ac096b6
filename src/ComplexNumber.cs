/*
 * Holds a complex number as two symbolic parts, Real and Imaginary, each of them any
 * INumberSystem. Exact results are built by wrapping those parts in new NumberSum, NumberProduct
 * and Power nodes, not by evaluating them. Arithmetic methods, their operators and Pow return new
 * instances, and Simplify returns the node as it is. Square roots use the half-modulus formulas
 * with RationalRadicalHelper and SquareRootExpression, while cube roots, magnitude and argument go
 * through doubles. ToLaTeX chooses between a plain a+bi layout and a single fraction over a common
 * denominator, controlled by the per-instance useCommonDenominator flag.
 */
using System;
using System.Numerics;
using System.Text;
using System.Windows.Controls;

namespace NumberSystem
{
    /// <summary>
    /// 복소수를 exact 기호 표현으로 나타냅니다.
    ///
    /// 예:
    /// 1 + 2i
    /// sqrt(2) + sqrt(3)i
    /// 1 + sqrt(2)i
    /// i
    /// -2
    ///
    /// 소수 변환은 항상 Double 오차를 포함합니다.
    /// </summary>
    public sealed class ComplexNumber : INumberSystem, IEquatable<ComplexNumber>
    {
        public bool useCommonDenominator { get; set; } = true;

        public INumberSystem Real { get; }

        public INumberSystem Imaginary { get; }

        public TypeOfNumber Kind => TypeOfNumber.ComplexNumber;

        /// <summary>
        /// Undefined wins over Infinity: if either part is undefined the whole is undefined, even
        /// when the other part is infinite.
        /// </summary>
        public NumberState State =>
            Real.State == NumberState.Undefined || Imaginary.State == NumberState.Undefined
                ? NumberState.Undefined
                : Real.State == NumberState.Infinity || Imaginary.State == NumberState.Infinity
                    ? NumberState.Infinity
                    : NumberState.Normal;

        public bool IsInfinity => State == NumberState.Infinity;

        public bool IsUndefined => State == NumberState.Undefined;

        public bool IsExact => Real.IsExact && Imaginary.IsExact;

        public bool IsZero => Real.IsZero && Imaginary.IsZero;

        public bool IsOne => Real.IsOne && Imaginary.IsZero;

        public bool IsMinusOne => Real.IsMinusOne && Imaginary.IsZero;

        public bool IsReal => Imaginary.IsZero;

        public bool IsPureImaginary => Real.IsZero && !Imaginary.IsZero;

        /// <summary>
        /// Only a nonzero real value can be positive or negative; any nonzero imaginary part makes
        /// both IsPositive and IsNegative false, e.g. for 2+i.
        /// </summary>
        public bool IsPositive => !IsZero && Real.IsPositive && Imaginary.IsZero;

        public bool IsNegative => !IsZero && Real.IsNegative && Imaginary.IsZero;

        public void NotUseCommonDenominator() => useCommonDenominator = false;
        public void UseCommonDenominator() => useCommonDenominator = true;
        /// <summary>
        /// Each access builds a new instance, so callers may change its useCommonDenominator flag
        /// without affecting later uses.
        /// </summary>
        public static ComplexNumber Zero =>
            new ComplexNumber(Rational.Zero, Rational.Zero);

        public static ComplexNumber One =>
            new ComplexNumber(Rational.One, Rational.Zero);

        public static ComplexNumber I =>
            new ComplexNumber(Rational.Zero, Rational.One);

        public ComplexNumber(INumberSystem real, INumberSystem imaginary)
        {
            // Both parts are required; null for either throws before any property can read them.
            Real = real ?? throw new ArgumentNullException(nameof(real));
            Imaginary = imaginary ?? throw new ArgumentNullException(nameof(imaginary));

        }

        public ComplexNumber(INumberSystem real)
            : this(real, Rational.Zero)
        {
        }

        /// <summary>
        /// Integer convenience form: (3, -1) becomes 3 - i with both parts stored as Rational.
        /// </summary>
        public ComplexNumber(int real, int imaginary = 0)
            : this(new Rational(real), new Rational(imaginary))
        {
        }

        /// <summary>
        /// Sums are built per part as unsimplified NumberSum nodes, so (1+2i)+(3+4i) holds 1+3 and
        /// 2+4 until something simplifies them.
        /// </summary>
        public ComplexNumber Add(ComplexNumber o) =>
            new ComplexNumber(
                new NumberSum(Real, o.Real),
                new NumberSum(Imaginary, o.Imaginary)
            );

        /// <summary>
        /// Subtraction adds the negated parts of o.
        /// </summary>
        public ComplexNumber Subtract(ComplexNumber o) =>
            new ComplexNumber(
                new NumberSum(Real, o.Real.Negate()),
                new NumberSum(Imaginary, o.Imaginary.Negate())
            );

        public ComplexNumber Multiply(ComplexNumber o)
        {
            // (a+bi)(c+di) = (ac - bd) + (ad + bc)i; the -bd term is written as -1 times the
            // product.
            INumberSystem newReal = new NumberSum(
                new NumberProduct(Real, o.Real),
                new NumberProduct(
                    new Rational(-1),
                    new NumberProduct(Imaginary, o.Imaginary)
                )
            );

            INumberSystem newImaginary = new NumberSum(
                new NumberProduct(Real, o.Imaginary),
                new NumberProduct(Imaginary, o.Real)
            );

            return new ComplexNumber(newReal, newImaginary);
        }

        public ComplexNumber Divide(ComplexNumber o)
        {
            if (o == null)
                throw new ArgumentNullException(nameof(o));

            // A divisor whose parts both report zero throws here instead of building a 1/0 node.
            if (o.IsZero)
                throw new DivideByZeroException();

            // Uses (a+bi)/(c+di) = ((ac+bd) + (bc-ad)i)/(c²+d²). The c²+d² node is built once and
            // each part is multiplied by its -1 power. For (1+i)/(1-i): c²+d² = 2, the real part
            // is 1·1 + 1·(-1) = 0 and the imaginary part is 1·1 - 1·(-1) = 2, giving i.
            INumberSystem denominator = new NumberSum(
                new Power(o.Real, 2),
                new Power(o.Imaginary, 2)
            );

            INumberSystem newReal = new NumberSum(
                new NumberProduct(Real, o.Real),
                new NumberProduct(Imaginary, o.Imaginary)
            );

            INumberSystem newImaginary = new NumberSum(
                new NumberProduct(Imaginary, o.Real),
                new NumberProduct(
                    new Rational(-1),
                    new NumberProduct(Real, o.Imaginary)
                )
            );

            return new ComplexNumber(
                new NumberProduct(newReal, new Power(denominator, -1)),
                new NumberProduct(newImaginary, new Power(denominator, -1))
            );
        }


        public ComplexNumber Negate() =>
            new ComplexNumber(
                Real.Negate(),
                Imaginary.Negate()
            );

        INumberSystem INumberSystem.Negate() => Negate();

        public INumberSystem Abs()
        {
            // The modulus √(A²+B²) comes from RationalRadicalHelper, so it can stay symbolic
            // instead of becoming a double.
            return RationalRadicalHelper.Modulus(this);
        }

        public ComplexNumber Conjugate() =>
            new ComplexNumber(Real, Imaginary.Negate());

        /// <summary>
        /// Divides One by this, so a zero value throws DivideByZeroException.
        /// </summary>
        public ComplexNumber Reciprocal() =>
            One.Divide(this);
        /// <summary>
        /// Instance form of z + conj(z) = 2A, kept unsimplified as 2 times Real.
        /// </summary>
        public INumberSystem ConjugateSum() =>
            new NumberProduct(new Rational(2), Real);

        /// <summary>
        /// z * conjugate(z) = A^2 + B^2 exact 표현
        /// </summary>
        public INumberSystem ConjugateProduct() =>
            RationalRadicalHelper.SumOfSquares(Real, Imaginary);
        /// <summary>
        /// z = a + bi 에서
        /// z + conjugate(z) = 2a
        /// </summary>
        public static INumberSystem ConjugateSum(ComplexNumber c) =>
            new NumberProduct(new Rational(2), c.Real);

        /// <summary>
        /// 복소평면에서의 크기 |z|.
        /// 부동소수 계산이므로 근사값입니다.
        /// </summary>
        public double Magnitude => Abs().ToDouble();

        /// <summary>
        /// 복소평면에서의 편각 arg z = atan2(B, A).
        /// 부동소수 계산이므로 근사값입니다.
        /// </summary>
        public double Argument =>
            Math.Atan2(Imaginary.ToDouble(), Real.ToDouble());

        public double Arg() => Argument;

        /// <summary>
        /// 편각을 [0, 2π) 범위로 반환합니다.
        /// </summary>
        public double ArgumentPositive
        {
            get
            {
                double value = Argument;

                // Atan2 gives angles down to -π, so negative angles are shifted by 2π: -π/2
                // becomes 3π/2.
                return value < 0
                    ? value + 2 * Math.PI
                    : value;
            }
        }

        public double ToDouble()
        {
            // A complex value has no single double, so this throws even when the imaginary part is
            // zero. Numeric callers use GetComplexOfNumerics, Magnitude or Argument instead.
            throw new InvalidOperationException(
                "Cannot convert complex number to double."
            );
        }

        public INumberSystem Simplify()
        {
            // Returns the node unchanged; the parts are not simplified here.
            return this;
        }

        /// <summary>
        /// 복소수의 정수 거듭제곱.
        /// exponent가 0이면 1, 음수면 reciprocal 후 거듭제곱합니다.
        /// </summary>
        public ComplexNumber Pow(int exponent)
        {
            // z^0 returns One for every z, zero included.
            if (exponent == 0)
                return One;

            // Negative powers invert first, since z^-3 = (1/z)^3; a zero value with a negative
            // exponent therefore throws from Divide.
            if (exponent < 0)
                return Reciprocal().Pow(-exponent);

            // Square-and-multiply. For exponent 5 (binary 101), result takes z and the base
            // becomes z², then z⁴, and the last set bit multiplies result by z⁴, giving z⁵.
            ComplexNumber result = One;
            ComplexNumber baseValue = this;
            int power = exponent;

            while (power > 0)
            {
                if ((power & 1) != 0)
                    result = result.Multiply(baseValue);

                power >>= 1;

                // The last squaring is skipped once no bits remain, since its result would go
                // unused.
                if (power > 0)
                    baseValue = baseValue.Multiply(baseValue);
            }

            return result;
        }

        /// <summary>
        /// 드 무아브르 정리 형태의 정수 거듭제곱.
        ///
        /// 기호 표기로는 다음이 아니라:
        /// (cos θ + i sin θ)^n
        ///
        /// 다음과 같은 a + 0i, b * i 형태의 거듭제곱 곱셈이다:
        /// (a + bi)^n
        ///
        /// 주의: 이 함수는 실제 cos/sin 근사 변환이 아닙니다.
        /// </summary>
        public ComplexNumber DeMoivre(int exponent) =>
            Pow(exponent);

        /// <summary>
        /// 복소수의 제곱근 기호 표현.
        /// √z to (a + bi) where a^2 - b^2 = A, 2ab = B, z = A + Bi.
        /// </summary>
        public static ComplexNumber ComplexSqrt(ComplexNumber z)
        {
            if (z == null)
                throw new ArgumentNullException(nameof(z));

            // Zero is answered directly, before any modulus is built.
            if (z.IsZero)
                return ComplexNumber.Zero;

            // Uses √z = √((|z|+A)/2) ± i√((|z|-A)/2). For z = 3+4i, |z| = 5, so the candidates are
            // (5+3)/2 = 4 and (5-3)/2 = 1, and the root is 2 + i.
            INumberSystem modulus = RationalRadicalHelper.Modulus(z);

            INumberSystem realCandidate = new NumberSum(modulus, z.Real);
            realCandidate = new NumberProduct(new Rational(1, 2), realCandidate).Simplify();

            INumberSystem imaginaryCandidate = new NumberSum(modulus, z.Real.Negate()).Simplify();
            imaginaryCandidate = new NumberProduct(new Rational(1, 2), imaginaryCandidate).Simplify();

            INumberSystem realPart = SquareRootExpression.Sqrt(realCandidate);
            INumberSystem imaginaryPart = SquareRootExpression.Sqrt(imaginaryCandidate);

            // 주 제곱근은 2ab = B의 부호를 맞춰서 고른다.
            if (z.Imaginary.IsNegative)
                imaginaryPart = imaginaryPart.Negate();

            // When B is zero the imaginary part keeps its nonnegative root, so for -4 the
            // candidates are 0 and 4 and the result is 0 + 2i.
            return new ComplexNumber(realPart, imaginaryPart);
        }

        public static ComplexNumber ComplexCubeRoot(ComplexNumber z)
        {
            if (z == null)
                throw new ArgumentNullException(nameof(z));

            if (z.IsZero)
                return ComplexNumber.Zero;

            // Unlike ComplexSqrt, this works in doubles: the principal root takes the cube root of
            // the modulus and a third of the angle. For z = -8, r = 8 and θ = π, so the root is
            // 2(cos π/3 + i sin π/3) ≈ 1 + 1.732i, not -2.
            System.Numerics.Complex complex = z.GetComplexOfNumerics();
            double r = complex.Magnitude;
            double θ = Math.Atan2(complex.Imaginary, complex.Real);

            double rootModulus = Math.Pow(r, 1.0 / 3.0);
            double rootAngle = θ / 3;

            double real = rootModulus * Math.Cos(rootAngle);
            double imaginary = rootModulus * Math.Sin(rootAngle);

            // The double parts are wrapped in Rational values, so the result carries the
            // floating-point error of the trigonometry instead of an exact radical.
            return new ComplexNumber(new Rational(real), new Rational(imaginary));
        }

        public override string ToString()
        {
            // Purely real values print as the real part alone, so 3 + 0i prints as 3.
            if (Imaginary.IsZero)
                return Real.ToString();

            if (Real.IsZero)
            {
                // Imaginary parts of exactly 1 or -1 print as i or -i without a coefficient. Only
                // Rational parts are matched here, while ToLaTeXNormal tests IsOne and IsMinusOne.
                if (Imaginary is Rational rat && rat == Rational.One)
                    return "i";

                if (Imaginary is Rational rat2 && rat2 == -Rational.One)
                    return "-i";

                if (Imaginary.IsNegative)
                    return "-" + Imaginary.Negate() + "i";

                return Imaginary + "i";
            }

            // A negative imaginary part is negated and printed after a minus sign, giving 1 - 2i
            // and not 1 + -2i.
            if (Imaginary.IsNegative)
                return Real + " - " + Imaginary.Negate() + "i";

            return Real + " + " + Imaginary + "i";
        }
        public string ToLaTeX()
        {
            // The common-denominator form is chosen only when the flag is on and both parts have
            // non-integer rational coefficients. A part that is neither Rational nor a product
            // counts as 1, an integer. So 1/2 + (1/3)i becomes one fraction, while 1/2 + i does
            // not.
            Rational realCoeff = GetRationalCoefficient(Real);
            Rational imagCoeff = GetRationalCoefficient(Imaginary);

            if(useCommonDenominator && !realCoeff.IsInteger && !imagCoeff.IsInteger)
                return ToCommonDenominatorLaTeX();
            else
                return ToLaTeXNormal();
        }
        public string ToLaTeXNormal()
        {
            // Same layout as ToString but in LaTeX; any part reporting ±1 drops its coefficient.
            if (Imaginary.IsZero)
                return Real.ToLaTeX();

            if (Real.IsZero)
            {
                if (Imaginary.IsOne)
                    return "i";

                if (Imaginary.IsMinusOne)
                    return "-i";

                if (Imaginary.IsNegative)
                    return "-" + Imaginary.Negate().ToLaTeX() + "i";

                return Imaginary.ToLaTeX() + "i";
            }

            if (Imaginary.IsOne)
                return Real.ToLaTeX() + " + i";

            if (Imaginary.IsMinusOne)
                return Real.ToLaTeX() + " - i";

            // Mixed values write the sign between the parts without spaces, unlike the ± i cases
            // above.
            if (Imaginary.IsNegative)
                return Real.ToLaTeX() + "-" + Imaginary.Negate().ToLaTeX() + "i";

            return Real.ToLaTeX() + "+" + Imaginary.ToLaTeX() + "i";
        }

        public Canvas ToCanvas(double fontSize = 24, double padding = 4)
        {
            return LaTexRenderer.Render(ToLaTeX(), fontSize: fontSize, padding: padding);
        }

        /// <summary>
        /// Equality and GetHashCode both use only Real and Imaginary; the useCommonDenominator flag
        /// is ignored.
        /// </summary>
        public bool Equals(ComplexNumber o) =>
            o != null &&
            Real.Equals(o.Real) &&
            Imaginary.Equals(o.Imaginary);

        public override bool Equals(object obj) =>
            Equals(obj as ComplexNumber);

        public override int GetHashCode() =>
            HashCode.Combine(Real, Imaginary);
        public System.Numerics.Complex GetComplexOfNumerics()
        {
            // Each part must convert to a double; ComplexCubeRoot relies on this.
            double realDouble = Real.ToDouble();
            double imagDouble = Imaginary.ToDouble();
            return new System.Numerics.Complex(realDouble, imagDouble);
        }
        private static Rational GetRationalCoefficient(INumberSystem value)
        {
            // Gives the rational factor used for the common denominator. A Rational is its own
            // coefficient, a product supplies its own, and anything else counts as 1.
            if (value is Rational rat)
                return rat;

            if (value is NumberProduct prod)
                return prod.GetRationalCoefficient();

            return Rational.One;
        }
        public string ToCommonDenominatorLaTeX()
        {
            Rational realCoeff = GetRationalCoefficient(Real);
            Rational imagCoeff = GetRationalCoefficient(Imaginary);

            if (realCoeff == null || imagCoeff == null)
                return ToLaTeX();

            // The denominators are brought to their least common multiple. For 1/2 + (1/3)i the
            // LCM is 6, the numerators become 1·3 = 3 and 1·2 = 2, and the output is
            // \frac{3+2i}{6}.
            BigInteger lcm = Integer.LCM(
                BigInteger.Abs(realCoeff.Denominator),
                BigInteger.Abs(imagCoeff.Denominator));

            BigInteger realNumerator = realCoeff.SignedNumerator * (lcm / realCoeff.Denominator);
            BigInteger imagNumerator = imagCoeff.SignedNumerator * (lcm / imagCoeff.Denominator);

            StringBuilder inside = new StringBuilder();

            // A zero numerator is left out; if both are zero the result is "0". The non-rational
            // body of the real part follows its numerator.
            if (realNumerator != BigInteger.Zero)
            {
                inside.Append(realNumerator);
                // A non-rational real part appends its symbolic text after the scaled numerator. A
                // product contributes its BodyToLaTeX, and any other type its full LaTeX.
                if (Real.Kind != TypeOfNumber.Rational)
                    inside.Append(Real is NumberProduct realProduct ? realProduct.BodyToLaTeX() : Real.ToLaTeX());
            }

            if (imagNumerator != BigInteger.Zero)
            {
                BigInteger coeffAbs = BigInteger.Abs(imagNumerator);

                // The imaginary sign goes between the parts when a real numerator was written, and
                // leads the output otherwise.
                if (inside.Length > 0)
                    inside.Append(imagNumerator > BigInteger.Zero ? "+" : "-");
                else if (imagNumerator < BigInteger.Zero)
                    inside.Append("-");

                // A coefficient of magnitude 1 is dropped so the term reads i and not 1i.
                if (!coeffAbs.IsOne)
                    inside.Append(coeffAbs);

                if (Imaginary is NumberProduct prod)
                {
                    if (Imaginary.Kind != TypeOfNumber.Rational)
                        inside.Append(prod.BodyToLaTeX());
                }
                else if (Imaginary is Radical r)
                    inside.Append(r.ToLaTeX());
                else if (!(Imaginary is Rational))
                    inside.Append(Imaginary.ToLaTeX());
                inside.Append("i");
            }

            if (inside.Length == 0)
                return "0";

            // No fraction is drawn when the LCM is 1, which happens only when both denominators
            // are 1.
            if (lcm == BigInteger.One)
                return inside.ToString();

            return "\\frac{" + inside + "}{" + lcm + "}";
        }

        /// <summary>
        /// Complex-with-complex operators stay in this class and return ComplexNumber. Operators
        /// that mix in a Rational go through NumberArithmetic and return INumberSystem.
        /// </summary>
        public static ComplexNumber operator +(ComplexNumber a, ComplexNumber b) => a.Add(b);
        public static ComplexNumber operator -(ComplexNumber a, ComplexNumber b) => a.Subtract(b);
        public static ComplexNumber operator *(ComplexNumber a, ComplexNumber b) => a.Multiply(b);
        public static ComplexNumber operator /(ComplexNumber a, ComplexNumber b) => a.Divide(b);

        public static INumberSystem operator +(ComplexNumber a, Rational b) => NumberArithmetic.Add(a, b);
        public static INumberSystem operator +(Rational a, ComplexNumber b) => NumberArithmetic.Add(a, b);
        public static INumberSystem operator -(ComplexNumber a, Rational b) => NumberArithmetic.Subtract(a, b);
        public static INumberSystem operator -(Rational a, ComplexNumber b) => NumberArithmetic.Subtract(a, b);
        public static INumberSystem operator *(ComplexNumber a, Rational b) => NumberArithmetic.Multiply(a, b);
        public static INumberSystem operator *(Rational a, ComplexNumber b) => NumberArithmetic.Multiply(a, b);
        public static INumberSystem operator /(ComplexNumber a, Rational b) => NumberArithmetic.Divide(a, b);
        public static INumberSystem operator /(Rational a, ComplexNumber b) => NumberArithmetic.Divide(a, b);

        /// <summary>
        /// Unary minus negates both parts.
        /// </summary>
        public static ComplexNumber operator -(ComplexNumber a) => a.Negate();
    }
}
