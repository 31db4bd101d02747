using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

public partial class Arithmetic
{
	private abstract partial class StackValue
	{
		private int rank;

		public virtual int GetRank()
		{
			return this.rank;
		}

		public static StackValue ConvertToInt32(StackValue value)
		{
			int flags = 0;
			// Rank bit 4 runs the finiteness test at single precision, otherwise at double. NaN or
			// either infinity sets flag 2.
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
			// The result carries only the flag word, not a converted value.
			return new Int32Value(flags);
		}

		public virtual object ReadField(FieldInfo field)
		{
			object target = this.GetValue();
			// A primitive holding a value-type field is read as a native address, and the struct
			// is marshalled from it so that GetValue gets an instance of the declaring type.
			if (target != null && field.DeclaringType.IsValueType && target.GetType().IsPrimitive)
				target = Marshal.PtrToStructure(this.ToNativeInt(), field.DeclaringType);
			return field.GetValue(target);
		}

		public abstract object GetValue();
		public abstract void SetValue(object value);
		public abstract StackValue Copy();
	}

	private sealed partial class SByteValue : StackValue
	{
		public override object GetValue()
		{
			return this.sbyteValue;
		}

		public override void SetValue(object value)
		{
			this.sbyteValue = Convert.ToSByte(value);
		}

		public static StackValue Widen(StackValue value)
		{
			ulong raw = value.ToUInt64();
			bool isFloating = (value.GetRank() & 4) != 0;
			int flags = 0;
			// The unsigned test flags any raw value above 127: raw 200 sets flag 2 and still
			// yields (sbyte)200 = -56.
			if (raw > 127UL || (!isFloating && (sbyte)raw < -128))
				flags |= 2;
			StackValue result = new Int32Value((sbyte)raw);
			// The overflow flag goes on the result as a tag, so callers read it from there.
			result.SetTag(flags);
			return result;
		}

		public override short ToInt16()
		{
			return this.sbyteValue;
		}

		public override IntegralValue ToNode()
		{
			return new Int32Value(this.ToInt32());
		}

		public override byte ToByte()
		{
			// These casts sign-extend and then truncate: -1 gives byte 255, ushort 65535 and uint
			// 4294967295.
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
			return (uint)this.sbyteValue;
		}

		public override ushort ToUInt16()
		{
			return (ushort)this.sbyteValue;
		}
	}

	private sealed class EqualityOperations : IntegralValue
	{
		private StackValue innerValue;
		private IntPtr pointerValue;

		public EqualityOperations(IntPtr value)
		{
			this.pointerValue = value;
			// innerValue caches the pointer at the process pointer width. Every write to
			// pointerValue must refresh it, or the numeric conversions go stale.
			this.innerValue = FromNativeInt(this.pointerValue);
		}

		public override object GetValue()
		{
			return this.pointerValue;
		}

		public override void SetValue(object value)
		{
			// Only a boxed IntPtr is accepted; any other type throws InvalidCastException.
			this.pointerValue = (IntPtr)value;
			this.innerValue = FromNativeInt(this.pointerValue);
		}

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
			// Tests the pointer itself rather than the cached value.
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
			return this.pointerValue;
		}

		public override UIntPtr ToNativeUInt()
		{
			return this.innerValue.ToNativeUInt();
		}

		/// <summary>
		/// These helpers pick the Int32Value operation in 32-bit processes and the Int64Value one
		/// otherwise, so results match the native pointer width.
		/// </summary>
		public static StackValue AddValues(StackValue left, StackValue right)
		{
			if (IntPtr.Size != 4)
				return Int64Value.Divide(left, right);
			return Int32Value.Divide(left, right);
		}

		public static StackValue SubtractValues(StackValue left, StackValue right)
		{
			if (IntPtr.Size != 4)
				return Int64Value.ModuloLong(left, right);
			return Int32Value.Remainder(left, right);
		}

