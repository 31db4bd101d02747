/*
 * Covers the typed value classes: setting, copying, widening through ToNode, the default casts,
 * and the checked conversions. A checked conversion reports overflow in bit 2 of its result's
 * rank, and bit 4 of the input's rank switches its mode, for example to an unsigned reading or a
 * single-precision check. WithRank sets that input rank through SetTag, and Overflow masks bit 2
 * of a result.
 */
using System;
using Xunit;

public partial class Arithmetic
{
	/// <summary>
	/// Typed values and the checked conversions that report overflow in flag 2 of the rank.
	/// </summary>
	public class ValueTests
	{
		private static StackValue WithRank(StackValue value, int rank)
		{
			value.SetTag(rank);
			return value;
		}

		private static int Overflow(StackValue result)
		{
			return result.GetRank() & 2;
		}

		[Fact]
		public void TypedValuesHoldSetCopyAndConvert()
		{
			StackValue small = new SByteValue(-1);
			// The copy is independent: setting 5 on the original leaves it at -1.
			StackValue copy = small.Copy();
			small.SetValue(5);
			Assert.Equal((sbyte)5, small.GetValue());
			Assert.Equal((sbyte)-1, copy.GetValue());
			// ToNode sign-extends a small signed value to Int32Value, reads ulong bits as long,
			// and zero-extends 65535.
			Assert.Equal(-1, Assert.IsType<Int32Value>(copy.ToNode()).GetValue());
			Assert.Equal(-1L, Assert.IsType<Int64Value>(new UInt64Value(ulong.MaxValue).ToNode()).GetValue());
			Assert.Equal(65535, Assert.IsType<Int32Value>(new UInt16Value(65535).ToNode()).GetValue());

			StackValue number = new DoubleValue(2.5);
			Assert.Same(number, number.ToNode());
			Assert.Throws<InvalidCastException>(() => number.SetValue(1));

			// The unsigned pointer is cached as a signed value of pointer width.
			StackValue unsigned = new Converter(UIntPtr.MaxValue);
			Assert.Equal(-1L, unsigned.ToInt64());
			unsigned.SetValue(new UIntPtr(7));
			Assert.Equal(7L, unsigned.Copy().ToInt64());
		}

		[Fact]
		public void ConversionsThatAreNotOverriddenCastThroughInt64OrDouble()
		{
			StackValue minusOne = new SByteValue(-1);
			Assert.Equal(18446744073709551615UL, minusOne.ToUInt64());
			Assert.Equal(-1.0, minusOne.ToDouble());
			Assert.True(minusOne.ToBoolean());
			Assert.Equal('\uffff', minusOne.ToChar());
			Assert.Equal(1.8446744073709552E+19, new UInt64Value(ulong.MaxValue).ToDouble());

			StackValue integer = new Int32Value(7);
			integer.SetValue(8L);
			Assert.Equal(8, integer.GetValue());
			Assert.Equal(typeof(int), integer.GetValueType());
			Assert.Equal(new IntPtr(8), integer.ToNativeInt());
			Assert.Equal(-2L, new Int64Value(-2).Copy().ToInt64());
			Assert.False(new Int64Value(0).ToBoolean());
		}

		[Fact]
		public void CheckedConversionsFlagOverflow()
		{
			StackValue result = DoubleValue.ConvertToLong(new DoubleValue(-3.7));
			// -3.7 truncates toward zero to -3, which is in range and unflagged; 1e20 lies above
			// long.MaxValue and is flagged.
			Assert.Equal(-3L, result.ToInt64());
			Assert.Equal(0, Overflow(result));
			Assert.Equal(2, Overflow(DoubleValue.ConvertToLong(new DoubleValue(1e20))));
		}

