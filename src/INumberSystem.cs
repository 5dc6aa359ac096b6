/*
 * Declares the shared contract for numbers in this library. It covers conversion to text, LaTeX, a
 * WPF canvas and double, simplification, sign and special-state queries, negation and absolute
 * value. Static members supply constants and operators, so INumberSystem values combine with +, -,
 * * and / and can mix in int operands. Every binary operator hands its work to NumberArithmetic,
 * and an int operand is first wrapped as a Rational.
 */
using System.Windows.Controls;

namespace NumberSystem
{
    public interface INumberSystem
    {
        static INumberSystem Zero => Rational.Zero;
        static INumberSystem One => Rational.One;
        /// <summary>
        /// Each access to these expression-bodied properties constructs a new Rational or Radical,
        /// while Zero and One read Rational.Zero and Rational.One.
        /// </summary>
        static INumberSystem Two => new Rational(2);
        static INumberSystem N3 => new Rational(3);
        static INumberSystem N4 => new Rational(4);
        static INumberSystem N5 => new Rational(5);
        static INumberSystem N6 => new Rational(6);
        static INumberSystem N7 => new Rational(7);
        static INumberSystem N8 => new Rational(8);
        static INumberSystem N9 => new Rational(9);
        static INumberSystem N10 => new Rational(10);

        static INumberSystem Sqrt2 => new Radical(2);
        static INumberSystem Sqrt3 => new Radical(3);
        static INumberSystem Sqrt5 => new Radical(5);

        //대수 연산
        static INumberSystem operator +(INumberSystem left, INumberSystem right) => NumberArithmetic.Add(left, right);
        static INumberSystem operator -(INumberSystem left, INumberSystem right) => NumberArithmetic.Subtract(left, right);
        static INumberSystem operator *(INumberSystem left, INumberSystem right) => NumberArithmetic.Multiply(left, right);
        static INumberSystem operator /(INumberSystem left, INumberSystem right) => NumberArithmetic.Divide(left, right);
        /// <summary>
        /// Unary minus defers to the value's own Negate, and unary plus returns the same instance
        /// untouched.
        /// </summary>
        static INumberSystem operator -(INumberSystem value) => value.Negate();
        static INumberSystem operator +(INumberSystem value) => value;

        //대수 연산자
        static INumberSystem operator + (INumberSystem left, int right) => NumberArithmetic.Add(left, new Rational(right));
        static INumberSystem operator + (int left, INumberSystem right) => NumberArithmetic.Add(new Rational(left), right);
        static INumberSystem operator - (INumberSystem left, int right) => NumberArithmetic.Subtract(left, new Rational(right));
        static INumberSystem operator - (int left, INumberSystem right) => NumberArithmetic.Subtract(new Rational(left), right);
        static INumberSystem operator * (INumberSystem left, int right) => NumberArithmetic.Multiply(left, new Rational(right));
        static INumberSystem operator * (int left, INumberSystem right) => NumberArithmetic.Multiply(new Rational(left), right);
        static INumberSystem operator / (INumberSystem left, int right) => NumberArithmetic.Divide(left, new Rational(right));
        static INumberSystem operator / (int left, INumberSystem right) => NumberArithmetic.Divide(new Rational(left), right);

        /// <summary>
        /// Redeclaring ToString puts it in the contract next to ToLaTeX, although every object
        /// already has one.
        /// </summary>
        string ToString();
        string ToLaTeX();
        Canvas ToCanvas(double fontSize = 24, double padding = 4);
        double ToDouble();
        INumberSystem Simplify();

        bool IsExact { get; }
        bool IsZero { get; }
        bool IsInfinity { get; }
        bool IsUndefined { get; }
        bool IsPositive { get; }
        bool IsNegative { get; }
        bool IsOne { get; }
        bool IsMinusOne { get; }
        TypeOfNumber Kind { get; }
        NumberState State { get; }
        INumberSystem Negate();
        INumberSystem Abs();
    }
}
