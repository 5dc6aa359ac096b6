/*
 * Declares the shared enums: a kind tag for each type of number value, a value's state (normal,
 * infinite or undefined), and the choices for combining denominators.
 */
using System.Windows.Controls;

namespace NumberSystem
{
    public enum TypeOfNumber
    {
        Rational,
        Radical,
        Transcendental,
        Exponential,
        Logarithm,
        Trigonometric,
        RealFraction,
        ComplexNumber,
        Sum,
        Product,
        Approximate,
        Infinity,
        Undefined
    }

    /// <summary>
    /// 값의 상태입니다.
    /// </summary>
    public enum NumberState
    {
        Normal,
        Infinity,
        Undefined
    }

    public enum CommonDenominatorMode
    {
        None,
        All,
        SameDenominatorOnly
    }
}