		public static StackValue DivideValues(StackValue left, StackValue right)
		{
			if (IntPtr.Size != 4)
				return Int64Value.Compare(left, right);
			return Int32Value.Compare(left, right);
		}

		public static StackValue NegateValue(StackValue value)
		{
			if (IntPtr.Size != 4)
				return Int64Value.FromUInt64(value);
			return Int32Value.Normalize(value);
		}

		public static StackValue ShiftValues(StackValue left, StackValue right)
		{
			if (IntPtr.Size != 4)
				return Int64Value.BitwiseNor(left, right);
			return Int32Value.BitwiseNand(left, right);
		}

		public static StackValue OrValues(StackValue left, StackValue right)
		{
			if (IntPtr.Size != 4)
				return Int64Value.Add(left, right);
			return Int32Value.Add(left, right);
		}

		public static StackValue XorValues(StackValue left, StackValue right)
		{
			if (IntPtr.Size != 4)
				return Int64Value.ShiftRight(left, right);
			return Int32Value.ShiftRight(left, right);
		}

		public static StackValue RemainderValues(StackValue left, StackValue right)
		{
			if (IntPtr.Size == 4)
				return Int32Value.ShiftLeft(left, right);
			return Int64Value.ShiftLeft(left, right);
		}

		public static StackValue ShiftRightValues(StackValue left, StackValue right)
		{
			if (IntPtr.Size != 4)
				return Int64Value.OrCombine(left, right);
			return Int32Value.Multiply(left, right);
		}

		public static StackValue MultiplyValues(StackValue left, StackValue right)
		{
			if (IntPtr.Size != 4)
				return Int64Value.AndComplement(left, right);
			return Int32Value.BitwiseAnd(left, right);
		}
	}

	private sealed class ArrayAccess : BoxedValue2
	{
		private int index;

		private Array array;

		public override object GetValue()
		{
			// The index is not checked here; Array.GetValue and SetValue throw when it is outside
			// the array.
			return this.array.GetValue(this.index);
		}

		public override void SetValue(object value)
		{
			// Range-checked conversion to the element type: Array.SetValue rejects a boxed value
			// of another numeric type. Out-of-range input throws OverflowException. Other element
			// types get the value unchanged.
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
			// The copy shares the same array, so writes through either one reach the same element.
			return new ArrayAccess(this.array, this.index);
		}

		public ArrayAccess(Array array, int index)
		{
			this.array = array;
			this.index = index;
		}
	}

	private sealed class ByteIntRecord
	{
		private int code;
		private int offset;
		private byte flag;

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

	private sealed class Converter : IntegralValue
	{
		private StackValue innerValue;
		private UIntPtr unsignedPointer;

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
			// The unsigned pointer is stored as a signed value of pointer width, so 0xFFFFFFFF on
			// 32 bits becomes -1.
			if (IntPtr.Size == 4)
				return new Int32Value((int)value.ToUInt32());
			return new Int64Value((long)value.ToUInt64());
		}

		public static StackValue WrapValue(StackValue value)
		{
			// Picks the 64-bit wrap when pointers are 8 bytes and the 32-bit normalisation
			// otherwise.
			if (IntPtr.Size != 4)
				return UInt64Value.WrapAsLong(value);
			return ConvertOps.NormalizeValue(value);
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
			return this.unsignedPointer != UIntPtr.Zero;
		}

		public override int ToInt32()
		{
			return this.innerValue.ToInt32();
		}

		public override void SetValue(object value)
		{
			this.unsignedPointer = (UIntPtr)value;
			// Keeps the cached signed form in step with the stored pointer.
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
		/// Sorts ascending by primary; ties put the larger secondary first, so (10,20) comes before
		/// (10,5). Any block sorts after null.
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
			// Returns the live list; changes by the caller show up in this block.
			return this.entries;
		}

		private List<ByteIntRecord> entries = new List<ByteIntRecord>();
	}
}
