using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

public partial class Arithmetic
{
	private abstract partial class StackValue
	{
		/// <summary>
		/// Bit flags read through GetRank; bit 4 makes ConvertToInt32 check at single precision and
		/// makes Widen and Normalize treat the value as unsigned. It stays 0 until SetTag is
		/// called.
		/// </summary>
		private int rank;

		public virtual int GetRank()
		{
			return this.rank;
		}

		public void SetTag(int flags)
		{
			this.rank = flags;
		}

		public abstract IntegralValue ToNode();

		/// <summary>
		/// Uses the runtime type of the boxed value, so a GetValue that returns null makes this
		/// throw NullReferenceException.
		/// </summary>
		public virtual Type GetValueType()
		{
			return this.GetValue().GetType();
		}

		// Conversions that a subclass does not override go through ToInt64 or ToDouble.
		public virtual long ToInt64()
		{
			// Convert.ToInt64 throws OverflowException when the value does not fit, for example a
			// ulong above long.MaxValue, and rounds a double to the nearest integer.
			return Convert.ToInt64(this.GetValue());
		}

		public virtual double ToDouble()
		{
			return Convert.ToDouble(this.GetValue());
		}

		public virtual sbyte ToSByte()
		{
			// The narrowing casts below keep only the low bits in the default unchecked context:
			// ToInt64 returning 300 gives ToByte 44.
			return (sbyte)this.ToInt64();
		}

		public virtual byte ToByte()
		{
			return (byte)this.ToInt64();
		}

		public virtual short ToInt16()
		{
			return (short)this.ToInt64();
		}

		public virtual ushort ToUInt16()
		{
			return (ushort)this.ToInt64();
		}

		public virtual int ToInt32()
		{
			return (int)this.ToInt64();
		}

		public virtual uint ToUInt32()
		{
			return (uint)this.ToInt64();
		}

		/// <summary>
		/// Reinterprets the bits, so -1 becomes ulong.MaxValue.
		/// </summary>
		public virtual ulong ToUInt64()
		{
			return (ulong)this.ToInt64();
		}

		public virtual float ToSingle()
		{
			return (float)this.ToDouble();
		}

		public virtual bool ToBoolean()
		{
			return this.ToInt64() != 0;
		}

		public virtual char ToChar()
		{
			return (char)this.ToUInt16();
		}

		public virtual IntPtr ToNativeInt()
		{
			return new IntPtr(this.ToInt64());
		}

		public virtual UIntPtr ToNativeUInt()
		{
			return new UIntPtr(this.ToUInt64());
		}

		/// <summary>
		/// Returns an Int32Value whose value is 2 when the source is NaN or infinite and 0
		/// otherwise; its rank stays 0. With rank bit 4 set the test runs on the single: 1e300
		/// becomes infinity as a float and gives 2, but with the bit clear it gives 0.
		/// </summary>
		public static StackValue ConvertToInt32(StackValue value)
		{
			int flags = 0;
			if ((value.GetRank() & 4) != 0)
			{
				float single = value.ToSingle();
				if (float.IsNaN(single) || float.IsInfinity(single))
					flags |= 2;
			}
			else
			{
				double number = value.ToDouble();
				if (double.IsNaN(number) || double.IsInfinity(number))
					flags |= 2;
			}
			return new Int32Value(flags);
		}

		/// <summary>
		/// When the field belongs to a struct but the held value is a primitive, that primitive is
		/// taken as a native address and the struct is copied from there before the read.
		/// </summary>
		public virtual object ReadField(FieldInfo field)
		{
			object target = this.GetValue();
			if (target != null && field.DeclaringType.IsValueType && target.GetType().IsPrimitive)
				target = Marshal.PtrToStructure(this.ToNativeInt(), field.DeclaringType);
			return field.GetValue(target);
		}

		public virtual void WriteField(FieldInfo field, object value)
		{
			object target = this.GetValue();
			// As in ReadField, a struct at a native address is read, changed and written back.
			if (target != null && field.DeclaringType.IsValueType && target.GetType().IsPrimitive)
			{
				IntPtr address = this.ToNativeInt();
				object structure = Marshal.PtrToStructure(address, field.DeclaringType);
				field.SetValue(structure, value);
				// Passing false writes the changed struct over the address without first releasing
				// what was stored there.
				Marshal.StructureToPtr(structure, address, false);
				return;
			}
			field.SetValue(target, value);
			// A boxed value type was changed as a copy, so it is stored back.
			if (target != null && target.GetType().IsValueType)
				this.SetValue(target);
		}

