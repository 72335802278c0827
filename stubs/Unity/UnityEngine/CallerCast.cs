// Part of the Unity engine stand-in (no Unity counterpart): finds the type a caller casts the
// result of an engine call to ("Resources.Load(path) as Texture2D"), by reading the caller's IL
// after the call instruction (castclass / isinst / unbox.any). Used where Unity would know the
// asset's type from the asset itself.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
	internal static class CallerCast
	{
		static Dictionary<short, OpCode> opcodes;

		static Dictionary<short, OpCode> OpCodeTable
		{
			get
			{
				if (opcodes == null)
				{
					Dictionary<short, OpCode> table = new Dictionary<short, OpCode>();
					foreach (FieldInfo f in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
					{
						OpCode op = (OpCode)f.GetValue(null);
						table[op.Value] = op;
					}
					opcodes = table;
				}
				return opcodes;
			}
		}

		internal static Type TypeAfterCall(MethodBase callee)
		{
			try
			{
				StackTrace trace = new StackTrace(false);
				for (int i = 0; i < trace.FrameCount - 1; i++)
				{
					if (trace.GetFrame(i).GetMethod() != callee)
						continue;
					StackFrame caller = trace.GetFrame(i + 1);
					return Scan(caller.GetMethod(), caller.GetILOffset(), callee);
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

		static int OperandSize(OpCode op, byte[] il, int pos)
		{
			switch (op.OperandType)
			{
				case OperandType.InlineNone:
					return 0;
				case OperandType.ShortInlineBrTarget:
				case OperandType.ShortInlineI:
				case OperandType.ShortInlineVar:
					return 1;
				case OperandType.InlineVar:
					return 2;
				case OperandType.InlineI8:
				case OperandType.InlineR:
					return 8;
				case OperandType.InlineSwitch:
					return 4 + 4 * BitConverter.ToInt32(il, pos);
				default:
					return 4;
			}
		}

		static Type Scan(MethodBase caller, int ilOffset, MethodBase callee)
		{
			MethodBody body = caller == null ? null : caller.GetMethodBody();
			if (body == null)
				return null;
			byte[] il = body.GetILAsByteArray();
			Module module = caller.Module;
			Type[] typeArgs = caller.DeclaringType != null && caller.DeclaringType.IsGenericType ? caller.DeclaringType.GetGenericArguments() : null;
			Type[] methodArgs = caller.IsGenericMethod ? caller.GetGenericArguments() : null;
			List<int> callSites = new List<int>();
			List<Type> casts = new List<Type>();
			int pos = 0;
			int pendingCall = -1;
			while (pos < il.Length)
			{
				int start = pos;
				short value = il[pos++];
				if (value == 0xFE)
					value = (short)(0xFE00 | il[pos++]);
				OpCode op;
				if (!OpCodeTable.TryGetValue(value, out op))
					return null;
				int size = OperandSize(op, il, pos);
				if (pendingCall >= 0)
				{
					Type cast = null;
					if (op == OpCodes.Castclass || op == OpCodes.Isinst || op == OpCodes.Unbox_Any)
					{
						try
						{
							cast = module.ResolveType(BitConverter.ToInt32(il, pos), typeArgs, methodArgs);
						}
						catch (Exception)
						{
							cast = null;
						}
						if (cast != null && cast.IsGenericParameter)
							cast = null;
					}
					callSites.Add(pendingCall);
					casts.Add(cast);
					pendingCall = -1;
				}
				if (op == OpCodes.Call || op == OpCodes.Callvirt)
				{
					try
					{
						MethodBase target = module.ResolveMethod(BitConverter.ToInt32(il, pos), typeArgs, methodArgs);
						if (target == callee)
							pendingCall = start;
					}
					catch (Exception)
					{
					}
				}
				pos += size;
			}
			if (callSites.Count == 0)
				return null;
			if (ilOffset < 0)
			{
				for (int i = 1; i < casts.Count; i++)
				{
					if (casts[i] != casts[0])
						return null;
				}
				return casts[0];
			}
			int best = -1;
			for (int i = 0; i < callSites.Count; i++)
			{
				if (callSites[i] >= ilOffset)
				{
					best = i;
					break;
				}
			}
			if (best < 0)
				best = callSites.Count - 1;
			return casts[best];
		}
	}
}
