/*
 * Integer number-theory helpers for BigInteger, int and long. They cover primality by trial
 * division, integer square and nth roots by Newton's method, and factorization into prime-exponent
 * maps or flat factor lists. They also provide GCD and LCM in several widths, divisor and multiple
 * lists, and powers with an int-range check. The methods share no state; several call
 * IntegerSquareRoot or GCD internally. Zero and negative inputs are handled per method, mostly by
 * working on absolute values or by throwing ArgumentException where no finite answer exists.
 */
using System;
using System.Numerics;
using System.Collections.Generic;

namespace NumberSystem
{
    // ========= 정수 = BigInteger 기반 ==========
    public static class Integer
    {
        // 소수 판정 (시행 나눗셈)
        public static bool IsPrime(BigInteger value)
        {
            // Small cases are settled first: below 2 is false, 2 and 3 are true, and other even
            // numbers are false. Values up to int.MaxValue then take the long path.
            if (value < 2) return false;
            if (value == 2 || value == 3) return true;
            if (value.IsEven) return false;

            // 작은 수에서 확실하게 처리
            if (value <= int.MaxValue)
                return IsPrimeLong((long)value);

            // Above int range, odd candidates 3, 5, 7 and so on up to the floor square root are
            // tried. Any divisor above that root pairs with one below it.
            BigInteger limit = IntegerSquareRoot(value);
            for (BigInteger p = 3; p <= limit; p += 2)
                if (value % p == 0) return false;
            return true;
        }

        /// <summary>
        /// After 2 and 3 are ruled out, every prime has the form 6k±1, so i and i + 2 are tested in
        /// steps of 6. For 91 the first pass tests 5 and 7, and 7 divides it.
        /// </summary>
        private static bool IsPrimeLong(long value)
        {
            if (value < 2) return false;
            if (value == 2 || value == 3) return true;
            if (value % 2 == 0 || value % 3 == 0) return false;
            for (long i = 5; i * i <= value; i += 6)
                if (value % i == 0 || value % (i + 2) == 0) return false;
            return true;
        }

        /// <summary>
        /// Newton iteration from value / 2 + 1, which is above the root for value of at least 1, so
        /// the sequence falls until it stops decreasing. For 10 it starts at 6, then (6 + 1) / 2 =
        /// 3, then (3 + 3) / 2 = 3 is not smaller, so 3 is returned.
        /// </summary>
        public static BigInteger IntegerSquareRoot(BigInteger value)
        {
            if (value == 0) return 0;
            BigInteger x0 = value / 2 + 1;
            BigInteger x1 = (x0 + value / x0) / 2;
            while (x1 < x0)
            {
                x0 = x1;
                x1 = (x0 + value / x0) / 2;
            }
            return x0;
        }

        internal static BigInteger ISqrt(BigInteger n)
        {
            // Gives the same floor root as IntegerSquareRoot but starts from a power of two at or
            // above the root, and returns zero for zero or negative n. For 10 (4 bits) it starts
            // at 4, then (4 + 2) / 2 = 3, then 3 again, and returns 3.
            if (n.Sign <= 0) return BigInteger.Zero;
            // initial guess: 2^ceil(bits/2)
            BigInteger x = BigInteger.One << (int)((n.GetBitLength() + 1) / 2);
            while (true)
            {
                BigInteger y = (x + n / x) >> 1;
                if (y >= x) return x;
                x = y;
            }
        }

        // 완전제곱수 여부
        public static bool IsPerfectSquare(BigInteger value)
        {
            // Negative values are never squares. Otherwise the floor root is squared back and
            // compared.
            if (value < 0) return false;
            var r = IntegerSquareRoot(value);
            return r * r == value;
        }

        public static bool TryGetSquareRoot(BigInteger value, out BigInteger root)
        {
            // Root is 0 whenever false is returned, including for negatives and for non-squares
            // such as 8 (floor root 2, 4 ≠ 8).
            root = 0;
            if (value < 0) return false;
            root = IntegerSquareRoot(value);
            if (root * root != value)
            {
                root = 0;
                return false;
            }
            return true;
        }