		/// <summary>
		/// GetValue, SetValue and Copy are the only members each subclass must supply; every
		/// default conversion reaches the data through GetValue.
		/// </summary>
		public abstract object GetValue();
		public abstract void SetValue(object value);
		public abstract StackValue Copy();
	}

	private sealed partial class SByteValue : StackValue
	{
		private sbyte sbyteValue;

		public SByteValue(sbyte value)
		{
			this.sbyteValue = value;
		}

		public override object GetValue()
		{
			return this.sbyteValue;
		}

		public override void SetValue(object value)
		{
			// Convert.ToSByte throws OverflowException for inputs outside [-128, 127], such as
			// 200.
			this.sbyteValue = Convert.ToSByte(value);
		}

		public static StackValue Widen(StackValue value)
		{
			ulong raw = value.ToUInt64();
			bool isUnsigned = (value.GetRank() & 4) != 0;
			int flags = 0;
			// Rank bit 4 reads the raw bits as unsigned, otherwise as signed; outside [-128, 127]
			// sets flag 2 and still truncates: raw 200 yields (sbyte)200 = -56.
			if (isUnsigned ? raw > 127UL : ((long)raw > 127L || (long)raw < -128L))
				flags |= 2;
			// Casting to sbyte and then widening to int sign-extends, so -56 stays -56 in the
			// Int32Value.
			StackValue result = new Int32Value((sbyte)raw);
			result.SetTag(flags);
			return result;
		}

		public override short ToInt16()
		{
			return this.sbyteValue;
		}

		/// <summary>
		/// Widens to an Int32Value, so the result is a new object, not this one.
		/// </summary>
		public override IntegralValue ToNode()
		{
			return new Int32Value(this.ToInt32());
		}

		public override byte ToByte()
		{
			// Reinterprets the bits: -1 gives 255.
			return (byte)this.sbyteValue;
		}

		public override StackValue Copy()
		{
			return new SByteValue(this.sbyteValue);
		}

		public override sbyte ToSByte()
		{
			return this.sbyteValue;
		}

		public override int ToInt32()
		{
			return this.sbyteValue;
		}

		public override uint ToUInt32()
		{
			// Sign-extends first, so -1 gives 4294967295.
			return (uint)this.sbyteValue;
		}

		public override ushort ToUInt16()
		{
			return (ushort)this.sbyteValue;
		}
	}

	/// <summary>
	/// Wraps an IntPtr and keeps innerValue, an Int32Value or Int64Value of the same bits, to which
	/// most conversions delegate. Both fields must change together, which is why SetValue rebuilds
	/// innerValue.
	/// </summary>
	private sealed class EqualityOperations : IntegralValue
	{
		private StackValue innerValue;
		private IntPtr pointerValue;

		public EqualityOperations(IntPtr value)
		{
			this.pointerValue = value;
			this.innerValue = FromNativeInt(this.pointerValue);
		}

		public override object GetValue()
		{
			return this.pointerValue;
		}

		public override void SetValue(object value)
		{
			this.pointerValue = (IntPtr)value;
			this.innerValue = FromNativeInt(this.pointerValue);
		}

		/// <summary>
		/// On a 4-byte platform the pointer is read as int, otherwise as long.
		/// </summary>
		private static StackValue FromNativeInt(IntPtr value)
		{
			if (IntPtr.Size == 4)
				return new Int32Value(value.ToInt32());
			return new Int64Value(value.ToInt64());
		}

		public override StackValue Copy()
		{
			return new EqualityOperations(this.pointerValue);
		}

		public override Type GetValueType()
		{
			return typeof(IntPtr);
		}

		public override float ToSingle()
		{
			return this.innerValue.ToSingle();
		}

		public override double ToDouble()
		{
			return this.innerValue.ToDouble();
		}

		public override int ToInt32()
		{
			return this.innerValue.ToInt32();
		}

		public override uint ToUInt32()
		{
			return this.innerValue.ToUInt32();
		}

