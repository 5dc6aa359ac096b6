using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace NumberSystem
{
    /// <summary>
    /// Instances are mutable through the public Add and AddRange; an empty product stands for 1,
    /// and Kind, IsOne and Simplify all treat it that way.
    /// </summary>
    public sealed class NumberProduct : INumberSystem, IEquatable<NumberProduct>
    {
        /// <summary>
        /// Factors in insertion order. Add is the only code that writes this list, and Add unpacks
        /// products, so the list never directly holds a NumberProduct.
        /// </summary>
        private readonly List<INumberSystem> _factors = new List<INumberSystem>();

        /// <summary>
        /// Hands out the live list typed as read-only, so callers also see factors added later.
        /// </summary>
        public IReadOnlyList<INumberSystem> Factors => _factors;

        #region 생성자

        /// <summary>
        /// Empty product, equal to 1 until factors are added.
        /// </summary>
        public NumberProduct()
        {
        }

        /// <summary>
        /// A null array reaches the enumerable constructor as null and throws there; each element
        /// passes through Add in order.
        /// </summary>
        public NumberProduct(params INumberSystem[] factors)
            : this((IEnumerable<INumberSystem>)factors)
        {
        }

        /// <summary>
        /// Null elements are not filtered here; Add throws ArgumentNullException on the first one.
        /// </summary>
        public NumberProduct(IEnumerable<INumberSystem> factors)
        {
            if (factors == null) throw new ArgumentNullException(nameof(factors));
            foreach (var factor in factors) Add(factor);
        }

        /// <summary>
        /// Goes through Add, so a product argument is unpacked rather than nested.
        /// </summary>
        public NumberProduct(INumberSystem factor)
            : this()
        {
            Add(factor);
        }

        /// <summary>
        /// Used by Multiply and Divide; with two arguments the compiler prefers this overload over
        /// the params one.
        /// </summary>
        public NumberProduct(INumberSystem first, INumberSystem second)
            : this()
        {
            Add(first);
            Add(second);
        }

        #endregion

        #region 기본 성질

        /// <summary>
        /// Undefined is tested before Infinity, so 0·∞ reports Undefined. Rational is chosen by
        /// runtime type (x is Rational), not by each factor's Kind; any other mix without a complex
        /// factor is reported as RealFraction.
        /// </summary>
        public TypeOfNumber Kind
        {
            get
            {
                if (this.IsUndefined) return TypeOfNumber.Undefined;
                if (this.IsInfinity) return TypeOfNumber.Infinity;

                // An empty product is 1.
                if (_factors.Count == 0) return TypeOfNumber.Rational;

                if (_factors.Any(x => x.Kind == TypeOfNumber.ComplexNumber))
                    return TypeOfNumber.ComplexNumber;

                if (_factors.All(x => x is Rational))
                    return TypeOfNumber.Rational;

                return TypeOfNumber.RealFraction;
            }
        }

        /// <summary>
        /// Only looks for undefined or infinite factors; unlike IsUndefined, a zero beside an
        /// infinity does not count here, so such a product reports Infinity.
        /// </summary>
        public NumberState State
        {
            get
            {
                if (_factors.Any(x => x.State == NumberState.Undefined))
                    return NumberState.Undefined;

                if (_factors.Any(x => x.State == NumberState.Infinity))
                    return NumberState.Infinity;

                return NumberState.Normal;
            }
        }

        public bool IsInfinity => State == NumberState.Infinity;

        public bool IsUndefined
        {
            get
            {
                return _factors.Any(x => x.IsUndefined)
                    || (_factors.Any(x => x.IsInfinity)
                        && _factors.Any(x => x.IsZero));
            }
        }

        /// <summary>
        /// True for an empty product, since All holds vacuously.
        /// </summary>
        public bool IsExact => _factors.All(x => x.IsExact);

        /// <summary>
        /// False for an empty product, which stands for 1.
        /// </summary>
        public bool IsZero => _factors.Any(x => x.IsZero);

        /// <summary>
        /// Ones and minus ones are not counted together: (−1)(−1) is one, but 1·(−1)·(−1) has two
        /// minus ones among three factors and returns false.
        /// </summary>
        public bool IsOne
        {
            get
            {
                if (_factors.Count == 0) return true;
                if (_factors.All(x => x.IsOne)) return true;

                int minusOneCount = _factors.Count(x => x.IsMinusOne);

                return minusOneCount == _factors.Count
                    && minusOneCount % 2 == 0;
            }
        }

        /// <summary>
        /// Needs an odd number of factors, all minus one, e.g. (−1)(−1)(−1); an empty product is 1,
        /// hence false.
        /// </summary>
        public bool IsMinusOne
        {
            get
            {
                if (_factors.Count == 0) return false;

                return _factors.All(x => x.IsMinusOne)
                    && _factors.Count % 2 == 1;
            }
        }

        /// <summary>
        /// Checks runtime type only; an empty list gives true.
        /// </summary>
        public bool IsRational => _factors.All(x => x is Rational);

        /// <summary>
        /// The sign is the parity of negative factors, and an empty product has none, so it is
        /// positive. Example: (−2)·(−3)·x has two negative factors and is positive if x does not
        /// report itself negative.
        /// </summary>
        public bool IsPositive
        {
            get
            {
                if (IsZero || IsUndefined) return false;

                bool negative = false;

                foreach (var factor in _factors)
                {
                    if (factor.IsNegative)
                        negative = !negative;
                }

                return !negative;
            }
        }

        /// <summary>
        /// Uses the same parity count as IsPositive and differs only in the final negation; both
        /// are false for zero or undefined.
        /// </summary>
        public bool IsNegative
        {
            get
            {
                if (IsZero || IsUndefined) return false;

                bool negative = false;

                foreach (var factor in _factors)
                {
                    if (factor.IsNegative)
                        negative = !negative;
                }

                return negative;
            }
        }

        #endregion

        #region 조작

        /// <summary>
        /// Every write to the factor list happens here, so these rules define the list's shape.
        /// </summary>
        public void Add(INumberSystem factor)
        {
            if (factor == null) throw new ArgumentNullException(nameof(factor));

            // A zero drops every factor gathered so far, unless an infinity or undefined is among
            // them: then the zero is appended, so the product reads as undefined. Factors added
            // after it are still appended, so zero detection relies on Any rather than on the list
            // holding a single zero.
            if (factor.IsZero && !_factors.Any(x => x.IsInfinity || x.IsUndefined))
            {
                _factors.Clear();
                _factors.Add(Rational.Zero);
                return;
            }

            // Undefined replaces the whole list, so later Simplify and Kind calls see only it.
            if (factor.IsUndefined)
            {
                _factors.Clear();
                _factors.Add(Undefined.Value);
                return;
            }

            // Each inner factor goes back through Add, so the zero and undefined rules apply per
            // factor and nesting of any depth is flattened. Example: adding the product [2, x] to
            // [3] gives [3, 2, x].
            if (factor is NumberProduct p)
            {
                foreach (var f in p.Factors)
                    Add(f);
                return;
            }

            _factors.Add(factor);
        }

        /// <summary>
        /// Applies the same per-factor rules as the constructor.
        /// </summary>
        public void AddRange(IEnumerable<INumberSystem> factors)
        {
            if (factors == null) throw new ArgumentNullException(nameof(factors));

            foreach (var factor in factors)
                Add(factor);
        }

        /// <summary>
        /// Multiplies only factors whose runtime type is Rational; with none it returns One.
        /// Example: [2, x, 3/4] gives 3/2.
        /// </summary>
        public Rational GetRationalCoefficient()
        {
            Rational result = Rational.One;

            foreach (var factor in _factors)
            {
                if (factor is Rational r)
                    result *= r;
            }

            return result;
        }

        /// <summary>
        /// Returns a new list of the non-rational factors in their stored order.
        /// </summary>
        public IReadOnlyList<INumberSystem> WithoutRationalCoefficient()
        {
            return _factors.Where(x => !(x is Rational)).ToList();
        }

        #endregion

        #region 정리

        /// <summary>
        /// Returns One, Undefined, Zero or a signed Infinity early. Otherwise it flattens nested
        /// products one level, distributes over the first sum, gathers rationals and simplified
        /// radicals into one coefficient, pairs equal square roots and turns repeats into powers.
        /// The result is a single factor returned bare, this instance when nothing changed, or a
        /// new product.
        /// </summary>
        public INumberSystem Simplify()
        {
            if (_factors.Count == 0)
                return Rational.One;

            if (_factors.Any(x => x.IsUndefined))
                return Undefined.Value;

            if (_factors.Any(x => x.IsZero)
                && _factors.Any(x => x.IsInfinity))
                return Undefined.Value;

            if (_factors.Any(x => x.IsZero))
                return Rational.Zero;

            // The sign is the parity of negative factors, the infinity included: (−∞)·(−2) has two
            // negatives, so FromSign gets 1.
            if (_factors.Any(x => x.IsInfinity))
            {
                int sign = 1;

                foreach (var factor in _factors)
                {
                    if (factor.IsNegative)
                        sign *= -1;
                }

                return Infinity.FromSign(sign);
            }

            // Set when a nested product is unpacked; it blocks the return of this at the end.
            bool changed = false;

            var simplified = new List<INumberSystem>();

            foreach (var factor in _factors)
            {
                // Throws InvalidOperationException when the product appears among its own factors,
                // directly or inside a nested product.
                if (factor == this)
                    throw new InvalidOperationException(
                        "NumberProduct가 자기 자신을 factor로 포함하고 있습니다.");

                if (factor is NumberProduct p)
                {
                    changed = true;

                    foreach (var inner in p.Factors)
                    {
                        if (inner == this)
                            throw new InvalidOperationException(
                                "NumberProduct가 자기 자신을 factor로 포함하고 있습니다.");

                        simplified.Add(inner);
                    }
                    continue;
                }

                simplified.Add(factor);
            }

            if (simplified.Count == 0)
                return Rational.One;

            // Only detects whether a sum exists; DistributeOverSum locates the first one itself.
            var sum = simplified.OfType<NumberSum>().FirstOrDefault();
            if (sum != null)
            {
                // The list is rebuilt through Add, so the flattened factors pass the zero and
                // undefined rules again. DistributeOverSum returns null only when it finds no sum,
                // which the check above rules out; One is the fallback.
                var other = new NumberProduct(simplified);
                return other.DistributeOverSum() ?? Rational.One;
            }

            Rational coefficient = Rational.One;
            var body = new List<INumberSystem>();

            // Example: with [2, √8], if √8 simplifies to the product [2, √2], that 2 joins the
            // coefficient, giving coefficient 4 and body [√2].
            foreach (var factor in simplified)
            {
                if (factor is Rational r)
                {
                    coefficient *= r;
                    continue;
                }

                // Each radical is simplified on its own: a rational result is folded into the
                // coefficient, and a product result is split between coefficient and body.
                if (factor is Radical radical)
                {
                    var simplifiedRadical = radical.Simplify();

                    if (simplifiedRadical is Rational rr)
                    {
                        coefficient *= rr;
                        continue;
                    }

                    if (simplifiedRadical is NumberProduct rp)
                    {
                        foreach (var inner in rp.Factors)
                        {
                            if (inner is Rational rr2)
                                coefficient *= rr2;
                            else
                                body.Add(inner);
                        }
                        continue;
                    }

                    body.Add(simplifiedRadical);
                    continue;
                }

                body.Add(factor);
            }

            // Catches a zero that only appears once radicals are simplified, since zero factors
            // were already handled above.
            if (coefficient == Rational.Zero)
                return Rational.Zero;

            // Square-root pairs are merged before repeats are counted, so √2·√2 becomes 2 rather
            // than a power of √2.
            body = CombineSameRadicals(body);
            // The rationals that merged pairs give join the coefficient, so 2·√2·√2 becomes 4.
            foreach (var merged in body.OfType<Rational>())
                coefficient *= merged;
            body.RemoveAll(x => x is Rational);
            // Rationals were removed just above, so this only groups non-rational factors into
            // powers.
            body = CombineRepeatedFactors(body);

            var result = new List<INumberSystem>();

            // A coefficient of One is left out, so [1, x] ends as just x below.
            if (coefficient != Rational.One)
                result.Add(coefficient);

            result.AddRange(body);

            if (result.Count == 0)
                return Rational.One;

            // A lone factor is returned bare, not wrapped in a product.
            if (result.Count == 1)
                return result[0];

            if (!changed && SameFactors(_factors, result))
                return this;

            return new NumberProduct(result);
        }

        /// <summary>
        /// Pairs square roots (degree 2) with equal radicands, using each factor at most once, and
        /// puts the radicand as a Rational where the first of the pair stood. Example: [√3, x, √3,
        /// √3] gives [3, x, √3], since the third root has no partner left. Roots of other degrees
        /// and unpaired factors pass through in order.
        /// </summary>
        private static List<INumberSystem> CombineSameRadicals(List<INumberSystem> factors)
        {
            var result = new List<INumberSystem>();
            var used = new bool[factors.Count];

            for (int i = 0; i < factors.Count; i++)
            {
                if (used[i])
                    continue;

                if (factors[i] is Radical left && left.RadicalDegree == 2)
                {
                    bool combined = false;

                    for (int j = i + 1; j < factors.Count; j++)
                    {
                        if (used[j])
                            continue;

                        if (factors[j] is Radical right
                            && right.RadicalDegree == 2
                            && left.Radicand == right.Radicand)
                        {
                            result.Add(new Rational(left.Radicand));

                            used[i] = true;
                            used[j] = true;
                            combined = true;
                            break;
                        }
                    }

                    if (combined)
                        continue;
                }

                result.Add(factors[i]);
                used[i] = true;
            }

            return result;
        }

        /// <summary>
        /// Counts each non-rational factor together with later factors of the same type that are
        /// Equal, and replaces a group of n with Power(base, n) at the first occurrence. Example:
        /// [x, y, x, x] gives [x^3, y]. Rationals are copied through unchanged.
        /// </summary>
        private static List<INumberSystem> CombineRepeatedFactors(List<INumberSystem> factors)
        {
            var result = new List<INumberSystem>();
            var used = new bool[factors.Count];

            for (int i = 0; i < factors.Count; i++)
            {
                if (used[i])
                    continue;

                var baseFactor = factors[i];

                if (baseFactor is Rational)
                {
                    result.Add(baseFactor);
                    used[i] = true;
                    continue;
                }

                int count = 1;
                used[i] = true;

                for (int j = i + 1; j < factors.Count; j++)
                {
                    if (used[j])
                        continue;

                    if (AreSameNumber(baseFactor, factors[j]))
                    {
                        count++;
                        used[j] = true;
                    }
                }

                if (count == 1)
                    result.Add(baseFactor);
                else
                    result.Add(new Power(baseFactor, count));
            }

            return result;
        }

        /// <summary>
        /// Works on a copy of the list. It multiplies each term of the first sum by all the other
        /// factors, simplifies every partial product, spreads any sums those return into the
        /// result, and simplifies the whole sum. Another sum among the other factors gets
        /// distributed when its partial product is simplified. Example: 2·(a+b) gives 2a + 2b
        /// before the final NumberSum.Simplify.
        /// </summary>
        private INumberSystem DistributeOverSum()
        {
            var factors = new List<INumberSystem>(_factors);

            int sumIndex = -1;

            for (int i = 0; i < factors.Count; i++)
            {
                if (factors[i] is NumberSum)
                {
                    sumIndex = i;
                    break;
                }
            }

            // Null tells the caller there was nothing to distribute.
            if (sumIndex < 0)
                return null;

            NumberSum sum = (NumberSum)factors[sumIndex];

            var remain = new List<INumberSystem>();

            for (int i = 0; i < factors.Count; i++)
            {
                if (i == sumIndex)
                    continue;

                remain.Add(factors[i]);
            }

            NumberSum result = new NumberSum();

            foreach (var term in sum.Terms)
            {
                var productFactors = new List<INumberSystem>();

                productFactors.Add(term);
                productFactors.AddRange(remain);

                NumberProduct newProduct = new NumberProduct(productFactors);

                var simplified = newProduct.Simplify();

                // Flattens one level, so the result is a single sum of terms rather than a sum of
                // sums.
                if (simplified is NumberSum innerSum)
                {
                    foreach (var t in innerSum.Terms)
                        result.Add(t);
                }
                else
                {
                    result.Add(simplified);
                }
            }

            return result.Simplify();
        }

        private static List<INumberSystem> CombineRadicalSquares(List<INumberSystem> factors)
        {
            var result = new List<INumberSystem>();
            var used = new bool[factors.Count];

            for (int i = 0; i < factors.Count; i++)
            {
                if (used[i])
                    continue;

                if (factors[i] is Radical left)
                {
                    bool combined = false;

                    for (int j = i + 1; j < factors.Count; j++)
                    {
                        if (used[j])
                            continue;

                        if (factors[j] is Radical right
                            && left.RadicalDegree == right.RadicalDegree
                            && left.Radicand == right.Radicand)
                        {
                            INumberSystem merged;

                            if (left.RadicalDegree == 2)
                                merged = new Rational(left.Radicand);
                            else
                                merged = new Radical(left.RadicalDegree / 2, left.Radicand).Simplify();

                            result.Add(merged);
                            used[i] = true;
                            used[j] = true;
                            combined = true;
                            break;
                        }
                    }

                    if (combined)
                        continue;
                }

                result.Add(factors[i]);
                used[i] = true;
            }

            return result;
        }

        /// <summary>
        /// Multiset comparison: each element of a must match a different, not-yet-used element of
        /// b, and with equal counts that pairs every element. Example: [x, x, y] against [x, y, y]
        /// fails, because the second x finds no unused match.
        /// </summary>
        private static bool SameFactors(
            IReadOnlyList<INumberSystem> a,
            IReadOnlyList<INumberSystem> b)
        {
            if (a.Count != b.Count)
                return false;

            var used = new bool[b.Count];

            foreach (var factor in a)
            {
                bool found = false;

                for (int i = 0; i < b.Count; i++)
                {
                    if (used[i])
                        continue;

                    if (AreSameNumber(factor, b[i]))
                    {
                        used[i] = true;
                        found = true;
                        break;
                    }
                }

                if (!found)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Matches only values of exactly the same runtime type whose Equals agrees, so a Rational
        /// and another type holding the same value count as different.
        /// </summary>
        private static bool AreSameNumber(INumberSystem a, INumberSystem b)
        {
            if (ReferenceEquals(a, b))
                return true;

            if (a == null || b == null)
                return false;

            if (a.GetType() != b.GetType())
                return false;

            return a.Equals(b);
        }

        #endregion

        #region 반전

        /// <summary>
        /// Returns a new product and never changes this one. For infinity the sign is flipped, so a
        /// negative product becomes positive infinity. Otherwise only the rational coefficient is
        /// negated and the body is kept: 3·x gives [−3, x], and −1·x gives [x].
        /// </summary>
        public NumberProduct Negate()
        {
            if (IsUndefined)
                return new NumberProduct(Undefined.Value);

            if (IsInfinity)
            {
                int sign = this.IsNegative ? 1 : -1;
                return new NumberProduct(Infinity.FromSign(sign));
            }

            Rational coefficient = GetRationalCoefficient().Negate();
            var body = WithoutRationalCoefficient().ToList();

            return new NumberProduct(BuildFactors(coefficient, body));
        }

        /// <summary>
        /// Returns this same instance when the product is not negative, including zero and
        /// undefined.
        /// </summary>
        public NumberProduct Abs()
        {
            return this.IsNegative ? this.Negate() : this;
        }

        INumberSystem INumberSystem.Abs()
        {
            return Abs();
        }

        /// <summary>
        /// Omits a coefficient of One unless the body is empty, so the list is never left empty:
        /// negating −1 gives [1], not an empty product.
        /// </summary>
        private static List<INumberSystem> BuildFactors(
            Rational coefficient,
            IReadOnlyList<INumberSystem> body)
        {
            var result = new List<INumberSystem>();

            if (coefficient != Rational.One || body.Count == 0)
                result.Add(coefficient);

            result.AddRange(body);

            return result;
        }
        INumberSystem INumberSystem.Negate()
        {
            return Negate();
        }

        #endregion

        #region 연산

        /// <summary>
        /// The constructor's Add unpacks this product's factors into the new one, so this one stays
        /// unchanged; a null other throws from Add.
        /// </summary>
        public NumberProduct Multiply(INumberSystem other)
        {
            return new NumberProduct(this, other);
        }

        /// <summary>
        /// Appends other raised to −1; nothing is evaluated until Simplify.
        /// </summary>
        public NumberProduct Divide(INumberSystem other)
        {
            if (other == null) throw new ArgumentNullException(nameof(other));
            return new NumberProduct(this, new Power(other, -1));
        }

        /// <summary>
        /// Works on the simplified form. A Rational is inverted directly. A product becomes its
        /// inverted coefficient followed by each other factor raised to −1, then is simplified
        /// again. Any other single value is wrapped in Power(value, −1). Example: 2·x gives [1/2,
        /// x^−1].
        /// </summary>
        public INumberSystem Reciprocal()
        {
            var simplified = Simplify();

            if (simplified is Rational r)
                return Rational.One / r;

            if (simplified is NumberProduct p)
            {
                Rational coefficient = p.GetRationalCoefficient();

                if (coefficient.IsZero)
                    throw new DivideByZeroException();

                var reciprocal = new List<INumberSystem>
        {
            Rational.One / coefficient
        };

                foreach (var factor in p.WithoutRationalCoefficient())
                    reciprocal.Add(new Power(factor, -1));

                // 생성 후 다시 정리
                return new NumberProduct(reciprocal).Simplify();
            }

            return new Power(simplified, -1);
        }

        #endregion

        #region 출력

        /// <summary>
        /// Factors are multiplied as doubles only when Simplify returned this; otherwise the
        /// simpler value computes the result. An empty product never gets that far, since Simplify
        /// returns One for it.
        /// </summary>
        public double ToDouble()
        {
            var simplified = Simplify();

            if (!ReferenceEquals(simplified, this))
                return simplified.ToDouble();

            double result = 1;

            foreach (var factor in _factors)
                result *= factor.ToDouble();

            return result;
        }

        /// <summary>
        /// Example: coefficient 3 with body x prints 3x, coefficient −1 prints −x, and a
        /// non-integer coefficient goes in parentheses before the body.
        /// </summary>
        public override string ToString()
        {
            var simplified = Simplify();

            if (!ReferenceEquals(simplified, this))
                return simplified.ToString();
            if (_factors.Count == 0)
                return "1";

            if (IsZero)
                return "0";

            Rational coefficient = GetRationalCoefficient();
            var body = WithoutRationalCoefficient().ToList();

            if (body.Count == 0)
                return coefficient.ToString();

            var sb = new System.Text.StringBuilder();

            foreach (var factor in body)
            {
                string text = factor.ToString();

                // Sums are parenthesized so that a·(b+c) does not read as a·b+c.
                if (factor is NumberSum)
                    text = "(" + text + ")";

                sb.Append(text);
            }

            if (coefficient == Rational.One)
                return sb.ToString();

            if (coefficient == -Rational.One)
                return "-" + sb;

            // Integer coefficients are written directly before the body, with their sign.
            if (coefficient.Denominator == BigInteger.One)
                return coefficient.SignedNumerator + sb.ToString();

            return $"({coefficient}){sb}";
        }

        /// <summary>
        /// Uses the same layout as ToString, except that a fraction coefficient becomes \frac: −1/2
        /// with body B gives −\frac{B}{2}, and 3/4 gives \frac{3B}{4}. The sign is placed before
        /// \frac, so only the absolute numerator goes inside.
        /// </summary>
        public string ToLaTeX()
        {
            var simplified = Simplify();

            if (!ReferenceEquals(simplified, this))
                return simplified.ToLaTeX();
            if (_factors.Count == 0)
                return "1";

            Rational coefficient = GetRationalCoefficient();
            var body = WithoutRationalCoefficient().ToList();

            if (body.Count == 0)
                return coefficient.ToLaTeX();

            var sb = new System.Text.StringBuilder();

            foreach (var factor in body)
            {
                string text = factor.ToLaTeX();

                if (factor is NumberSum)
                    text = "\\left(" + text + "\\right)";

                sb.Append(text);
            }

            if (coefficient.IsOne)
                return sb.ToString();

            if (coefficient.IsNegative && coefficient.Abs().IsOne)
                return "-" + sb;

            BigInteger numerator = BigInteger.Abs(coefficient.Numerator);
            string sign = coefficient.Sign < 0 ? "-" : "";

            if (coefficient.Denominator == BigInteger.One)
                return sign + numerator + sb.ToString();

            if (numerator.IsOne)
                return $"{sign}\\frac{{{sb.ToString()}}}{{{coefficient.Denominator}}}";

            return $"{sign}\\frac{{{numerator}{sb.ToString()}}}{{{coefficient.Denominator}}}";
        }
        /// <summary>
        /// Unlike ToLaTeX, it does not simplify first and leaves out every rational factor; with
        /// none left it returns 1.
        /// </summary>
        public string BodyToLaTeX()
        {
            var body = WithoutRationalCoefficient().ToList();

            if (body.Count == 0)
                return "1";

            var sb = new System.Text.StringBuilder();

            foreach (var factor in body)
            {
                string text = factor.ToLaTeX();
                if (factor is NumberSum)
                    text = "\\left(" + text + "\\right)";
                sb.Append(text);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Passes the LaTeX text, font size, padding and null to LaTexRenderer.Render and returns
        /// its WPF Canvas.
        /// </summary>
        public System.Windows.Controls.Canvas ToCanvas(
            double fontSize = 24,
            double padding = 4)
        {
            return LaTexRenderer.Render(ToLaTeX(), fontSize, padding, null);
        }

        #endregion

        #region 비교 / 같음

        /// <summary>
        /// Compares raw factors, not simplified values: [2, 3] and [6] are not equal, while [x, 2]
        /// and [2, x] are.
        /// </summary>
        public bool Equals(NumberProduct other)
        {
            if (other == null)
                return false;

            return SameFactors(_factors, other._factors);
        }

        /// <summary>
        /// Any object that is not a NumberProduct becomes null and compares false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as NumberProduct);
        }

        /// <summary>
        /// Equal products hold the same multiset of factors, so their sums agree as long as each
        /// factor type hashes consistently with its own Equals.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 17;

            // Added up, so the order of the factors does not matter, as in Equals.
            foreach (var factor in _factors)
                hash += factor.GetHashCode();

            return hash;
        }

        #endregion

        #region 연산자

        /// <summary>
        /// The binary operators hand both operands to NumberArithmetic and return whatever type it
        /// produces, which need not be a product.
        /// </summary>
        public static INumberSystem operator +(NumberProduct a, NumberProduct b) => NumberArithmetic.Add(a, b);
        public static INumberSystem operator -(NumberProduct a, NumberProduct b) => NumberArithmetic.Subtract(a, b);
        public static INumberSystem operator *(NumberProduct a, NumberProduct b) => NumberArithmetic.Multiply(a, b);
        public static INumberSystem operator /(NumberProduct a, NumberProduct b) => NumberArithmetic.Divide(a, b);

        public static INumberSystem operator +(NumberProduct a, Rational b) => NumberArithmetic.Add(a, b);
        public static INumberSystem operator +(Rational a, NumberProduct b) => NumberArithmetic.Add(a, b);

        public static INumberSystem operator -(NumberProduct a, Rational b) => NumberArithmetic.Subtract(a, b);
        public static INumberSystem operator -(Rational a, NumberProduct b) => NumberArithmetic.Subtract(a, b);

        public static INumberSystem operator *(NumberProduct a, Rational b) => NumberArithmetic.Multiply(a, b);
        public static INumberSystem operator *(Rational a, NumberProduct b) => NumberArithmetic.Multiply(a, b);

        public static INumberSystem operator /(NumberProduct a, Rational b) => NumberArithmetic.Divide(a, b);
        public static INumberSystem operator /(Rational a, NumberProduct b) => NumberArithmetic.Divide(a, b);

        /// <summary>
        /// Unary minus is the only operator handled within this class, through Negate.
        /// </summary>
        public static NumberProduct operator -(NumberProduct a) => a.Negate();

        #endregion
    }
}
