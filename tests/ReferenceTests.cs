/*
 * Exercises element and field references, the handler-block table and the evaluation stack. Writes
 * through an ArrayAccess, or through a native address held as EqualityOperations, land in the
 * array, object or native block itself, and the tests confirm this by reading those afterwards.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Xunit;

public partial class Arithmetic
{
	/// <summary>
	/// References to array elements and fields, the exception-handler table and the evaluation stack.
	/// </summary>
	public class ReferenceTests
	{
		/// <summary>
		/// Sequential layout makes Marshal place First and then Second in native memory, which is
		/// how the pointer test reads them back.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct Pair
		{
			public int First;
			public int Second;
		}

		public class Holder
		{
			public int Count;
		}

		private static readonly FieldInfo second = typeof(Pair).GetField("Second");

		[Fact]
		public void ArrayElementsAreReadAndWrittenWithARangeCheck()
		{
			short[] shorts = new short[2];
			StackValue element = new ArrayAccess(shorts, 1);
			element.SetValue(300);
			Assert.Equal((short)300, shorts[1]);
			// Copy shares the referenced element, so writing 5 through the copy changes shorts[1]
			// too.
			element.Copy().SetValue(5);
			Assert.Equal((short)5, element.GetValue());
			// 70000 does not fit a short, so the write throws rather than wrapping.
			Assert.Throws<OverflowException>(() => element.SetValue(70000));
			Assert.Throws<IndexOutOfRangeException>(() => new ArrayAccess(shorts, 2).GetValue());
		}

		[Fact]
		public void FieldsAreReadAndWrittenThroughAValue()
		{
			Holder holder = new Holder();
			StackValue item = new ArrayAccess(new Holder[] { holder }, 0);
			item.WriteField(typeof(Holder).GetField("Count"), 9);
			Assert.Equal(9, holder.Count);

			// A struct element is changed in the array, not in a copy.
			Pair[] pairs = new Pair[1];
			StackValue element = new ArrayAccess(pairs, 0);
			element.WriteField(second, 7);
			Assert.Equal(7, pairs[0].Second);
			Assert.Equal(7, element.ReadField(second));

			// The wrapper forwards field access to the element it holds and reports that element's
			// type; its copy shares the wrapped value as well, so 3 set on the copy is seen
			// through the original.
			StackValue wrapper = new FieldValueWrapper(element);
			wrapper.WriteField(second, 8);
			Assert.Equal(8, wrapper.ReadField(second));
			Assert.Equal(typeof(Pair), wrapper.GetValueType());
			StackValue wrapped = new FieldValueWrapper(new Int32Value(1));
			wrapped.Copy().SetValue(3);
			Assert.Equal(3, wrapped.GetValue());
		}

		[Fact]
		public void AStructAtANativeAddressIsReadAndWrittenInPlace()
		{
			IntPtr address = Marshal.AllocHGlobal(Marshal.SizeOf<Pair>());
			try
			{
				// The block is freshly allocated, so no old structure is freed first.
				Marshal.StructureToPtr(new Pair { First = 1 }, address, false);
				StackValue pointer = new EqualityOperations(address);
				pointer.WriteField(second, 11);
				Assert.Equal(11, Marshal.PtrToStructure<Pair>(address).Second);
				// An Int64Value holding the same address is read as a pointer too.
				Assert.Equal(1, new Int64Value(address.ToInt64()).ReadField(typeof(Pair).GetField("First")));
			}
			finally
			{
				Marshal.FreeHGlobal(address);
			}
		}

		[Fact]
		public void HandlerBlocksKeepTheirOrderAndEntries()
		{
			NodeCursor cursor = new NodeCursor();
			// Calls with the same first two arguments, 10 and 5, share one block whose entries
			// keep call order, so index 1 holds the later call's flag 4, code 400 and offset 6.
			cursor.Register(10, 5, 1, 100, 4);
			cursor.Register(10, 20, 2, 200, 8);
			cursor.Register(3, 1, 3, 300, 2);
			cursor.Register(10, 5, 4, 400, 6);
			cursor.SetSlot(10);

			// (10,20) sorts before (10,5), so (10,5) is popped first.
			ExceptionBlock last = cursor.PopNode();
			Assert.Equal(5, last.GetSecondary());
			Assert.Equal(2, last.GetEntries().Count);
			ByteIntRecord entry = last.GetEntries()[1];
			Assert.Equal((byte)4, entry.GetFlag());
			Assert.Equal(400, entry.GetCode());
			Assert.Equal(6, entry.GetOffset());
			Assert.Equal(20, cursor.PopNode().GetSecondary());
			// SetSlot picks the first key that PopNode draws from, here reaching the block
			// registered as 3, 1.
			cursor.SetSlot(3);
			Assert.Equal(1, cursor.PopNode().GetSecondary());
		}

		[Fact]
		public void TheEvaluationStackIsLastInFirstOut()
		{
			CodeBuilder stack = new CodeBuilder();
			StackValue reference = new ArrayAccess(new int[1], 0);
			stack.AddItem(new UInt16Value(7));
			stack.AddItem(reference);
			// The pushed ushort is stored widened to Int32Value, while the reference stays the
			// same instance; index 0 is the bottom, -1 the top, and popping an empty stack throws.
			Assert.IsType<Int32Value>(stack.GetItem(0));
			Assert.Same(reference, stack.GetItem(-1));
			Assert.Same(reference, stack.RemoveLast());
			Assert.Equal(7, stack.RemoveLast().GetValue());
			Assert.Throws<ArgumentOutOfRangeException>(() => stack.RemoveLast());
		}
	}
}
