/*
 * Keeps a flattened sum of number terms and merges like terms as each one is added. Add sends each
 * term by kind: zeros are dropped, an undefined term collapses the whole sum, nested sums are
 * flattened, rationals fold into an existing rational term, products merge by their rational
 * coefficient, infinities combine by sign, and anything else merges with equal terms. The yes/no
 * properties are worked out from the stored terms or from the floating-point value. For text and
 * LaTeX output, each term is split into a signed fraction and a symbolic part, which can then be
 * written term by term, over one common denominator, or grouped by shared denominator. The
 * operators hand off to NumberArithmetic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Text;
using Canvas = System.Windows.Controls.Canvas;

namespace NumberSystem
{
    public sealed class NumberSum : INumberSystem
    {
        /// <summary>
        /// Only Add and its private helpers change this list. Terms keep the order in which they
        /// first arrived, and every output string lists them in that order.
        /// </summary>
        private readonly List<INumberSystem> _terms = new List<INumberSystem>();

        public IReadOnlyList<INumberSystem> Terms => _terms;

        public TypeOfNumber Kind => TypeOfNumber.Sum;

        /// <summary>
        /// Undefined is checked before Infinity, so a sum holding both an undefined and an infinite
        /// term reports Undefined.
        /// </summary>
        public NumberState State
        {
            get
            {
                if (_terms.Any(x => x.State == NumberState.Undefined))
                    return NumberState.Undefined;
                if (_terms.Any(x => x.State == NumberState.Infinity))
                    return NumberState.Infinity;
                return NumberState.Normal;
            }
        }

        public bool IsExact => _terms.All(x => x.IsExact);
        /// <summary>
        /// Add drops zero terms, so an empty list is the usual form of a zero sum and is reported
        /// as zero here.
        /// </summary>
        public bool IsZero => _terms.Count == 0 || _terms.All(x => x.IsZero);
        /// <summary>
        /// All returns true on an empty list, so an empty sum counts as rational.
        /// </summary>
        public bool IsRational => _terms.All(x => x is Rational);
        public bool IsIrrational => !IsRational;
        public bool IsUndefined => _terms.Any(x => x.IsUndefined);
        public bool IsInfinity => _terms.Any(x => x.IsInfinity);
        public bool IsOne => ToDouble() == 1d;
        public bool IsMinusOne => ToDouble() == -1d;
        /// <summary>
        /// Zero and undefined sums are excluded before the double's sign is looked at. This keeps a
        /// NaN-like or zero value from being classed as positive.
        /// </summary>
        public bool IsPositive => !IsZero && !IsUndefined && ToDouble() > 0d;
        public bool IsNegative => !IsZero && !IsUndefined && ToDouble() < 0d;

        public NumberSum()
        {
        }

        public NumberSum(INumberSystem term)
        {
            Add(term);
        }

        public NumberSum(INumberSystem first, INumberSystem second)
        {
            Add(first);
            Add(second);
        }

        /// <summary>
        /// A null sequence throws. Each item goes through Add, so duplicates and opposites merge
        /// while the sum is being built.
        /// </summary>
        public NumberSum(IEnumerable<INumberSystem> terms)
        {
            if (terms == null)
                throw new ArgumentNullException(nameof(terms));

            foreach (var t in terms)
                Add(t);
        }

        public void Add(INumberSystem term)
        {
            if (term == null)
                throw new ArgumentNullException(nameof(term));

            // The order of these checks matters. Zero is dropped before anything else, and the
            // undefined check comes before flattening, so an undefined term replaces every
            // existing term.
            if (term.IsZero)
                return;

            if (term.IsUndefined)
            {
                _terms.Clear();
                _terms.Add(Undefined.Value);
                return;
            }

            // Each term of a nested sum goes back through Add with all of its rules, so nested
            // sums never get stored.
            if (term is NumberSum s)
            {
                foreach (var x in s.Terms)
                    Add(x);

                return;
            }

            if (term is Rational r)
            {
                AddRational(r);
                return;
            }

            if (term is NumberProduct p)
            {
                // The product is simplified first. If it reduces to something that is not a
                // product, such as a rational or a single factor, that result is sent back through
                // Add.
                var simplified = p.Simplify();

                if (simplified is NumberProduct sp)
                    AddProduct(sp);
                else
                    Add(simplified);

                return;
            }

            // This runs after the product case, so an infinite value held in a product goes
            // through AddProduct rather than AddInfinity.
            if (term.IsInfinity)
            {
                AddInfinity(term);
                return;
            }

            AddLikeTerm(term);
        }

        /// <summary>
        /// Merges into the first rational term found. If the result is zero, that entry is removed
        /// so no zero is stored. Example: [1/2, pi] plus -1/2 gives [pi].
        /// </summary>
        private void AddRational(Rational value)
        {
            for (var i = 0; i < _terms.Count; i++)
            {
                if (!(_terms[i] is Rational r))
                    continue;

                var sum = r + value;

                if (sum.IsZero)
                    _terms.RemoveAt(i);
                else
                    _terms[i] = sum;

                return;
            }

            _terms.Add(value);
        }

        private void AddProduct(NumberProduct product)
        {
            // Splits the product into its rational coefficient and its remaining factors. The
            // factors act as the key that like terms must share.
            var coefficient = product.GetRationalCoefficient();
            var body = product.WithoutRationalCoefficient();

            // An empty body means the product was just a number, so it is merged like a rational.
            if (body.Count == 0)
            {
                AddRational(coefficient);
                return;
            }

            if (coefficient.IsZero)
                return;

            // A single factor stays unwrapped so it can match a bare term such as pi that was
            // stored on its own.
            var bodyKey = body.Count == 1
                ? body[0]
                : new NumberProduct(body);

            // First pass: look for an existing product with the same factors in any order and add
            // the coefficients. Example: 3·pi·x plus 2·x·pi gives 5·pi·x. A zero total removes the
            // entry.
            for (var i = 0; i < _terms.Count; i++)
            {
                if (!(_terms[i] is NumberProduct other))
                    continue;

                var otherCoefficient = other.GetRationalCoefficient();
                var otherBody = other.WithoutRationalCoefficient();

                if (!HaveSameFactors(otherBody, body))
                    continue;

                var sum = otherCoefficient + coefficient;

                if (sum.IsZero)
                    _terms.RemoveAt(i);
                else
                    _terms[i] = BuildProduct(sum, body);

                return;
            }

            // Second pass: a bare term equal to the body counts as coefficient one. Example: [pi]
            // plus 3·pi gives 4·pi, and [pi] plus -1·pi removes pi.
            for (var i = 0; i < _terms.Count; i++)
            {
                if (_terms[i] is NumberProduct)
                    continue;

                if (AreSameNumber(_terms[i], bodyKey))
                {
                    var sum = Rational.One + coefficient;

                    if (sum.IsZero)
                        _terms.RemoveAt(i);
                    else
                        _terms[i] = BuildProduct(sum, body);

                    return;
                }
            }

            // With nothing to merge, the product is added in normalized form at the end.
            _terms.Add(BuildProduct(coefficient, body));
        }

        /// <summary>
        /// Normalizes a coefficient and factors into the simplest value. A zero coefficient gives
        /// Rational.Zero. An empty body gives the coefficient itself. A coefficient of one gives
        /// the body alone, or a product of it. Otherwise the coefficient is placed first, so (2,
        /// [pi]) becomes the product 2·pi.
        /// </summary>
        private static INumberSystem BuildProduct(Rational coefficient, IReadOnlyList<INumberSystem> body)
        {
            if (coefficient.IsZero)
                return Rational.Zero;

            if (body.Count == 0)
                return coefficient;

            if (coefficient == Rational.One)
            {
                if (body.Count == 1)
                    return body[0];

                return new NumberProduct(body);
            }

            var factors = new List<INumberSystem> { coefficient };
            factors.AddRange(body);

            return new NumberProduct(factors);
        }

        /// <summary>
        /// Compares the two factor lists as multisets, and each factor of b can be used only once.
        /// [pi, pi] against [pi, x] fails because the second pi finds no unused match.
        /// </summary>
        private static bool HaveSameFactors(IReadOnlyList<INumberSystem> a, IReadOnlyList<INumberSystem> b)
        {
            if (a.Count != b.Count)
                return false;

            var used = new bool[b.Count];

            foreach (var x in a)
            {
                var matched = false;

                for (var i = 0; i < b.Count; i++)
                {
                    if (used[i])
                        continue;

                    if (!AreSameNumber(x, b[i]))
                        continue;

                    used[i] = true;
                    matched = true;
                    break;
                }

                if (!matched)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The runtime types must be identical before Equals is tried, so a rational and a product
        /// with the same value are never treated as the same term.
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

        /// <summary>
        /// Adds a term that is not a product; an equal term already present is doubled, and a
        /// product c·term already present merges through AddProduct, so [3pi] plus pi gives [4pi].
        /// </summary>
        private void AddLikeTerm(INumberSystem term)
        {
            for (var i = 0; i < _terms.Count; i++)
            {
                if (!AreSameNumber(_terms[i], term))
                    continue;

                // x + x = 2x
                _terms[i] = new NumberProduct(Rational.One + Rational.One, term).Simplify();
                return;
            }

            // Wrapping the term as 1·term lets AddProduct merge it with existing c·term products
            // or append it. BuildProduct unwraps a coefficient of one back to the bare term.
            AddProduct(new NumberProduct(Rational.One, term));
        }

        /// <summary>
        /// Only the first infinite term already present is compared. If it has the same sign,
        /// nothing changes (infinity plus infinity stays infinity). If the signs are opposite, the
        /// whole sum becomes undefined.
        /// </summary>
        private void AddInfinity(INumberSystem value)
        {
            for (var i = 0; i < _terms.Count; i++)
            {
                if (!_terms[i].IsInfinity)
                    continue;

                if (_terms[i].IsNegative != value.IsNegative)
                {
                    _terms.Clear();
                    _terms.Add(Undefined.Value);
                }

                return;
            }

            _terms.Add(value);
        }

        public void AddRange(IEnumerable<INumberSystem> values)
        {
            if (values == null)
                throw new ArgumentNullException(nameof(values));

            foreach (var value in values)
                Add(value);
        }

        /// <summary>
        /// Rebuilds the sum by adding every term again into a new NumberSum.
        /// </summary>
        public INumberSystem Simplify()
        {
            // Returns a new NumberSum and leaves this one unchanged. The result is always a
            // NumberSum, even when it holds a single term.
            var s = new NumberSum();

            foreach (var x in _terms)
                s.Add(x);

            return s;
        }

        /// <summary>
        /// Returns null when the sum is empty or has more than one term.
        /// </summary>
        public INumberSystem GetSingleTerm()
        {
            if (Terms == null || Terms.Count != 1)
                return null;
            return Terms[0];
        }
        /// <summary>
        /// Each negated term goes back through Add, so merging rules apply again. The original sum
        /// is not changed.
        /// </summary>
        public NumberSum Negate()
        {
            var result = new NumberSum();

            foreach (var term in _terms)
                result.Add(term.Negate());

            return result;
        }

        INumberSystem INumberSystem.Negate()
        {
            return Negate();
        }

        /// <summary>
        /// The sign comes from the double value through IsNegative. A sum that is not negative
        /// returns this same instance.
        /// </summary>
        public NumberSum Abs()
        {
            return IsNegative
                ? Negate()
                : this;
        }

        INumberSystem INumberSystem.Abs()
        {
            return Abs();
        }

        /// <summary>
        /// An empty sum gives 0.
        /// </summary>
        public double ToDouble()
        {
            double sum = 0d;

            foreach (var x in _terms)
                sum += x.ToDouble();

            return sum;
        }

        public override string ToString()
        {
            return ToString(CommonDenominatorMode.All);
        }

        public string ToString(CommonDenominatorMode mode)
        {
            return BuildString(mode, false);
        }

        public string ToLaTeX()
        {
            return ToLaTeX(CommonDenominatorMode.All);
        }

        public string ToLaTeX(CommonDenominatorMode mode)
        {
            return BuildString(mode, true);
        }

        public Canvas ToCanvas(double fontSize = 24.0, double padding = 4.0)
        {
            return LaTexRenderer.Render(ToLaTeX(), fontSize, padding);
        }

        public Canvas ToCanvas(CommonDenominatorMode mode, double fontSize = 24.0, double padding = 4.0)
        {
            return LaTexRenderer.Render(ToLaTeX(mode), fontSize, padding);
        }

        /// <summary>
        /// An empty sum prints as an empty string. Mode None, or no term with a denominator other
        /// than one, gives plain term-by-term output. All gives one fraction, and any other mode
        /// groups terms by shared denominator.
        /// </summary>
        private string BuildString(CommonDenominatorMode mode, bool latex)
        {
            if (_terms.Count == 0)
                return "";

            if (mode == CommonDenominatorMode.None)
                return BuildNormal(latex);

            // This property runs ExtractFractionTerms by itself, so on the fraction path the terms
            // are extracted twice.
            if (IsAllFractionTermIsInteger)
                return BuildNormal(latex);

            var values = ExtractFractionTerms();

            if (mode == CommonDenominatorMode.All)
                return BuildAllCommonDenominator(values, latex);

            return BuildSameDenominatorOnly(values, latex);
        }

        /// <summary>
        /// Writes the terms in stored order. AppendSigned turns a leading minus into " - " between
        /// terms.
        /// </summary>
        private string BuildNormal(bool latex)
        {
            var sb = new StringBuilder();

            foreach (var term in _terms)
            {
                var value = latex ? term.ToLaTeX() : term.ToString();
                AppendSigned(sb, value);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Maps each term to a sign, a numerator magnitude, a denominator and a symbolic part. A
        /// rational has no symbolic part, a product is split into coefficient and factors, and any
        /// other term becomes 1/1 times itself. Example: (-3/4)·pi gives sign -1, numerator 3,
        /// denominator 4 and symbolic part pi.
        /// </summary>
        private List<FractionTerm> ExtractFractionTerms()
        {
            var values = new List<FractionTerm>();

            foreach (var term in _terms)
            {
                if (term is Rational r)
                {
                    values.Add(new FractionTerm(r.SignedNumerator, r.Denominator, null));
                    continue;
                }

                if (term is NumberProduct p)
                {
                    var coefficient = p.GetRationalCoefficient();
                    var body = p.WithoutRationalCoefficient();

                    if (body.Count == 0)
                    {
                        values.Add(new FractionTerm(
                            coefficient.SignedNumerator,
                            coefficient.Denominator,
                            null));
                    }
                    else
                    {
                        values.Add(new FractionTerm(
                            coefficient.SignedNumerator,
                            coefficient.Denominator,
                            body.Count == 1 ? body[0] : new NumberProduct(body)));
                    }

                    continue;
                }

                values.Add(new FractionTerm(BigInteger.One, BigInteger.One, term));
            }

            return values;
        }
        /// <summary>
        /// Also true for an empty sum.
        /// </summary>
        public bool IsAllFractionTermIsInteger => ExtractFractionTerms().All(x => x.Denominator == BigInteger.One);

        /// <summary>
        /// Scales every numerator to the LCM of the denominators. Example: 1/2 and (1/3)·pi give
        /// LCM 6 and multipliers 3 and 2, so the output is "(3 + 2pi)/6", or \frac{3 + 2\pi}{6} in
        /// LaTeX.
        /// </summary>
        private string BuildAllCommonDenominator(List<FractionTerm> values, bool latex)
        {
            var commonDenominator = BigInteger.One;

            foreach (var value in values)
                commonDenominator = Integer.LCM(commonDenominator, value.Denominator);

            var sb = new StringBuilder();

            foreach (var value in values)
            {
                var multiplier = commonDenominator / value.Denominator;
                var signedNumerator = value.Sign * value.Numerator * multiplier;

                AppendSigned(sb, FormatNumeratorTerm(signedNumerator, value.Symbolic, latex));
            }

            if (commonDenominator == BigInteger.One)
                return sb.ToString();

            var inner = RemoveLeadingSignSpacing(sb.ToString());

            if (latex)
                return $"\\frac{{{inner}}}{{{commonDenominator}}}";

            return $"({inner})/{commonDenominator}";
        }

        /// <summary>
        /// Groups non-integer terms by the absolute value of their denominator. A group of two or
        /// more is written as one fraction at the position of its first member; other terms are
        /// written alone. Example: [1/3, (2/3)·pi] gives "(1 + 2pi)/3".
        /// </summary>
        private string BuildSameDenominatorOnly(List<FractionTerm> values, bool latex)
        {
            var groups = new Dictionary<BigInteger, List<FractionTerm>>();

            foreach (var value in values)
            {
                var den = BigInteger.Abs(value.Denominator);

                if (den == BigInteger.One)
                    continue;

                if (!groups.ContainsKey(den))
                    groups[den] = new List<FractionTerm>();

                groups[den].Add(value);
            }

            // FractionTerm does not override Equals, so this set tracks terms by reference, and
            // two terms with equal values are still kept apart.
            var used = new HashSet<FractionTerm>();
            var sb = new StringBuilder();

            foreach (var value in values)
            {
                if (used.Contains(value))
                    continue;

                var den = BigInteger.Abs(value.Denominator);

                if (den != BigInteger.One && groups.ContainsKey(den) && groups[den].Count > 1)
                {
                    var text = BuildSameDenominatorGroup(groups[den], den, latex);

                    foreach (var member in groups[den])
                        used.Add(member);

                    AppendSigned(sb, text);
                    continue;
                }

                AppendSigned(sb, FormatFractionTerm(value, latex));
                used.Add(value);
            }

            return sb.ToString();
        }

        /// <summary>
        /// The numerators are not scaled because every member already shares the denominator.
        /// </summary>
        private string BuildSameDenominatorGroup(List<FractionTerm> group, BigInteger denominator, bool latex)
        {
            var sb = new StringBuilder();

            foreach (var value in group)
            {
                var signedNumerator = value.Sign * value.Numerator;
                AppendSigned(sb, FormatNumeratorTerm(signedNumerator, value.Symbolic, latex));
            }

            var inner = RemoveLeadingSignSpacing(sb.ToString());

            if (latex)
                return $"\\frac{{{inner}}}{{{denominator}}}";

            return $"({inner})/{denominator}";
        }

        /// <summary>
        /// A coefficient of one is left out before the symbol. For pi, numerator -1 gives "-pi" and
        /// 2 gives "2pi". Without a symbol, the number is printed as it is.
        /// </summary>
        private string FormatNumeratorTerm(BigInteger numerator, INumberSystem symbolic, bool latex)
        {
            if (symbolic == null)
                return numerator.ToString();

            var symbol = latex ? symbolic.ToLaTeX() : symbolic.ToString();
            var abs = BigInteger.Abs(numerator);
            var sign = numerator < 0 ? "-" : "";

            if (abs == BigInteger.One)
                return sign + symbol;

            return sign + abs.ToString() + symbol;
        }

        /// <summary>
        /// Builds one signed fraction. Example: (-3/4)·pi prints as "-(3pi)/4" in plain text and as
        /// \frac{-3\pi}{4} in LaTeX. A numerator of one is left out before the symbol.
        /// </summary>
        private string FormatFractionTerm(FractionTerm value, bool latex)
        {
            var sign = value.Sign < 0 ? "-" : "";

            if (value.Symbolic == null)
            {
                if (value.Denominator == BigInteger.One)
                    return sign + value.Numerator.ToString();

                if (latex)
                    return $"\\frac{{{sign}{value.Numerator}}}{{{value.Denominator}}}";

                return $"{sign}{value.Numerator}/{value.Denominator}";
            }

            var symbol = latex ? value.Symbolic.ToLaTeX() : value.Symbolic.ToString();

            if (value.Denominator == BigInteger.One)
            {
                if (value.Numerator == BigInteger.One)
                    return sign + symbol;

                return sign + value.Numerator.ToString() + symbol;
            }

            if (value.Numerator == BigInteger.One)
            {
                if (latex)
                    return $"\\frac{{{sign}{symbol}}}{{{value.Denominator}}}";

                return $"{sign}{symbol}/{value.Denominator}";
            }

            if (latex)
                return $"\\frac{{{sign}{value.Numerator}{symbol}}}{{{value.Denominator}}}";

            return $"{sign}({value.Numerator}{symbol})/{value.Denominator}";
        }

        /// <summary>
        /// The first piece is appended as it is, keeping its own minus. Later pieces get " + ", or
        /// " - " with their minus removed, so appending "-2pi" after "1" gives "1 - 2pi".
        /// </summary>
        private static void AppendSigned(StringBuilder builder, string value)
        {
            if (builder.Length == 0)
            {
                builder.Append(value);
                return;
            }

            if (value.StartsWith("-"))
                builder.Append(" - ").Append(value.Substring(1));
            else
                builder.Append(" + ").Append(value);
        }

        /// <summary>
        /// Removes a leading "+ " if present and otherwise returns the text unchanged.
        /// </summary>
        private static string RemoveLeadingSignSpacing(string value)
        {
            return value.StartsWith("+ ")
                ? value.Substring(2)
                : value;
        }

        /// <summary>
        /// Keeps the numerator's magnitude and its sign apart so formatting can place the sign
        /// outside or inside a fraction. A zero numerator gets sign +1.
        /// </summary>
        private sealed class FractionTerm
        {
            public BigInteger Numerator;
            public BigInteger Denominator;
            public INumberSystem Symbolic;
            public int Sign;

            public FractionTerm(BigInteger signedNumerator, BigInteger denominator, INumberSystem symbolic)
            {
                Numerator = BigInteger.Abs(signedNumerator);
                Denominator = denominator;
                Symbolic = symbolic;
                Sign = signedNumerator < BigInteger.Zero ? -1 : 1;
            }
        }

        /// <summary>
        /// Every binary operator hands off to NumberArithmetic and returns a general INumberSystem.
        /// Only unary minus returns a NumberSum.
        /// </summary>
        public static INumberSystem operator +(NumberSum a, NumberSum b) => NumberArithmetic.Add(a, b);
        public static INumberSystem operator -(NumberSum a, NumberSum b) => NumberArithmetic.Subtract(a, b);
        public static INumberSystem operator *(NumberSum a, NumberSum b) => NumberArithmetic.Multiply(a, b);
        public static INumberSystem operator /(NumberSum a, NumberSum b) => NumberArithmetic.Divide(a, b);
        public static INumberSystem operator +(NumberSum a, Rational b) => NumberArithmetic.Add(a, b);
        public static INumberSystem operator +(Rational a, NumberSum b) => NumberArithmetic.Add(a, b);
        public static INumberSystem operator -(NumberSum a, Rational b) => NumberArithmetic.Subtract(a, b);
        public static INumberSystem operator -(Rational a, NumberSum b) => NumberArithmetic.Subtract(a, b);
        public static INumberSystem operator *(NumberSum a, Rational b) => NumberArithmetic.Multiply(a, b);
        public static INumberSystem operator *(Rational a, NumberSum b) => NumberArithmetic.Multiply(a, b);
        public static INumberSystem operator /(NumberSum a, Rational b) => NumberArithmetic.Divide(a, b);
        public static INumberSystem operator /(Rational a, NumberSum b) => NumberArithmetic.Divide(a, b);
        public static NumberSum operator -(NumberSum a) => a.Negate();
    }
}
