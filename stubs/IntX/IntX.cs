// Stand-in for IntXLib's IntX (arbitrary-precision integer) on System.Numerics.BigInteger.
using System;
using System.Globalization;
using System.Numerics;

namespace IntXLib
{
    /// <summary>
    /// Division algorithm choice; both give the same quotient here.
    /// </summary>
    public enum DivideMode
    {
        AutoNewton,
        Classic
    }

    /// <summary>
    /// An immutable integer of any size. Unlike IntXLib's, it is not sealed (the game constrains a
    /// generic type on it) and it multiplies by a float (by the float's exact value, truncated
    /// toward zero) and by a long.
    /// </summary>
    [Serializable]
    public class IntX
    {
        private BigInteger value;

        private IntX(BigInteger value)
        {
            this.value = value;
        }

        public IntX(int value) : this((BigInteger)value)
        {
        }

        /// <summary>
        /// Decimal digits with an optional sign; surrounding white space is ignored.
        /// </summary>
        public IntX(string value) : this(Parse(value).value)
        {
        }

        public IntX(IntX value) : this(value.value)
        {
        }

        public static implicit operator IntX(int value)
        {
            return new IntX(value);
        }

        public static implicit operator IntX(long value)
        {
            return new IntX((BigInteger)value);
        }

        /// <summary>
        /// Throws OverflowException outside the int range.
        /// </summary>
        public static explicit operator int(IntX value)
        {
            return (int)value.value;
        }

        /// <summary>
        /// Throws OverflowException outside the long range.
        /// </summary>
        public static explicit operator long(IntX value)
        {
            return (long)value.value;
        }

        /// <summary>
        /// Null equals only null.
        /// </summary>
        public static bool operator ==(IntX a, IntX b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return ReferenceEquals(a, b);

            return a.value == b.value;
        }

        public static bool operator !=(IntX a, IntX b)
        {
            return !(a == b);
        }

        public static bool operator <(IntX a, IntX b)
        {
            return a.value < b.value;
        }

        public static bool operator >(IntX a, IntX b)
        {
            return a.value > b.value;
        }

        public static bool operator <=(IntX a, IntX b)
        {
            return a.value <= b.value;
        }

        public static bool operator >=(IntX a, IntX b)
        {
            return a.value >= b.value;
        }

        public static IntX operator +(IntX a, IntX b)
        {
            return new IntX(a.value + b.value);
        }

        public static IntX operator -(IntX a, IntX b)
        {
            return new IntX(a.value - b.value);
        }

        public static IntX operator *(IntX a, IntX b)
        {
            return new IntX(a.value * b.value);
        }

        /// <summary>
        /// Exact; also what `IntX * int` binds to.
        /// </summary>
        public static IntX operator *(IntX a, long b)
        {
            return new IntX(a.value * b);
        }

        /// <summary>
        /// Scales by the exact value of the float and truncates toward zero, e.g. 10 * 0.25f = 2.
        /// The float's bits give that value as mantissa * 2^exponent. NaN and infinity throw
        /// OverflowException.
        /// </summary>
        public static IntX operator *(IntX a, float b)
        {
            if (float.IsNaN(b) || float.IsInfinity(b))
                throw new OverflowException("IntX cannot be multiplied by " + b);

            int bits = BitConverter.SingleToInt32Bits(b);
            int exponent = (bits >> 23) & 0xFF;
            BigInteger product = a.value * (bits & 0x7FFFFF | (exponent == 0 ? 0 : 0x800000));
            if (bits < 0)
                product = -product;

            // Subnormals share the exponent of the smallest normal float.
            exponent = Math.Max(exponent, 1) - 150;
            if (exponent >= 0)
                return new IntX(product << exponent);

            // BigInteger division truncates toward zero (a right shift would round down).
            return new IntX(BigInteger.Divide(product, BigInteger.One << -exponent));
        }

        public static IntX Pow(IntX value, uint power)
        {
            return new IntX(BigInteger.Pow(value.value, checked((int)power)));
        }

        /// <summary>
        /// Decimal digits with an optional sign; surrounding white space is ignored. Anything else
        /// (empty, fractions, thousands separators) throws FormatException.
        /// </summary>
        public static IntX Parse(string value)
        {
            const NumberStyles style = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign;
            return new IntX(BigInteger.Parse(value, style, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The quotient truncated toward zero, whatever the mode.
        /// </summary>
        public static IntX Divide(IntX dividend, IntX divisor, DivideMode mode)
        {
            return new IntX(BigInteger.Divide(dividend.value, divisor.value));
        }

        /// <summary>
        /// The quotient truncated toward zero; the remainder has the dividend's sign.
        /// </summary>
        public static IntX DivideModulo(IntX dividend, IntX divisor, out IntX modRes)
        {
            BigInteger remainder;
            BigInteger quotient = BigInteger.DivRem(dividend.value, divisor.value, out remainder);
            modRes = new IntX(remainder);
            return new IntX(quotient);
        }

        public override bool Equals(object obj)
        {
            IntX other = obj as IntX;
            return !ReferenceEquals(other, null) && value == other.value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
