// Stand-in for UnityEngine.Debug, LogType and UnityException: logs go to EngineHost.Logs and Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
		public UnityException(string message, Exception inner) : base(message, inner) { }
	}

	public static class Debug
	{
		static string Str(object o) { return o == null ? "Null" : o.ToString(); }
		public static void Log(object message) { EngineHost.AddLog(LogType.Log, Str(message), ""); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { EngineHost.AddLog(LogType.Warning, Str(message), ""); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { EngineHost.AddLog(LogType.Error, Str(message), ""); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { EngineHost.AddLog(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? ""); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
	}
}
