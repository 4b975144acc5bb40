// Stand-in for the game's arbitrary-size integer class (global namespace BigInteger, with pow(int)
// and IntValue()): a thin wrapper that hands all arithmetic on to System.Numerics.BigInteger.
using System;
using System.Globalization;

public class BigInteger
{
    private readonly System.Numerics.BigInteger value;

    private BigInteger(System.Numerics.BigInteger value)
    {
        this.value = value;
    }

    public BigInteger(long value)
    {
        this.value = value;
    }

    /// <summary>
    /// Reads digits in the given radix (2..36), with an optional leading sign, e.g. ("ff", 16) is 255.
    /// </summary>
    public BigInteger(string value, int radix)
    {
        if (value == null) throw new ArgumentNullException("value");
        if (radix < 2 || radix > 36) throw new ArgumentOutOfRangeException("radix");
        int start = 0;
        bool negative = false;
        if (value.Length > 0 && (value[0] == '-' || value[0] == '+'))
        {
            negative = value[0] == '-';
            start = 1;
        }
        if (start == value.Length) throw new FormatException("No digits in \"" + value + "\"");

        System.Numerics.BigInteger result = System.Numerics.BigInteger.Zero;
        for (int i = start; i < value.Length; i++)
        {
            char c = char.ToLowerInvariant(value[i]);
            int digit = c >= '0' && c <= '9' ? c - '0' : (c >= 'a' && c <= 'z' ? c - 'a' + 10 : radix);
            if (digit >= radix) throw new FormatException("Bad digit '" + value[i] + "' in \"" + value + "\" for radix " + radix);
            result = result * radix + digit;
        }
        this.value = negative ? -result : result;
    }

    public static implicit operator BigInteger(int value) { return new BigInteger(value); }
    public static implicit operator BigInteger(long value) { return new BigInteger(value); }

    public static BigInteger operator +(BigInteger a, BigInteger b) { return new BigInteger(a.value + b.value); }
    public static BigInteger operator -(BigInteger a, BigInteger b) { return new BigInteger(a.value - b.value); }
    public static BigInteger operator *(BigInteger a, BigInteger b) { return new BigInteger(a.value * b.value); }
    /// <summary>Truncates toward zero.</summary>
    public static BigInteger operator /(BigInteger a, BigInteger b) { return new BigInteger(a.value / b.value); }
    public static BigInteger operator -(BigInteger a) { return new BigInteger(-a.value); }

    public static bool operator <(BigInteger a, BigInteger b) { return a.value < b.value; }
    public static bool operator >(BigInteger a, BigInteger b) { return a.value > b.value; }
    public static bool operator <=(BigInteger a, BigInteger b) { return a.value <= b.value; }
    public static bool operator >=(BigInteger a, BigInteger b) { return a.value >= b.value; }

    public static bool operator ==(BigInteger a, BigInteger b)
    {
        if (ReferenceEquals(a, b)) return true;
        if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
        return a.value == b.value;
    }

    public static bool operator !=(BigInteger a, BigInteger b) { return !(a == b); }

    public override bool Equals(object obj)
    {
        BigInteger other = obj as BigInteger;
        return !ReferenceEquals(other, null) && value == other.value;
    }

    public override int GetHashCode() { return value.GetHashCode(); }

    public BigInteger pow(int exp)
    {
        return new BigInteger(System.Numerics.BigInteger.Pow(value, exp));
    }

    /// <summary>The low 32 bits as an int, so values beyond int wrap around.</summary>
    public int IntValue()
    {
        return unchecked((int)(uint)(value & uint.MaxValue));
    }

    public override string ToString()
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }
}
