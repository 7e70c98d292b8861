// Stand-in for UnityEngine.Debug, LogType and UnityException: logs go to Application.logMessageReceived (and to standard
// error when EngineHost.EchoLogs is set).
using System;

namespace UnityEngine
{
	public enum LogType { Error, Warning, Log, Exception }

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	public static class Debug
	{
		static string Str(object o) { return o == null ? "Null" : o.ToString(); }
		public static void Log(object message) { EngineHost.AddLog(LogType.Log, Str(message), ""); }
		/// <summary>
		/// This stub ignores context; Unity links the message to that object so the editor can
		/// highlight it.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { EngineHost.AddLog(LogType.Warning, Str(message), ""); }
		public static void LogError(object message) { EngineHost.AddLog(LogType.Error, Str(message), ""); }
		public static void LogException(Exception exception) { EngineHost.AddLog(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? ""); }
	}
}