		public override bool ToBoolean()
		{
			// Tests the pointer itself rather than going through innerValue.
			return this.pointerValue != IntPtr.Zero;
		}

		public override ulong ToUInt64()
		{
			return this.innerValue.ToUInt64();
		}

		public override long ToInt64()
		{
			return this.innerValue.ToInt64();
		}

		public override sbyte ToSByte()
		{
			return this.innerValue.ToSByte();
		}

		public override short ToInt16()
		{
			return this.innerValue.ToInt16();
		}

		public override byte ToByte()
		{
			return this.innerValue.ToByte();
		}

		public override ushort ToUInt16()
		{
			return this.innerValue.ToUInt16();
		}

		public override IntPtr ToNativeInt()
		{
			// Returns the stored pointer unchanged, with no round trip through innerValue.
			return this.pointerValue;
		}

		public override UIntPtr ToNativeUInt()
		{
			return this.innerValue.ToNativeUInt();
		}

		/// <summary>
		/// Performs integer division at pointer width via the Divide helpers; a zero divisor throws
		/// DivideByZeroException.
		/// </summary>
		public static StackValue AddValues(StackValue left, StackValue right)
		{
			if (IntPtr.Size != 4)
				return Int64Value.Divide(left, right);
			return Int32Value.Divide(left, right);
		}

		/// <summary>
		/// Returns the integer remainder at pointer width.
		/// </summary>
		public static StackValue SubtractValues(StackValue left, StackValue right)
		{
			if (IntPtr.Size != 4)
				return Int64Value.ModuloLong(left, right);
			return Int32Value.Remainder(left, right);
		}

		/// <summary>
		/// Returns the Compare flag value (16 equal, 32 less, 0 greater) at pointer width.
		/// </summary>
		public static StackValue DivideValues(StackValue left, StackValue right)
		{
			if (IntPtr.Size != 4)
				return Int64Value.Compare(left, right);
			return Int32Value.Compare(left, right);
		}

		/// <summary>
		/// Wraps the value to pointer width: UInt64Value.WrapAsLong on 64-bit, Int32Value.Normalize
		/// on 32-bit.
		/// </summary>
		public static StackValue NegateValue(StackValue value)
		{
			if (IntPtr.Size != 4)
				return UInt64Value.WrapAsLong(value);
			return Int32Value.Normalize(value);
		}

		/// <summary>
		/// On 64-bit this is the NOR of the operands; on 32-bit it is their NAND.
		/// </summary>
		public static StackValue ShiftValues(StackValue left, StackValue right)
		{
			if (IntPtr.Size != 4)
				return Int64Value.BitwiseNor(left, right);
			return Int32Value.BitwiseNand(left, right);
		}

		/// <summary>
		/// Adds the operands at pointer width; overflow keeps the low bits.
		/// </summary>
		public static StackValue OrValues(StackValue left, StackValue right)
		{
			if (IntPtr.Size != 4)
				return Int64Value.Add(left, right);
			return Int32Value.Add(left, right);
		}

		/// <summary>
		/// Signed right shift at pointer width; the shift count is masked by the operator, to 5
		/// bits for int and 6 for long.
		/// </summary>
		public static StackValue XorValues(StackValue left, StackValue right)
		{
			if (IntPtr.Size != 4)
				return Int64Value.ShiftRight(left, right);
			return Int32Value.ShiftRight(left, right);
		}

		/// <summary>
		/// Left shift at pointer width, with the same masking of the count.
		/// </summary>
		public static StackValue RemainderValues(StackValue left, StackValue right)
		{
			if (IntPtr.Size == 4)
				return Int32Value.ShiftLeft(left, right);
			return Int64Value.ShiftLeft(left, right);
		}

		/// <summary>
		/// On 64-bit this is a bitwise OR; on 32-bit it is a multiplication.
		/// </summary>
		public static StackValue ShiftRightValues(StackValue left, StackValue right)
		{
			if (IntPtr.Size != 4)
				return Int64Value.OrCombine(left, right);
			return Int32Value.Multiply(left, right);
		}

		/// <summary>
		/// On 64-bit it keeps the left bits not set in right; on 32-bit it is a plain AND.
		/// </summary>
		public static StackValue MultiplyValues(StackValue left, StackValue right)
		{
			if (IntPtr.Size != 4)
				return Int64Value.AndComplement(left, right);
			return Int32Value.BitwiseAnd(left, right);
		}
	}

