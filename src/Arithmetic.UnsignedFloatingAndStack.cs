/*
 * Holds value wrappers for an evaluation stack: unsigned 64-bit and 16-bit integers, a double, and
 * a wrapper that forwards every call to an inner value. It also holds a sorted list of exception
 * blocks with a stack of picked positions, and a list of stack items. Static helpers read a source
 * value, convert it, and set tag flag 2 when it falls outside the target range. Rank bit 4 on the
 * source decides whether its bits are read as unsigned or signed. Compare reports its result as
 * flag bits.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public partial class Arithmetic
{
    private sealed partial class NodeCursor : CountSource
    {
        /// <summary>
        /// Kept ordered by ExceptionBlock.CompareTo through Register; holds at most one block per
        /// primary and secondary pair.
        /// </summary>
        private List<ExceptionBlock> items = new List<ExceptionBlock>();
        /// <summary>
        /// Holds positions in items, not blocks, so Register should run before SetSlot, since an
        /// insert shifts the positions already pushed.
        /// </summary>
        private Stack<int> depths = new Stack<int>();

        /// <summary>
        /// Pushes the position of every block whose primary equals the slot, in list order, so
        /// PopNode hands them back last match first; a slot with no match pushes nothing.
        /// </summary>
        public override void SetSlot(int slot)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].GetPrimary() == slot)
                {
                    depths.Push(i);
                }
            }
        }

        /// <summary>
        /// An empty depths stack makes Stack.Pop throw InvalidOperationException.
        /// </summary>
        public ExceptionBlock PopNode()
        {
            return items[depths.Pop()];
        }

        /// <summary>
        /// Registering the same pair again adds another entry to the existing block instead of
        /// making a second block.
        /// </summary>
        public void Register(int primary, int secondary, byte kind, int offset, int length)
        {
            ExceptionBlock block = null;
            for (int i = 0; i < items.Count; i++)
            {
                ExceptionBlock candidate = items[i];
                if (candidate.GetPrimary() == primary && candidate.GetSecondary() == secondary)
                {
                    block = candidate;
                    break;
                }
            }

            if (block == null)
            {
                block = new ExceptionBlock(primary, secondary);
                bool inserted = false;
                // Inserts before the first item that compares greater, so a new block lands after
                // any equal ones and the list stays sorted; with none greater it is appended.
                for (int i = 0; i < items.Count; i++)
                {
                    if (block.CompareTo(items[i]) < 0)
                    {
                        items.Insert(i, block);
                        inserted = true;
                        break;
                    }
                }
                if (!inserted)
                {
                    items.Add(block);
                }
            }

            block.AddEntry(kind, offset, length);
        }
    }

    private sealed class UInt64Value : StackValue
    {
        private ulong raw;

        /// <summary>
        /// The cast keeps the bit pattern, so ulong.MaxValue becomes an Int64Value of -1.
        /// </summary>
        public override IntegralValue ToNode()
        {
            return new Int64Value(ToInt64());
        }

        /// <summary>
        /// With rank bit 4 clear the source is treated as signed, and anything above long.MaxValue
        /// is flagged; for example 2^63 gets flag 2 and wraps to long.MinValue. With bit 4 set
        /// nothing is flagged.
        /// </summary>
        public static StackValue WrapAsLong(StackValue value)
        {
            ulong number = value.ToUInt64();
            int flags = 0;
            if ((value.GetRank() & 4) == 0 && number > long.MaxValue)
            {
                flags |= 2;
            }
            StackValue result = new Int64Value((long)number);
            result.SetTag(flags);
            return result;
        }

        public override sbyte ToSByte()
        {
            return (sbyte)raw;
        }

        public override StackValue Copy()
        {
            return new UInt64Value(raw);
        }

        public override long ToInt64()
        {
            return (long)raw;
        }

        public override object GetValue()
        {
            return raw;
        }

        public override short ToInt16()
        {
            return (short)raw;
        }

        public override int ToInt32()
        {
            return (int)raw;
        }

        public override Type GetValueType()
        {
            return typeof(ulong);
        }

        /// <summary>
        /// Convert accepts any convertible input, unlike DoubleValue.SetValue, which needs a boxed
        /// double.
        /// </summary>
        public override void SetValue(object value)
        {
            raw = Convert.ToUInt64(value);
        }

        public override ulong ToUInt64()
        {
            return raw;
        }

        public override ushort ToUInt16()
        {
            return (ushort)raw;
        }

        public override byte ToByte()
        {
            return (byte)raw;
        }

        public override uint ToUInt32()
        {
            return (uint)raw;
        }

        public UInt64Value(ulong value)
        {
            raw = value;
        }
    }

    private sealed class UInt16Value : StackValue
    {
        private ushort raw;

        public override sbyte ToSByte()
        {
            return (sbyte)raw;
        }

        public override object GetValue()
        {
            return raw;
        }

        public override short ToInt16()
        {
            return (short)raw;
        }

        public override void SetValue(object value)
        {
            raw = Convert.ToUInt16(value);
        }

        public override StackValue Copy()
        {
            return new UInt16Value(raw);
        }

        public override byte ToByte()
        {
            return (byte)raw;
        }

        public override int ToInt32()
        {
            return raw;
        }

        public override Type GetValueType()
        {
            return typeof(ushort);
        }

        public override uint ToUInt32()
        {
            return raw;
        }

        /// <summary>
        /// The limit depends on rank bit 4: 65535 when set, 32767 when clear. For example 40000
        /// with bit 4 clear gets flag 2, yet the result still holds 40000, widened into an
        /// Int32Value.
        /// </summary>
        public static StackValue ConvertToUshort(StackValue value)
        {
            ulong number = value.ToUInt64();
            int flags = 0;
            if ((value.GetRank() & 4) != 0)
            {
                if (number > ushort.MaxValue)
                {
                    flags |= 2;
                }
            }
            else if (number > (ulong)short.MaxValue)
            {
                flags |= 2;
            }
            // The ushort cast keeps the low 16 bits, so 70000 stores 4464.
            StackValue result = new Int32Value((ushort)number);
            result.SetTag(flags);
            return result;
        }

        public override ushort ToUInt16()
        {
            return raw;
        }

        /// <summary>
        /// Widens without loss: 65535 stays 65535.
        /// </summary>
        public override IntegralValue ToNode()
        {
            return new Int32Value(ToInt32());
        }

        public UInt16Value(ushort value)
        {
            raw = value;
        }
    }

    private sealed partial class FieldValueWrapper : BoxedValue2
    {
        /// <summary>
        /// Reads, writes and field access all pass straight to this value.
        /// </summary>
        private StackValue inner;

        public FieldValueWrapper(StackValue value)
        {
            inner = value;
        }

        public override void WriteField(FieldInfo field, object value)
        {
            inner.WriteField(field, value);
        }

        public override Type GetValueType()
        {
            return inner.GetValueType();
        }

        public override object ReadField(FieldInfo field)
        {
            return inner.ReadField(field);
        }

        /// <summary>
        /// The new wrapper shares the same inner value, so writes through either one reach the same
        /// object.
        /// </summary>
        public override StackValue Copy()
        {
            return new FieldValueWrapper(inner);
        }

        public override void SetValue(object value)
        {
            inner.SetValue(value);
        }

        public override object GetValue()
        {
            return inner.GetValue();
        }
    }

    private sealed partial class DoubleValue : IntegralValue
    {
        private double number;

        public DoubleValue(double value)
        {
            number = value;
        }

        public override char ToChar()
        {
            return (char)number;
        }

        /// <summary>
        /// Division by zero gives infinity or NaN rather than an exception.
        /// </summary>
        public static StackValue Divide(StackValue left, StackValue right)
        {
            return new DoubleValue(left.ToDouble() / right.ToDouble());
        }

        public override int ToInt32()
        {
            return (int)number;
        }

        public static StackValue Negate(StackValue value)
        {
            return new DoubleValue(-value.ToDouble());
        }

        public static StackValue ToDoubleValue(StackValue value)
        {
            return new DoubleValue(value.ToDouble());
        }

        public override sbyte ToSByte()
        {
            return (sbyte)number;
        }

        /// <summary>
        /// Any nonzero value, NaN included, gives true.
        /// </summary>
        public override bool ToBoolean()
        {
            return Convert.ToBoolean(number);
        }

        public override ulong ToUInt64()
        {
            return (ulong)number;
        }

        /// <summary>
        /// Converts a double to a 64-bit result, setting tag flag 2 when the value is out of range.
        /// Unless the rank bit 4 path below takes it as ulong, the value truncates through long. NaN
        /// fails every range test and is flagged.
        /// </summary>
        public static StackValue ConvertToLong(StackValue value)
        {
            double source = value.ToDouble();
            // This signed truncation is the default result; the unsigned branch overwrites it only
            // when the value is in range.
            ulong raw = (ulong)(long)source;
            int flags = 0;
            if ((value.GetRank() & 4) != 0)
            {
                if (source > -1d && source < ulong.MaxValue)
                {
                    raw = (ulong)source;
                }
                else
                {
                    flags |= 2;
                }
            }
            else if (!(source > -9.223372036854778E+18 && source < long.MaxValue))
            {
                flags |= 2;
            }
            StackValue result = new Int64Value((long)raw);
            result.SetTag(flags);
            return result;
        }

        public static StackValue Multiply(StackValue left, StackValue right)
        {
            return new DoubleValue(left.ToDouble() * right.ToDouble());
        }

        public override short ToInt16()
        {
            return (short)number;
        }

        /// <summary>
        /// Truncates through int on a 4-byte pointer size and through long otherwise.
        /// </summary>
        public override IntPtr ToNativeInt()
        {
            return new IntPtr(IntPtr.Size == 4 ? (int)number : (long)number);
        }

        /// <summary>
        /// The result takes the sign of the left operand: -5.5 % 2 gives -1.5.
        /// </summary>
        public static StackValue Remainder(StackValue left, StackValue right)
        {
            return new DoubleValue(left.ToDouble() % right.ToDouble());
        }

        public override byte ToByte()
        {
            return (byte)number;
        }

        public override double ToDouble()
        {
            return number;
        }

        /// <summary>
        /// Sets 16 when equal and 32 when less; greater, or any NaN operand, leaves 0 because both
        /// tests are false.
        /// </summary>
        public static StackValue Compare(StackValue left, StackValue right)
        {
            double first = left.ToDouble();
            double second = right.ToDouble();
            int flags = 0;
            if (first == second)
            {
                flags |= 16;
            }
            else if (first < second)
            {
                flags |= 32;
            }
            return new Int32Value(flags);
        }

        public override uint ToUInt32()
        {
            return (uint)number;
        }

        public override long ToInt64()
        {
            return (long)number;
        }

        public override StackValue Copy()
        {
            return new DoubleValue(number);
        }

        /// <summary>
        /// Bit 4 picks the reading of the same bits: 0xFFFFFFFFFFFFFFFF gives about 1.8E+19 when
        /// set and -1 when clear.
        /// </summary>
        public static StackValue ConvertFromUlong(StackValue value)
        {
            ulong raw = value.ToUInt64();
            double result;
            if ((value.GetRank() & 4) != 0)
            {
                result = raw;
            }
            else
            {
                result = (long)raw;
            }
            return new DoubleValue(result);
        }

        public override ushort ToUInt16()
        {
            return (ushort)number;
        }

        public override object GetValue()
        {
            return number;
        }

        /// <summary>
        /// The unboxing cast needs a boxed double; a boxed int throws InvalidCastException.
        /// </summary>
        public override void SetValue(object value)
        {
            number = (double)value;
        }

        public override UIntPtr ToNativeUInt()
        {
            // Like ToNativeInt, the truncation width follows the pointer size.
            return new UIntPtr(IntPtr.Size == 4 ? (uint)number : (ulong)number);
        }

        public override float ToSingle()
        {
            return (float)number;
        }

        public static StackValue Add(StackValue left, StackValue right)
        {
            return new DoubleValue(left.ToDouble() + right.ToDouble());
        }
    }

    private sealed partial class CodeBuilder : CountSource
    {
        private int position;
        private List<StackValue> items = new List<StackValue>();

        /// <summary>
        /// Stores the ToNode form of the item, not the item itself.
        /// </summary>
        public void AddItem(StackValue item)
        {
            items.Add(item.ToNode());
        }

        /// <summary>
        /// Removes from the end, so items works as a stack; on an empty list index -1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public StackValue RemoveLast()
        {
            int index = items.Count - 1;
            StackValue item = items[index];
            items.RemoveAt(index);
            return item;
        }

        public StackValue GetItem(int index)
        {
            // Negative indexes count from the end: with three items, -1 reads index 2 and -3 reads
            // index 0.
            if (index < 0)
            {
                index += items.Count;
            }
            return items[index];
        }
    }
}
