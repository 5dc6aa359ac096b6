/*
 * Prints each argument's parsed value as text and LaTeX, or the error message when it fails.
 */
using NumberSystem;

foreach (string expression in args)
{
    try
    {
        INumberSystem value = NumberExpressionParser.Parse(expression);
        Console.WriteLine(value.ToString());
        Console.WriteLine(value.ToLaTeX());
    }
    catch (Exception ex)
    {
        Console.WriteLine(ex.Message);
    }
}