        // 정수 n제곱근이 존재하는지 여부 판단
        public static bool TryGetNthRoot(BigInteger value, int n, out BigInteger root)
        {
            root = 0;
            if (n <= 0) throw new ArgumentOutOfRangeException(nameof(n), "n은 양수여야 합니다.");
            if (value < 0 && n % 2 == 0) return false;   // 음수의 짝수 제곱근은 실수 범위에 없습니다.
            if (value == 0)
            {
                root = 0;
                return true;
            }
            // When the value is 1 or n is 1, the value is its own root.
            if (value == 1 || n == 1)
            {
                root = value;
                return true;
            }

            // An odd root of a negative is found by recursing on the magnitude and negating the
            // result, so -8 with n = 3 yields -2.
            bool neg = value < 0;
            if (neg)
            {
                if (TryGetNthRoot(-value, n, out var r))
                {
                    root = -r;
                    return true;
                }
                return false;
            }

            // Newton 방법으로 근삿값 구하기
            int bitlen = (int)value.GetBitLength();
            // The start 2^guessBits is above the root. Example 27 with n = 3: 5 bits, guessBits 2,
            // start 4. The Newton step gives (2*4 + 27/16)/3 = 3, then (2*3 + 27/9)/3 = 3, which is
            // not smaller, so the loop stops at 3.
            int guessBits = (bitlen + n - 1) / n;
            BigInteger r0 = BigInteger.One << guessBits;
            if (r0 == 0) r0 = 1;

            while (true)
            {
                var pw = BigInteger.Pow(r0, n - 1);
                if (pw == 0) break;
                BigInteger r1 = ((n - 1) * r0 + value / pw) / n;
                // From above, Newton falls to the floor root and stops as soon as a step no
                // longer decreases. The stepping loops below then only confirm the floor root.
                if (r1 >= r0) break;
                r0 = r1;
            }

            // 초과하면 깍는 식으로
            while (BigInteger.Pow(r0 + 1, n) <= value) r0++;
            while (BigInteger.Pow(r0, n) > value) r0--;

            // 검증
            if (BigInteger.Pow(r0, n) == value)
            {
                root = r0;
                return true;
            }

            // A value with no exact nth root ends here with root reset to 0. For 10 with n = 3,
            // Newton goes 4 → 2 → 2, the floor root is 2, and 8 ≠ 10.
            root = 0;
            return false;
        }

        // 소인수분해 n = p^a * q^b * ...
        public static Dictionary<BigInteger, int> Factorize(BigInteger n)
        {
            // The map gives each prime its exponent: 360 gives {2:3, 3:2, 5:1}. Zero gives an
            // empty map, and so does 1. The sign is dropped, so -15 gives {3:1, 5:1}.
            var result = new Dictionary<BigInteger, int>();
            if (n.IsZero) return result;
            BigInteger d = BigInteger.Abs(n);
            int count;

            // 2 제거
            count = 0;
            while (d % 2 == 0)
            {
                d /= 2;
                count++;
            }
            if (count > 0) result[2] = count;

            // 홀수 제거
            for (BigInteger p = 3; p * p <= d; p += 2)
            {
                // The bound p * p <= d uses the shrinking d, so the loop stops early once small
                // factors are divided out. A composite p never divides d, because its prime
                // factors were already removed.
                count = 0;
                while (d % p == 0)
                {
                    d /= p;
                    count++;
                }
                if (count > 0) result[p] = count;
            }

            // Whatever remains above 1 has no factor up to its square root, so it is a prime,
            // recorded with exponent 1. For 14, dividing out 2 leaves 7, which is added here.
            if (d > 1)
                result[d] = result.TryGetValue(d, out int prev) ? prev + 1 : 1;

            return result;
        }

        // ---------- GCD ----------
        public static int GCD(int a, int b)
        {
            // Works in long so Math.Abs does not overflow on int.MinValue. The only result too
            // large for int is 2^31, as in GCD(int.MinValue, 0), which throws.
            long x = Math.Abs((long)a);
            long y = Math.Abs((long)b);
            while (y != 0)
            {
                long t = x % y;
                x = y;
                y = t;
            }
            if (x > int.MaxValue) throw new OverflowException("최대공약수가 int 범위를 초과합니다.");
            return (int)x;
        }

        public static long GCD(long a, long b)
        {
            // Euclid's algorithm on absolute values. GCD(12, 18) goes (12,18) → (18,12) → (12,6) →
            // (6,0) and returns 6, and GCD(x, 0) returns |x|.
            a = Math.Abs(a);
            b = Math.Abs(b);
            while (b != 0)
            {
                long t = a % b;
                a = b;
                b = t;
            }
            return a;
        }

        public static BigInteger GCD(BigInteger a, BigInteger b)
            => BigInteger.GreatestCommonDivisor(BigInteger.Abs(a), BigInteger.Abs(b));

        public static int GCD(params int[] values)
        {
            if (values == null) throw new ArgumentNullException(nameof(values));
            if (values.Length == 0) throw new ArgumentException("배열이 비어 있습니다.", nameof(values));
            // Folds pairwise from the first element, so a single element comes back unchanged,
            // sign included.
            int result = values[0];
            for (int i = 1; i < values.Length; i++)
                result = GCD(result, values[i]);
            return result;
        }