		[Fact]
		public void RankBit4SetsTheModeOfEachCheckedConversion()
		{
			// Finiteness at double precision, or at single precision with bit 4.
			Assert.Equal(0, StackValue.ConvertToInt32(new DoubleValue(1e300)).GetValue());
			// Here the result is itself the flag: 1e300 is finite as a double, giving 0, but
			// overflows to infinity as a float, giving 2; NaN also gives 2.
			Assert.Equal(2, StackValue.ConvertToInt32(WithRank(new DoubleValue(1e300), 4)).GetValue());
			Assert.Equal(2, StackValue.ConvertToInt32(new DoubleValue(double.NaN)).GetValue());

			// The ushort limit is 32767, or 65535 with bit 4; the value is truncated to 16 bits.
			Assert.Equal(2, Overflow(UInt16Value.ConvertToUshort(new Int32Value(40000))));
			Assert.Equal(0, Overflow(UInt16Value.ConvertToUshort(WithRank(new Int32Value(40000), 4))));
			// With bit 4, 70000 keeps its low 16 bits, 70000 - 65536 = 4464, and is still flagged
			// for exceeding 65535.
			StackValue truncated = UInt16Value.ConvertToUshort(WithRank(new Int32Value(70000), 4));
			Assert.Equal(4464, truncated.ToInt32());
			Assert.Equal(2, Overflow(truncated));

			// Bit 4 accepts (-1, 2^64) and converts straight to ulong.
			StackValue unsigned = DoubleValue.ConvertToLong(WithRank(new DoubleValue(1.5e19), 4));
			// 1.5e19 lies above long.MaxValue but below 2^64, so with bit 4 it converts exactly.
			Assert.Equal(15000000000000000000UL, unsigned.ToUInt64());
			Assert.Equal(0, Overflow(unsigned));
			// -0.5 truncates to 0 inside the open range, while -1 sits on the excluded bound and
			// is flagged.
			Assert.Equal(0L, DoubleValue.ConvertToLong(WithRank(new DoubleValue(-0.5), 4)).ToInt64());
			Assert.Equal(2, Overflow(DoubleValue.ConvertToLong(WithRank(new DoubleValue(-1), 4))));
			Assert.Equal(2, Overflow(DoubleValue.ConvertToLong(new DoubleValue(double.NaN))));

			// Without bit 4 the bits are read as long.
			Assert.Equal(-1.0, DoubleValue.ConvertFromUlong(new UInt64Value(ulong.MaxValue)).ToDouble());
			Assert.Equal(1.8446744073709552E+19, DoubleValue.ConvertFromUlong(WithRank(new UInt64Value(ulong.MaxValue), 4)).ToDouble());
			Assert.Equal(1.8446744073709552E+19, DoubleValue.ToDoubleValue(new UInt64Value(ulong.MaxValue)).ToDouble());
		}

		[Fact]
		public void WrapsFlagValuesAboveTheSignedLimitUnlessRankBit4IsSet()
		{
			// ulong.MaxValue exceeds long.MaxValue, so it wraps to -1 and is flagged; with bit 4
			// it is accepted without a flag.
			StackValue wrapped = UInt64Value.WrapAsLong(new UInt64Value(ulong.MaxValue));
			Assert.Equal(-1L, wrapped.ToInt64());
			Assert.Equal(2, Overflow(wrapped));
			Assert.Equal(0, Overflow(UInt64Value.WrapAsLong(WithRank(new UInt64Value(ulong.MaxValue), 4))));

			// 3000000000 - 2^32 = -1294967296, which is flagged because the input lay outside int
			// range.
			StackValue normalized = Int32Value.Normalize(new Int64Value(3000000000));
			Assert.Equal(-1294967296, normalized.GetValue());
			Assert.Equal(2, Overflow(normalized));
			Assert.Equal(0, Overflow(Int32Value.Normalize(WithRank(new Int64Value(3000000000), 4))));

			// Either pointer width wraps ulong.MaxValue to -1 and flags it.
			StackValue native = Converter.WrapValue(new UInt64Value(ulong.MaxValue));
			Assert.Equal(-1L, native.ToInt64());
			Assert.Equal(2, Overflow(native));
			Assert.Equal(0, Overflow(Converter.WrapValue(new UInt64Value(5))));

			// Without rank bit 4 the value is signed: outside [-128, 127] is flagged.
			StackValue widened = SByteValue.Widen(new Int32Value(200));
			// 200 - 256 = -56.
			Assert.Equal(-56, widened.GetValue());
			Assert.Equal(2, Overflow(widened));
			Assert.Equal(0, Overflow(SByteValue.Widen(new Int32Value(-5))));
		}
	}
}
