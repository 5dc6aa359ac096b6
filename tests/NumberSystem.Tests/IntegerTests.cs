/*
 * Checks integer number theory: primality, gcd and lcm, sorted divisors, prime factors with and
 * without a sign, and exact nth roots of negative and very large values.
 */
using System.Numerics;
using NumberSystem;

namespace NumberSystem.Tests;

public class IntegerTests
{
    [Fact]
    public void NumberTheory_OfIntegers()
    {
        Assert.True(Integer.IsPrime(97));
        Assert.Equal(6, Integer.GCD(12, 18));
        Assert.Equal(12, Integer.LCM(4, 6));
        Assert.Equal(new[] { 1, 2, 3, 4, 6, 12 }, Integer.GetDivisors(12));
        Assert.Equal(new[] { -1, 2, 2, 3 }, Integer.GetPrimeFactors(-12, includeNegative: true));
        // Factorize drops the sign of -15, listing only 3 and 5.
        Assert.Equal(new Dictionary<BigInteger, int> { [3] = 1, [5] = 1 }, Integer.Factorize(-15));
        Assert.True(Integer.TryGetNthRoot(-27, 3, out BigInteger root));
        Assert.Equal(new BigInteger(-3), root);
        Assert.True(Integer.TryGetNthRoot(BigInteger.Pow(3_000_000_000_000_000, 2), 2, out BigInteger largeRoot));
        Assert.Equal(new BigInteger(3_000_000_000_000_000), largeRoot);
    }
}
