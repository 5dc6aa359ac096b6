/*
 * Checks that the parser reduces expressions to exact values and rejects empty or unfinished
 * input, while 1/0 raises DivideByZeroException.
 */
using NumberSystem;

namespace NumberSystem.Tests;

public class ParserTests
{
    [Theory]
    [InlineData("1/2+1/3", "5/6")]
    [InlineData("6/2π", "3pi")]
    [InlineData("√45", "3√5")]
    [InlineData("2^-1", "1/2")]
    public void Parse_ReadsAnExactValue(string expression, string expected)
    {
        Assert.Equal(expected, NumberExpressionParser.Parse(expression).ToString());
    }

    [Fact]
    public void Parse_RejectsEmptyAndUnfinishedInput_AndPassesDivisionByZeroOn()
    {
        Assert.Throws<FormatException>(() => NumberExpressionParser.Parse(""));
        Assert.Throws<FormatException>(() => NumberExpressionParser.Parse("1+"));
        Assert.Throws<DivideByZeroException>(() => NumberExpressionParser.Parse("1/0"));
    }
}
