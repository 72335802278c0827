// Stand-in for UnityEngine.Debug (Unity engine): prints to the console (unless
// EngineHost.LogToConsole is off); errors and exceptions
// are also kept in EngineHost.Errors, and everything goes to a registered log callback.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		/// <summary>
		/// Always true in this stub, unlike Unity, which gives false in a non-development player
		/// build.
		/// </summary>
		public static bool isDebugBuild
		{
			get { return true; }
		}

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Log ? "" : "[" + type + "] ";
			if (EngineHost.LogToConsole)
				Console.WriteLine(prefix + text);
			if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
				EngineHost.Errors.Add(text);
			Application.LogCallback handler = Application.logHandler;
			if (handler != null)
			{
				try
				{
					handler(text, Environment.StackTrace, type);
				}
				catch (Exception e)
				{
					Console.WriteLine("[log callback failed] " + e.Message);
				}
			}
		}

		public static void Log(object message)
		{
			Write(LogType.Log, message);
		}

		/// <summary>
		/// The context is ignored here, unlike Unity, which uses it to highlight that object from
		/// the editor console.
		/// </summary>
		public static void Log(object message, Object context)
		{
			Write(LogType.Log, message);
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message);
		}

		public static void LogWarning(object message, Object context)
		{
			Write(LogType.Warning, message);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, message);
		}

		public static void LogError(object message, Object context)
		{
			Write(LogType.Error, message);
		}

		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception);
		}
	}
}
