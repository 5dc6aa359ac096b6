/*
 * Wraps one non-null number value and gives it arithmetic operators. Each operation hands the
 * wrapped values to NumberOperation and returns a new NumberValue, so the operands are never
 * changed. Implicit conversions let int, long and double literals become Rational values, and the
 * display members forward to the wrapped value.
 */
using System;
using Canvas = System.Windows.Controls.Canvas;

namespace NumberSystem
{
    public sealed class NumberValue
    {
        public INumberSystem Value { get; }

        public NumberValue(INumberSystem value)
        {
            // A null value is rejected here, so Value is never null on any instance.
            Value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public static NumberValue From(INumberSystem value)
        {
            return new NumberValue(value);
        }

        public NumberValue Simplify()
        {
            return new NumberValue(NumberOperation.Simplify(Value));
        }

        public NumberValue Negate()
        {
            return new NumberValue(NumberOperation.Negate(Value));
        }

        public static NumberValue operator +(NumberValue left, NumberValue right)
        {
            return new NumberValue(NumberOperation.Add(left.Value, right.Value));
        }

        public static NumberValue operator -(NumberValue left, NumberValue right)
        {
            return new NumberValue(NumberOperation.Subtract(left.Value, right.Value));
        }

        public static NumberValue operator *(NumberValue left, NumberValue right)
        {
            return new NumberValue(NumberOperation.Multiply(left.Value, right.Value));
        }

        public static NumberValue operator /(NumberValue left, NumberValue right)
        {
            return new NumberValue(NumberOperation.Divide(left.Value, right.Value));
        }

        public static NumberValue operator -(NumberValue value)
        {
            return value.Negate();
        }

        /// <summary>
        /// Lets plain literals mix with wrapped values. In x + 2, the 2 becomes a NumberValue
        /// holding Rational(2) before NumberOperation.Add is called.
        /// </summary>
        public static implicit operator NumberValue(int value)
        {
            return new NumberValue(new Rational(value));
        }

        public static implicit operator NumberValue(long value)
        {
            return new NumberValue(new Rational(value));
        }

        public static implicit operator NumberValue(double value)
        {
            return new NumberValue(new Rational(value));
        }
        public string ToLaTeX() => Value.ToLaTeX();
        public Canvas ToCanvas(double fontSize = 24, double padding = 4) => Value.ToCanvas(fontSize, padding);
        public override string ToString() => Value.ToString();
    }
}