        public static BigInteger GCD(params BigInteger[] values)
        {
            if (values == null) throw new ArgumentNullException(nameof(values));
            if (values.Length == 0) throw new ArgumentException("배열이 비어 있습니다.", nameof(values));
            // Starting from 0 works because GCD(0, v) is |v|, so this result is never negative,
            // even for a single negative element.
            BigInteger result = 0;
            foreach (var v in values)
                result = GCD(result, v);
            return result;
        }

        // ---------- LCM ----------
        public static int LCM(int a, int b)
        {
            if (a == 0 || b == 0) return 0;
            // g is a long, so a / g * b is computed in long and range-checked before the cast.
            // Dividing first keeps the product small: LCM(4, 6) has g = 2 and gives 4 / 2 * 6 =
            // 12.
            long g = GCD(a, b);
            long result = Math.Abs(a / g * b);
            if (result > int.MaxValue) throw new OverflowException("최소공배수가 int 범위를 초과합니다.");
            return (int)result;
        }

        public static int LCM(params int[] values)
        {
            if (values == null) throw new ArgumentNullException(nameof(values));
            if (values.Length == 0) throw new ArgumentException("배열이 비어 있습니다.", nameof(values));
            // A zero element makes the result 0 from then on, since LCM with 0 returns 0.
            int result = values[0];
            for (int i = 1; i < values.Length; i++)
                result = LCM(result, values[i]);
            return result;
        }

        public static long LCM(long a, long b)
        {
            if (a == 0 || b == 0) return 0;
            long g = GCD(a, b);
            return Math.Abs(a / g * b);
        }

        public static BigInteger LCM(BigInteger a, BigInteger b)
        {
            if (a == 0 || b == 0) return 0;
            BigInteger g = GCD(a, b);
            return BigInteger.Abs(a / g * b);
        }

        public static BigInteger LCM(params BigInteger[] values)
        {
            if (values == null) throw new ArgumentNullException(nameof(values));
            if (values.Length == 0) throw new ArgumentException("배열이 비어 있습니다.", nameof(values));
            // Seeded with 1, which leaves the first element unchanged, so every element is folded
            // in.
            BigInteger result = 1;
            foreach (var v in values)
                result = LCM(result, v);
            return result;
        }

        // ---------- Coprime ----------
        public static bool IsCoprime(BigInteger a, BigInteger b) => GCD(a, b) == BigInteger.One;
        public static bool IsCoprime(int a, int b) => GCD(a, b) == 1;

        // ---------- Divisors ----------
        public static List<int> GetDivisors(int value, bool includeNegative = false)
        {
            if (value == 0) throw new ArgumentException("0은 유한한 약수 목록을 가지지 않습니다.", nameof(value));

            long n = Math.Abs((long)value);
            var result = new List<int>();
            // Each i up to √n that divides n adds i and its partner n / i, skipping the partner
            // when the two are equal. For 12 the loop adds 1, 12, 2, 6, 3, 4, and the sort gives
            // 1, 2, 3, 4, 6, 12.
            for (long i = 1; i * i <= n; i++)
            {
                if (n % i != 0) continue;
                result.Add((int)i);
                long j = n / i;
                if (j != i) result.Add((int)j);
            }
            result.Sort();

            if (includeNegative)
            {
                // Negatives are appended as mirrors of the positive list and the sort puts them
                // first, so 6 gives -6, -3, -2, -1, 1, 2, 3, 6.
                int count = result.Count;
                for (int i = count - 1; i >= 0; i--)
                    result.Add(-result[i]);
                result.Sort();
            }
            return result;
        }

        public static List<BigInteger> GetDivisors(BigInteger value, bool includeNegative = false)
        {
            if (value == 0) throw new ArgumentException("0은 유한한 약수 목록을 가지지 않습니다.", nameof(value));

            BigInteger n = BigInteger.Abs(value);
            var result = new List<BigInteger>();
            // The bound i <= n / i tests i * i <= n without computing the square.
            for (BigInteger i = 1; i <= n / i; i++)
            {
                if (n % i != 0) continue;
                result.Add(i);
                BigInteger j = n / i;
                if (j != i) result.Add(j);
            }
            result.Sort();

            if (includeNegative)
            {
                int count = result.Count;
                for (int i = count - 1; i >= 0; i--)
                    result.Add(-result[i]);
                result.Sort();
            }
            return result;
        }