	/// <summary>
	/// Refers to one element of an array by index; reads and writes reach the live array, so other
	/// holders of the same array see them.
	/// </summary>
	private sealed class ArrayAccess : BoxedValue2
	{
		private int index;

		private Array array;

		public override object GetValue()
		{
			return this.array.GetValue(this.index);
		}

		public override void SetValue(object value)
		{
			// Array.SetValue does not narrow boxed values, so a boxed int stored into a byte[]
			// would be rejected; the value is converted to the element's integral type first, and
			// Convert throws OverflowException when it does not fit, for example 300 into byte.
			Type type = this.GetValueType();
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.SByte:
					value = Convert.ToSByte(value);
					break;
				case TypeCode.Byte:
					value = Convert.ToByte(value);
					break;
				case TypeCode.Char:
					value = Convert.ToChar(value);
					break;
				case TypeCode.Int16:
					value = Convert.ToInt16(value);
					break;
				case TypeCode.UInt16:
					value = Convert.ToUInt16(value);
					break;
				case TypeCode.Int32:
					value = Convert.ToInt32(value);
					break;
				case TypeCode.UInt32:
					value = Convert.ToUInt32(value);
					break;
				case TypeCode.Int64:
					value = Convert.ToInt64(value);
					break;
				case TypeCode.UInt64:
					value = Convert.ToUInt64(value);
					break;
				// Other element types, such as float, bool or references, are stored as given.
				default:
					break;
			}
			this.array.SetValue(value, this.index);
		}

		public override Type GetValueType()
		{
			return this.array.GetType().GetElementType();
		}

		public override StackValue Copy()
		{
			return new ArrayAccess(this.array, this.index);
		}

