using System;
using System.Globalization;

public partial class Arithmetic
{
	/// <summary>
	/// Pushes each argument onto an evaluation stack as a double, then pops them all, printing each
	/// with its checked conversion to long, and last their sum.
	/// </summary>
	public static void Main(string[] args)
	{
		CodeBuilder stack = new CodeBuilder();
		foreach (string argument in args)
			stack.AddItem(new DoubleValue(double.Parse(argument, CultureInfo.InvariantCulture)));

		StackValue sum = new DoubleValue(0);
		for (int i = 0; i < args.Length; i++)
		{
			StackValue number = stack.RemoveLast();
			StackValue converted = DoubleValue.ConvertToLong(number);
			string overflow = (converted.GetRank() & 2) != 0 ? " overflow" : "";
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} -> {1}{2}", number.ToDouble(), converted.ToInt64(), overflow));
			sum = DoubleValue.Add(sum, number);
		}
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "sum {0}", sum.ToDouble()));
	}
}