        public static int CountDivisors(int value)
        {
            if (value == 0) throw new ArgumentException("0은 유한한 약수 개수를 가지지 않습니다.", nameof(value));

            long n = Math.Abs((long)value);
            int count = 0;
            for (long i = 1; i * i <= n; i++)
            {
                if (n % i != 0) continue;
                // A square root divisor has no distinct partner, so it counts once. For 16, i = 1
                // and 2 add two each and i = 4 adds one, giving 5.
                count += (i * i == n) ? 1 : 2;
            }
            return count;
        }

        // ---------- Multiples ----------
        public static List<int> GetMultiples(int value, int count, bool includeNegative = false)
        {
            if (count < 0) throw new ArgumentOutOfRangeException(nameof(count));
            if (value == 0)
            {
                if (count == 0) return new List<int>();
                throw new ArgumentException("0의 배수는 모두 0이므로 유한한 서로 다른 배수 목록을 만들 수 없습니다.", nameof(value));
            }

            // With negatives requested, the sign of value is kept for the first pass and then
            // mirrored. Value 3 with count 2 gives -6, -3, 3, 6; without the flag the absolute
            // value is used.
            int baseValue = includeNegative ? value : Math.Abs(value);
            var result = new List<int>();
            for (int i = 1; i <= count; i++)
            {
                // The multiple is computed in long so overflow is caught, and the list then stops
                // short of count.
                long mv = (long)baseValue * i;
                if (mv > int.MaxValue || mv < int.MinValue)
                {
                    // break on overflow
                    break;
                }
                result.Add((int)mv);
            }

            if (includeNegative)
            {
                int count_ = result.Count;
                for (int i = count_ - 1; i >= 0; i--)
                    result.Add(-result[i]);
                result.Sort();
            }
            return result;
        }

        // ---------- Prime factorization ----------
        public static List<int> GetPrimeFactors(int n, bool includeNegative = false)
        {
            if (n == 0) throw new ArgumentException("0은 소인수분해할 수 없습니다.", nameof(n));

            // Returns primes with repetition in ascending order, so 12 gives 2, 2, 3, with -1 in
            // front for negative n only when requested.
            long m = Math.Abs((long)n);
            var result = new List<int>();

            while (m % 2 == 0L)
            {
                result.Add(2);
                m /= 2;
            }
            // A composite i never divides m, because its smaller prime factors were removed first,
            // so only primes are added.
            for (long i = 3; i * i <= m; i += 2)
            {
                while (m % i == 0L)
                {
                    result.Add((int)i);
                    m /= i;
                }
            }
            if (m > 1L) result.Add((int)m);

            if (includeNegative && n < 0)
                result.Insert(0, -1);
            return result;
        }

        public static List<BigInteger> GetPrimeFactors(BigInteger n, bool includeNegative = false)
        {
            if (n == 0L) throw new ArgumentException("0은 소인수분해할 수 없습니다.", nameof(n));

            bool neg = n < 0L;
            BigInteger m = BigInteger.Abs(n);
            var result = new List<BigInteger>();

            while (m % 2L == 0L)
            {
                result.Add(2L);
                m /= 2L;
            }
            // Same trial division as the int version, with i <= m / i as the bound.
            for (BigInteger i = 3L; i <= m / i; i += 2L)
            {
                while (m % i == 0L)
                {
                    result.Add(i);
                    m /= i;
                }
            }
            if (m > 1L) result.Add(m);

            if (includeNegative && neg)
                result.Insert(0, -1L);
            return result;
        }

        // ---------- Integer power ----------
        public static BigInteger Power(BigInteger value, int exponent, out int resultInt)
        {
            if (exponent < 0) throw new ArgumentOutOfRangeException(nameof(exponent), "정수 거듭제곱의 지수는 음수일 수 없습니다.");
            // The full BigInteger result is always returned. TryPower reports through its return
            // value the same out-of-range case that sets resultInt to 0 here.
            var bigResult = BigInteger.Pow(value, exponent);
            // 결과가 int 범위를 벗어나면 resultInt는 0
            if (bigResult >= int.MinValue && bigResult <= int.MaxValue)
                resultInt = (int)bigResult;
            else
                resultInt = 0;
            return bigResult;
        }

        public static bool TryPower(BigInteger value, int exponent, out int result)
        {
            if (exponent < 0) throw new ArgumentOutOfRangeException(nameof(exponent));
            var big = BigInteger.Pow(value, exponent);
            if (big < int.MinValue || big > int.MaxValue)
            {
                result = 0;
                return false;
            }
            result = (int)big;
            return true;
        }
    }
}
