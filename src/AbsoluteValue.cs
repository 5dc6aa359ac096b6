/*
 * Wraps one number in an absolute-value node. The node reports sign facts, converts to a double,
 * and prints as |x| or \left|x\right|. Real simplification is handed to the wrapped value's own
 * Abs after that value is simplified.
 */
using System;
using System.Windows.Controls;

namespace NumberSystem
{
    /// <summary>
    /// 절댓값을 나타내는 심볼릭 표현식입니다.
    /// 예: |-5|, |2+i|, |sqrt(2)|
    /// </summary>
    public class AbsoluteValue : INumberSystem
    {
        public INumberSystem Value { get; }

        public AbsoluteValue(INumberSystem value)
        {
            // A null value is rejected here, so every member below can read Value without a check.
            Value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public TypeOfNumber Kind => TypeOfNumber.Approximate;

        public NumberState State => Value.State;

        public bool IsExact => Value.IsExact;

        public bool IsZero => Value.IsZero;

        public bool IsInfinity => Value.IsInfinity;

        public bool IsUndefined => Value.IsUndefined;

        /// <summary>
        /// Positive for any nonzero, defined value, including an infinite one, because an absolute
        /// value is never negative.
        /// </summary>
        public bool IsPositive => !IsZero && !IsUndefined;

        public bool IsNegative => false;

        /// <summary>
        /// |1| and |-1| both count as one.
        /// </summary>
        public bool IsOne => Value.IsOne || Value.IsMinusOne;

        public bool IsMinusOne => false;

        public double ToDouble()
        {
            return Math.Abs(Value.ToDouble());
        }

        public override string ToString()
        {
            return "|" + Value + "|";
        }

        public string ToLaTeX()
        {
            return "\\left|" + Value.ToLaTeX() + "\\right|";
        }

        public INumberSystem Simplify()
        {
            INumberSystem simplified = Value.Simplify();
            // The inner value is simplified first and its own Abs builds the result, so the
            // outcome depends on the wrapped type's Abs and not on this node.
            return simplified.Abs();
        }

        public Canvas ToCanvas(double fontSize = 24, double padding = 4)
        {
            return LaTexRenderer.Render(ToLaTeX(), fontSize, padding);
        }

        public INumberSystem Negate()
        {
            // Negation stays symbolic as the product -1 · |x| and is not pushed inside the bars.
            return new NumberProduct(new Rational(-1), this);
        }

        public INumberSystem Abs()
        {
            // The value is already nonnegative, so taking the absolute value again returns the
            // same node.
            return this;
        }
    }
}
