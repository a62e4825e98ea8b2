// A small working replacement for the Boo and UnityScript runtime calls that animatePlayer.cs
// (UnityScript compiled to C#) makes: late-bound members, slices and operators, done by reflection.
using System;
using System.Collections;
using System.Reflection;

namespace Boo.Lang
{
	public class Hash : Hashtable {}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		const BindingFlags anyMember = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static object Coerce(object value, Type toType)
		{
			return value == null || toType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, toType);
		}

		// target.name[args]: the field or property is read, then indexed.
		public static object GetSlice(object target, string name, object[] args)
		{
			Type type = target.GetType();
			FieldInfo field = type.GetField(name, anyMember);
			object value = field != null ? field.GetValue(target) : type.GetProperty(name, anyMember).GetValue(target);
			if (value is Array array)
				return array.GetValue(Convert.ToInt32(args[0]));
			return ((IDictionary)value)[args[0]];
		}

		/// <summary>
		/// Only modulus and greater-or-equal are handled; any other operator throws, unlike the Boo
		/// runtime, which handles all its operators.
		/// </summary>
		public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
		{
			bool whole = lhs is int && rhs is int;
			double a = Convert.ToDouble(lhs), b = Convert.ToDouble(rhs);
			switch (operatorName)
			{
			case "op_Modulus":
				return whole ? (object)((int)lhs % (int)rhs) : a % b;
			case "op_GreaterThanOrEqual":
				return a >= b;
			default:
				throw new NotSupportedException(operatorName);
			}
		}

		public static bool ToBool(object value)
		{
			return value is bool b ? b : value != null;
		}

		public static int UnboxInt32(object value)
		{
			return Convert.ToInt32(value);
		}

		public static bool EqualityOperator(object lhs, object rhs)
		{
			return Equals(lhs, rhs);
		}
	}
}

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static object GetProperty(object target, string name)
		{
			return target.GetType().GetProperty(name).GetValue(target);
		}
	}
}
