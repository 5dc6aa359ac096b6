/*
 * Turns an expression string into an INumberSystem by recursive descent over a character cursor.
 * It evaluates each step through NumberArithmetic as it parses rather than building a tree.
 * Precedence runs from ParseExpression (+, −) through ParseTerm (×, ÷ and implicit multiplication)
 * and ParseUnary (signs) to ParsePower (^) and ParsePrimary (numbers, π, √, parentheses, pi,
 * sqrt). Whitespace is skipped before each peeked character, and Peek reports the end of input as
 * '\0'. Parse calls ExpectEnd after the top-level expression so that trailing text is rejected.
 */
using System.Globalization;
using System.Numerics;

namespace NumberSystem;

/// <summary>
/// 문자열로 입력된 수식을 수 체계 모델로 해석한다.
/// 지원 문법: 유리수, π, √(...), 덧셈/뺄셈, 곱셈/나눗셈, 괄호, 단항 부호, 거듭제곱(정수·1/2 지수).
/// 숫자 앞에 붙은 π나 √ 앞의 숫자는 곱셈으로 해석된다(예: 3π, 2√3).
/// </summary>
public static class NumberExpressionParser
{
    public static INumberSystem Parse(string expression)
    {
        if (string.IsNullOrWhiteSpace(expression))
            throw new FormatException("수식이 비어 있습니다.");
        try
        {
            var parser = new Parser(expression);
            var result = parser.ParseExpression();
            parser.ExpectEnd();
            return result;
        }
        catch (FormatException ex)
        {
            // Only FormatException is wrapped with the input; other exceptions from the
            // arithmetic, such as DivideByZeroException for "1/0", propagate unchanged.
            throw new FormatException(ex.Message + "  [입력 수식: " + expression + "]", ex);
        }
    }

    private sealed class Parser
    {
        private readonly string _text;
        /// <summary>
        /// Index of the next unread character; each parse method advances it past what it consumes.
        /// </summary>
        private int _pos;

        public Parser(string text) => _text = text;

        public INumberSystem ParseExpression()
        {
            INumberSystem value = ParseTerm();
            while (true)
            {
                char c = Peek();
                // The loop keeps + and − left-associative: 5−2−1 is (5−2)−1 = 2, and both '-' and
                // '−' subtract.
                if (c == '+') { _pos++; value = NumberArithmetic.Add(value, ParseTerm()); }
                else if (c == '-' || c == '−') { _pos++; value = NumberArithmetic.Subtract(value, ParseTerm()); }
                else return value;
            }
        }

        private INumberSystem ParseTerm()
        {
            INumberSystem value = ParseUnary();
            while (true)
            {
                char c = Peek();
                if (c == '*' || c == '×' || c == '·') { _pos++; value = NumberArithmetic.Multiply(value, ParseUnary()); }
                else if (c == '/' || c == '÷') { _pos++; value = NumberArithmetic.Divide(value, ParseUnary()); }
                else if (StartsPrimary(c)) value = NumberArithmetic.Multiply(value, ParsePower());
                else return value;
            }
        }

        private INumberSystem ParseUnary()
        {
            char c = Peek();
            if (c == '+') { _pos++; return ParseUnary(); }
            // Signs bind looser than ^: −2^2 is −(2^2) = −4, and repeated signs recurse, so --3 is
            // 3.
            if (c == '-' || c == '−') { _pos++; return ParseUnary().Negate(); }
            return ParsePower();
        }

        private INumberSystem ParsePower()
        {
            INumberSystem value = ParsePrimary();
            if (Peek() != '^')
                return value;
            _pos++;
            // Reading the exponent through ParseUnary makes ^ right-associative and allows a
            // signed exponent: 2^3^2 is 2^9 = 512, and 2^-1 is 1/2.
            INumberSystem exponent = ParseUnary();
            return ApplyPower(value, exponent);
        }