		public ArrayAccess(Array array, int index)
		{
			this.array = array;
			this.index = index;
		}
	}

	/// <summary>
	/// Immutable record of a byte flag, a code and an offset, created by ExceptionBlock.AddEntry.
	/// </summary>
	private sealed class ByteIntRecord
	{
		private int code;
		private int offset;
		private byte flag;

		public ByteIntRecord(byte flag, int code, int offset)
		{
			this.flag = flag;
			this.code = code;
			this.offset = offset;
		}

		public byte GetFlag()
		{
			return this.flag;
		}

		public int GetCode()
		{
			return this.code;
		}

		public int GetOffset()
		{
			return this.offset;
		}
	}

	/// <summary>
	/// UIntPtr counterpart of EqualityOperations. innerValue holds the same bits read as signed, so
	/// on 32-bit 0xFFFFFFFF becomes an Int32Value of -1.
	/// </summary>
	private sealed class Converter : IntegralValue
	{
		private StackValue innerValue;
		private UIntPtr unsignedPointer;

		public Converter(UIntPtr value)
		{
			this.unsignedPointer = value;
			this.innerValue = FromNativeUInt(this.unsignedPointer);
		}

		public override long ToInt64()
		{
			return this.innerValue.ToInt64();
		}

		public override ulong ToUInt64()
		{
			return this.innerValue.ToUInt64();
		}

		private static StackValue FromNativeUInt(UIntPtr value)
		{
			if (IntPtr.Size == 4)
				return new Int32Value((int)value.ToUInt32());
			return new Int64Value((long)value.ToUInt64());
		}

		/// <summary>
		/// Same choice as NegateValue: WrapAsLong on 64-bit, Normalize on 32-bit.
		/// </summary>
		public static StackValue WrapValue(StackValue value)
		{
			if (IntPtr.Size != 4)
				return UInt64Value.WrapAsLong(value);
			return Int32Value.Normalize(value);
		}

		public override IntPtr ToNativeInt()
		{
			return this.innerValue.ToNativeInt();
		}

		public override UIntPtr ToNativeUInt()
		{
			return this.unsignedPointer;
		}

		public override StackValue Copy()
		{
			return new Converter(this.unsignedPointer);
		}

		public override bool ToBoolean()
		{
			// Tests the pointer itself, so any non-zero bit pattern is true.
			return this.unsignedPointer != UIntPtr.Zero;
		}

		public override int ToInt32()
		{
			return this.innerValue.ToInt32();
		}

		public override void SetValue(object value)
		{
			this.unsignedPointer = (UIntPtr)value;
			this.innerValue = FromNativeUInt(this.unsignedPointer);
		}

		public override double ToDouble()
		{
			return this.innerValue.ToDouble();
		}

		public override byte ToByte()
		{
			return this.innerValue.ToByte();
		}

		public override uint ToUInt32()
		{
			return this.innerValue.ToUInt32();
		}

		public override ushort ToUInt16()
		{
			return this.innerValue.ToUInt16();
		}

		public override float ToSingle()
		{
			return this.innerValue.ToSingle();
		}

		public override object GetValue()
		{
			return this.unsignedPointer;
		}

		public override sbyte ToSByte()
		{
			return this.innerValue.ToSByte();
		}

		public override short ToInt16()
		{
			return this.innerValue.ToInt16();
		}
	}

	/// <summary>
	/// Holds two integers fixed at construction and a list of ByteIntRecord entries kept in the
	/// order AddEntry was called.
	/// </summary>
	private sealed class ExceptionBlock
	{
		private int secondary;
		private int primary;

		public int GetPrimary()
		{
			return this.primary;
		}

		public void AddEntry(byte flag, int code, int offset)
		{
			this.entries.Add(new ByteIntRecord(flag, code, offset));
		}

		public int GetSecondary()
		{
			return this.secondary;
		}

		public ExceptionBlock(int primary, int secondary)
		{
			this.primary = primary;
			this.secondary = secondary;
		}

		/// <summary>
		/// Orders ascending by primary, then descending by secondary: (10,5) compared with (10,8)
		/// gives 8.CompareTo(5) &gt; 0, so (10,5) sorts after (10,8). Any block sorts after null.
		/// </summary>
		public int CompareTo(ExceptionBlock other)
		{
			if (null == other)
				return 1;
			int result = this.primary.CompareTo(other.GetPrimary());
			if (result == 0)
				result = other.GetSecondary().CompareTo(this.secondary);
			return result;
		}

		public List<ByteIntRecord> GetEntries()
		{
			return this.entries;
		}

		/// <summary>
		/// Created with the block, so AddEntry never finds it null; GetEntries hands out this same
		/// list, not a copy.
		/// </summary>
		private List<ByteIntRecord> entries = new List<ByteIntRecord>();
	}

	/// <summary>
	/// A value that the stack holds as it is.
	/// </summary>
	private abstract class IntegralValue : StackValue
	{
		/// <summary>
		/// Values of this kind are kept as they are, so the node is the object itself.
		/// </summary>
		public override IntegralValue ToNode()
		{
			return this;
		}
	}

	/// <summary>
	/// A reference, which stays itself on the stack.
	/// </summary>
	private abstract class BoxedValue2 : IntegralValue
	{
	}

	/// <summary>
	/// SetSlot does nothing unless a subclass overrides it.
	/// </summary>
	private abstract class CountSource
	{
		public virtual void SetSlot(int slot)
		{
		}
	}

	private sealed class Int32Value : IntegralValue
	{
		private int value;

		public Int32Value(int value)
		{
			this.value = value;
		}

		public override object GetValue()
		{
			return this.value;
		}

		public override void SetValue(object value)
		{
			this.value = Convert.ToInt32(value);
		}

		public override StackValue Copy()
		{
			return new Int32Value(this.value);
		}

		/// <summary>
		/// Overflow keeps the low 32 bits in the default unchecked context: int.MaxValue + 1 gives
		/// int.MinValue.
		/// </summary>
		public static StackValue Add(StackValue left, StackValue right)
		{
			return new Int32Value(left.ToInt32() + right.ToInt32());
		}

		public static StackValue Multiply(StackValue left, StackValue right)
		{
			return new Int32Value(left.ToInt32() * right.ToInt32());
		}

		public static StackValue Divide(StackValue left, StackValue right)
		{
			// A zero divisor throws DivideByZeroException, and int.MinValue / -1 throws
			// OverflowException.
			return new Int32Value(left.ToInt32() / right.ToInt32());
		}

		public static StackValue Remainder(StackValue left, StackValue right)
		{
			return new Int32Value(left.ToInt32() % right.ToInt32());
		}

		public static StackValue BitwiseAnd(StackValue left, StackValue right)
		{
			return new Int32Value(left.ToInt32() & right.ToInt32());
		}

		public static StackValue BitwiseNand(StackValue left, StackValue right)
		{
			return new Int32Value(~(left.ToInt32() & right.ToInt32()));
		}

		/// <summary>
		/// The operator masks the shift count to 5 bits, so shifting by 33 equals shifting by 1.
		/// </summary>
		public static StackValue ShiftLeft(StackValue left, StackValue right)
		{
			return new Int32Value(left.ToInt32() << right.ToInt32());
		}

		public static StackValue ShiftRight(StackValue left, StackValue right)
		{
			return new Int32Value(left.ToInt32() >> right.ToInt32());
		}

		/// <summary>
		/// Flag 16 means equal, 32 means less and 0 greater, as in DoubleValue.Compare.
		/// </summary>
		public static StackValue Compare(StackValue left, StackValue right)
		{
			// The flags are the value of the returned Int32Value; its rank stays 0.
			int first = left.ToInt32();
			int second = right.ToInt32();
			int flags = 0;
			if (first == second)
				flags |= 16;
			else if (first < second)
				flags |= 32;
			return new Int32Value(flags);
		}

		/// <summary>
		/// The 32-bit twin of UInt64Value.WrapAsLong: when rank bit 4 is clear, a value above
		/// int.MaxValue sets flag 2, yet is still converted.
		/// </summary>
		public static StackValue Normalize(StackValue value)
		{
			// Example: with rank bit 4 clear, 3000000000 is above int.MaxValue, so flag 2 is set
			// and the stored int is -1294967296. A negative input reads as a huge ulong here, so
			// with bit 4 clear it also sets flag 2.
			ulong number = value.ToUInt64();
			int flags = 0;
			if ((value.GetRank() & 4) == 0 && number > int.MaxValue)
				flags |= 2;
			StackValue result = new Int32Value((int)number);
			result.SetTag(flags);
			return result;
		}
	}

	private sealed class Int64Value : IntegralValue
	{
		private long value;

		public Int64Value(long value)
		{
			this.value = value;
		}

		public override object GetValue()
		{
			return this.value;
		}

		public override void SetValue(object value)
		{
			this.value = Convert.ToInt64(value);
		}

		public override StackValue Copy()
		{
			return new Int64Value(this.value);
		}

		/// <summary>
		/// Overflow keeps the low 64 bits, as in Int32Value.Add.
		/// </summary>
		public static StackValue Add(StackValue left, StackValue right)
		{
			return new Int64Value(left.ToInt64() + right.ToInt64());
		}

		public static StackValue Divide(StackValue left, StackValue right)
		{
			return new Int64Value(left.ToInt64() / right.ToInt64());
		}

		public static StackValue ModuloLong(StackValue left, StackValue right)
		{
			return new Int64Value(left.ToInt64() % right.ToInt64());
		}

		public static StackValue BitwiseNor(StackValue left, StackValue right)
		{
			return new Int64Value(~(left.ToInt64() | right.ToInt64()));
		}

		public static StackValue OrCombine(StackValue left, StackValue right)
		{
			return new Int64Value(left.ToInt64() | right.ToInt64());
		}

		public static StackValue AndComplement(StackValue left, StackValue right)
		{
			return new Int64Value(left.ToInt64() & ~right.ToInt64());
		}

		/// <summary>
		/// The count comes from ToInt32 and is masked to 6 bits, so shifting by 65 equals shifting
		/// by 1.
		/// </summary>
		public static StackValue ShiftLeft(StackValue left, StackValue right)
		{
			return new Int64Value(left.ToInt64() << right.ToInt32());
		}

		public static StackValue ShiftRight(StackValue left, StackValue right)
		{
			return new Int64Value(left.ToInt64() >> right.ToInt32());
		}

		/// <summary>
		/// Flag 16 means equal, 32 means less and 0 greater, as in DoubleValue.Compare.
		/// </summary>
		public static StackValue Compare(StackValue left, StackValue right)
		{
			// The comparison runs on 64-bit values, but the flags come back as an Int32Value.
			long first = left.ToInt64();
			long second = right.ToInt64();
			int flags = 0;
			if (first == second)
				flags |= 16;
			else if (first < second)
				flags |= 32;
			return new Int32Value(flags);
		}
	}
}
