/*
 * Checks the static operations on stack values: double arithmetic and comparison, the Int32Value
 * and Int64Value operations driven through one long-based helper, integer division by zero, and
 * the helpers on pointer-width values. Comparisons return a flag int: 16 for equal, 32 for less
 * than, and 0 for greater or for NaN.
 */
using System;
using Xunit;

public partial class Arithmetic
{
	/// <summary>
	/// Floating, integer and pointer-width arithmetic.
	/// </summary>
	public class OperationTests
	{
		/// <summary>
		/// Both operands arrive as Int64Value whatever operation is tested, and the boxed result is
		/// compared by object equality, so the literal's type matters: Int32Value operations must
		/// yield int and Int64Value ones long, while Int64Value.Compare still yields an int flag.
		/// </summary>
		private static object Run(Func<StackValue, StackValue, StackValue> operation, long left, long right)
		{
			return operation(new Int64Value(left), new Int64Value(right)).GetValue();
		}

		[Fact]
		public void FloatingArithmeticAndComparison()
		{
			StackValue one = new DoubleValue(1);
			Assert.Equal(3.5, DoubleValue.Add(new DoubleValue(1.5), new Int32Value(2)).ToDouble());
			Assert.Equal(-3.0, DoubleValue.Multiply(new DoubleValue(1.5), new DoubleValue(-2)).ToDouble());
			// Floating division by zero yields infinity, where the integer divisions tested below
			// throw.
			Assert.Equal(double.PositiveInfinity, DoubleValue.Divide(one, new DoubleValue(0)).ToDouble());
			Assert.Equal(2.0, DoubleValue.Remainder(new DoubleValue(7), new DoubleValue(2.5)).ToDouble());
			Assert.Equal(-1.0, DoubleValue.Negate(one).ToDouble());

			Assert.Equal(16, DoubleValue.Compare(one, new DoubleValue(1)).GetValue());
			Assert.Equal(32, DoubleValue.Compare(one, new DoubleValue(2)).GetValue());
			Assert.Equal(0, DoubleValue.Compare(new DoubleValue(2), one).GetValue());
			Assert.Equal(0, DoubleValue.Compare(one, new DoubleValue(double.NaN)).GetValue());
		}

		[Fact]
		public void IntegerOperationsDoWhatTheirNamesSay()
		{
			Assert.Equal(10, Run(Int32Value.Add, 7, 3));
			Assert.Equal(21, Run(Int32Value.Multiply, 7, 3));
			Assert.Equal(2, Run(Int32Value.Divide, 7, 3));
			Assert.Equal(1, Run(Int32Value.Remainder, 7, 3));
			Assert.Equal(3, Run(Int32Value.BitwiseAnd, 7, 3));
			Assert.Equal(-4, Run(Int32Value.BitwiseNand, 7, 3));
			Assert.Equal(56, Run(Int32Value.ShiftLeft, 7, 3));
			// The shift keeps the sign: -8 >> 1 is -4.
			Assert.Equal(-4, Run(Int32Value.ShiftRight, -8, 1));
			Assert.Equal(32, Run(Int32Value.Compare, 3, 7));

			Assert.Equal(5000000003L, Run(Int64Value.Add, 5000000000, 3));
			Assert.Equal(2L, Run(Int64Value.Divide, 7, 3));
			Assert.Equal(1L, Run(Int64Value.ModuloLong, 7, 3));
			Assert.Equal(-8L, Run(Int64Value.BitwiseNor, 7, 3));
			Assert.Equal(7L, Run(Int64Value.OrCombine, 5, 3));
			Assert.Equal(4L, Run(Int64Value.AndComplement, 7, 3));
			Assert.Equal(1L << 40, Run(Int64Value.ShiftLeft, 1, 40));
			Assert.Equal(-4L, Run(Int64Value.ShiftRight, -8, 1));
			Assert.Equal(16, Run(Int64Value.Compare, 3, 3));
			Assert.Equal(0, Run(Int64Value.Compare, 7, 3));
		}

		[Fact]
		public void IntegerDivisionByZeroThrows()
		{
			Assert.Throws<DivideByZeroException>(() => Run(Int32Value.Divide, 1, 0));
			Assert.Throws<DivideByZeroException>(() => Run(Int32Value.Remainder, 1, 0));
			Assert.Throws<DivideByZeroException>(() => Run(Int64Value.Divide, 1, 0));
			Assert.Throws<DivideByZeroException>(() => Run(Int64Value.ModuloLong, 1, 0));
		}

		[Fact]
		public void PointerWidthHelpersUseTheOperationForThisProcess()
		{
			StackValue twelve = new EqualityOperations(new IntPtr(12));
			StackValue four = new EqualityOperations(new IntPtr(4));
			// The expected values pin these results for 12 and 4: 3, the quotient, from AddValues;
			// 16, the sum, from OrValues; 0 from SubtractValues, which both 12 % 4 and 12 >> 4
			// give; and the less-than flag 32 from DivideValues for 4 against 12.
			Assert.Equal(3L, EqualityOperations.AddValues(twelve, four).ToInt64());
			Assert.Equal(16L, EqualityOperations.OrValues(twelve, four).ToInt64());
			Assert.Equal(0L, EqualityOperations.SubtractValues(twelve, four).ToInt64());
			Assert.Equal(32, EqualityOperations.DivideValues(four, twelve).GetValue());
			// ulong.MaxValue comes back as the signed -1, not negated to 1.
			Assert.Equal(-1L, EqualityOperations.NegateValue(new UInt64Value(ulong.MaxValue)).ToInt64());

			twelve.SetValue(new IntPtr(42));
			Assert.Equal(42, twelve.ToInt32());
			Assert.Equal(42.0, twelve.ToDouble());
			// SetValue accepts an IntPtr here and rejects a boxed int.
			Assert.Throws<InvalidCastException>(() => twelve.SetValue(42));
		}
	}
}