        private INumberSystem ParsePrimary()
        {
            char c = Peek();
            if (c == '(')
            {
                _pos++;
                INumberSystem value = ParseExpression();
                Expect(')');
                return value;
            }
            if (char.IsDigit(c) || c == '.')
                return ParseNumber();
            if (c == 'π')
            {
                _pos++;
                return Pi.Instance;
            }
            if (c == '√')
            {
                _pos++;
                // With a parenthesis, √ takes only the bracketed group, so √(4)^2 squares the
                // root. Without one it takes a whole power, so √2^2 is √4.
                INumberSystem operand = Peek() == '(' ? ParsePrimary() : ParsePower();
                return Radical.Sqrt(operand);
            }
            if (char.IsLetter(c))
            {
                // Letters are read as one run and matched case-insensitively, so PI and Sqrt are
                // accepted but a run such as pisqrt is an unknown name.
                string word = ReadLetters().ToLowerInvariant();
                if (word == "pi") return Pi.Instance;
                if (word == "sqrt")
                {
                    Expect('(');
                    INumberSystem operand = ParseExpression();
                    Expect(')');
                    return Radical.Sqrt(operand);
                }
                throw new FormatException("알 수 없는 이름입니다: " + word);
            }
            // '\0' from Peek means the input ran out where an operand was expected, as in "2+".
            if (c == '\0')
                throw new FormatException("수식이 완성되지 않았습니다.");
            throw new FormatException($"해석할 수 없는 문자입니다: '{c}'");
        }

        private INumberSystem ParseNumber()
        {
            SkipSpaces();
            int start = _pos;
            bool seenDot = false;
            // Only the first dot belongs to the number, and no sign or exponent is read, matching
            // NumberStyles.None below.
            while (_pos < _text.Length && (char.IsDigit(_text[_pos]) || (_text[_pos] == '.' && !seenDot)))
            {
                if (_text[_pos] == '.') seenDot = true;
                _pos++;
            }

            string text = _text.Substring(start, _pos - start);
            if (text == ".") throw new FormatException("숫자 형식이 올바르지 않습니다.");
            int dot = text.IndexOf('.');
            if (dot < 0)
                return new Rational(BigInteger.Parse(text, NumberStyles.None, CultureInfo.InvariantCulture), BigInteger.One);

            // 소수 입력은 십진 분자/분모의 유리수로 정확히 변환한다.
            string digits = text.Remove(dot, 1);
            if (digits.Length == 0) digits = "0";
            BigInteger numerator = BigInteger.Parse(digits, NumberStyles.None, CultureInfo.InvariantCulture);
            // The denominator is 10 to the count of digits after the dot: "1.25" gives 125/100,
            // ".5" gives 5/10 and "3." gives 3/1.
            BigInteger denominator = BigInteger.Pow(10, text.Length - dot - 1);
            return new Rational(numerator, denominator);
        }

        private static INumberSystem ApplyPower(INumberSystem baseValue, INumberSystem exponent)
        {
            if (exponent is Rational e)
            {
                if (e.IsInteger || e.IsZero)
                {
                    BigInteger n = e.SignedNumerator;
                    // Capping the exponent at 256 in size bounds the repeated multiplication in
                    // IntegerPower.
                    if (BigInteger.Abs(n) > 256)
                        throw new FormatException("지수가 너무 큽니다.");
                    return IntegerPower(baseValue, (int)n);
                }
                // The only fractional exponent handled is exactly 1/2, mapped to a square root;
                // any other exponent, including a non-Rational one, throws.
                if (e.Equals(new Rational(1, 2)))
                    return Radical.Sqrt(baseValue);
            }
            throw new FormatException("거듭제곱은 정수 지수와 1/2만 지원합니다.");
        }

        private static INumberSystem IntegerPower(INumberSystem value, int n)
        {
            // n = 0 returns 1 without reading the base, so 0^0 gives 1.
            if (n == 0) return Rational.One;
            INumberSystem result = Rational.One;
            for (int i = 0; i < Math.Abs(n); i++)
                result = NumberArithmetic.Multiply(result, value);
            // A negative exponent multiplies |n| copies and then inverts, so 2^-3 builds 8 and
            // returns 1/8. A zero base here reaches Divide's DivideByZeroException.
            return n < 0 ? NumberArithmetic.Divide(Rational.One, result) : result;
        }

        private string ReadLetters()
        {
            int start = _pos;
            while (_pos < _text.Length && char.IsLetter(_text[_pos]))
                _pos++;
            return _text.Substring(start, _pos - start);
        }

        private static bool StartsPrimary(char c)
            => char.IsDigit(c) || c == '.' || c == '(' || c == 'π' || c == '√' || char.IsLetter(c);

        private void SkipSpaces()
        {
            while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos]))
                _pos++;
        }

        private char Peek()
        {
            SkipSpaces();
            return _pos < _text.Length ? _text[_pos] : '\0';
        }

        private void Expect(char expected)
        {
            if (Peek() != expected)
                throw new FormatException($"'{expected}'이(가) 필요합니다.");
            _pos++;
        }

        public void ExpectEnd()
        {
            // Peek returned a real character here, so _pos is in range for the message.
            if (Peek() != '\0')
                throw new FormatException($"해석할 수 없는 문자입니다: '{_text[_pos]}'");
        }
    }
}
