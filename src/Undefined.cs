using System;

namespace NumberSystem
{
    /// <summary>
    /// 정의되지 않은 표현을 나타냅니다.
    ///
    /// 예:
    /// 0 / 0
    /// 0^0
    /// infinity - infinity
    /// 0 * infinity
    /// log(-1) in real number system
    ///
    /// NaN과 다르게, 정의되지 않은 표현을 연산에 사용할 수 없습니다.
    /// </summary>
    public sealed class Undefined : INumberSystem, IEquatable<Undefined>
    {
        /// <summary>
        /// Shared instance with no reason; FromReason creates new instances instead.
        /// </summary>
        public static readonly Undefined Value = new Undefined();
        public string? Reason { get; }

        public TypeOfNumber Kind => TypeOfNumber.Undefined;

        public NumberState State => NumberState.Undefined;

        public bool IsInfinity => false;

        public bool IsUndefined => true;

        public bool IsZero => false;

        public bool IsOne => false;

        public bool IsMinusOne => false;

        public bool IsExact => false;

        public bool IsPositive => false;

        public bool IsNegative => false;

        /// <summary>
        /// Returning this keeps the same object, and its Reason, through negation, absolute value
        /// and simplification.
        /// </summary>
        INumberSystem INumberSystem.Negate() => this;
        public INumberSystem Abs() => this;

        public INumberSystem Simplify() => this;

        private Undefined(string? reason = null)
        {
            Reason = reason;
        }

        public static Undefined FromReason(string reason) =>
            new Undefined(reason);
        public override string ToString() => "정의되지 않음";

        public string ToLaTeX() => "\\text{undefined}";

        public System.Windows.Controls.Canvas ToCanvas(
            double fontSize = 24,
            double padding = 4)
        {
            return LaTexRenderer.Render(ToLaTeX(), fontSize, padding);
        }

        public System.Windows.Controls.Canvas ToCanvas(
            double fontSize,
            double padding,
            System.Windows.Media.Brush foreground)
        {
            return LaTexRenderer.Render(
                ToLaTeX(),
                fontSize,
                padding,
                foreground);
        }

        public double ToDouble() => double.NaN;

        /// <summary>
        /// All non-null instances are equal whatever their Reason, and all share one hash code.
        /// </summary>
        public bool Equals(Undefined? other) => other != null;

        public override bool Equals(object? obj) => Equals(obj as Undefined);

        public override int GetHashCode() =>
            typeof(Undefined).GetHashCode();

        /// <summary>
        /// True when both are null or both are non-null, matching Equals.
        /// </summary>
        public static bool operator ==(Undefined? a, Undefined? b) => a is null == b is null;
        public static bool operator !=(Undefined? a, Undefined? b) => !(a == b);
    }
}
