using Ixnovio.Communication.Protobuf;
using Zenject;

namespace Ixnovio.Common
{
	/// <summary>
	/// Static logging facade; every level is forwarded to the injected handler with its type,
	/// optional name and message.
	/// </summary>
	public class Log
	{
		private static ILoggingSystemHandler _loggingSystemHandler;

		/// <summary>
		/// Trace messages are used to dump a stack trace or when a method starts executing.
		///
		/// This is just for your own tracing and won't be sent up to the server. It may have
		/// a slight performance penalty for the client. Use this to track down hard to find bugs.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="name"></param>
		public static void Trace(string message, string name = null)
		{
			LogMessage(message, LogTypeEnum.Trace, name);
		}

		/// <summary>
		/// Metric messages are for metric logging. For tracking metrics like training, retention, etc.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="name"></param>
		public static void Metric(string message, string name = null)
		{
			LogMessage(message, LogTypeEnum.Metric, name);
		}

		/// <summary>
		/// Event messages are for general logging. For recording events not related to visits or visit activity.
		/// </summary>
		/// <param name="message"></param>
		public static void Event(string message, string name = null)
		{
			LogMessage(message, LogTypeEnum.Event, name);
		}

		/// <summary>
		/// Exception messages are for when something bad happens, this is a standard error message.
		/// Also use this for debug logging, but we want to remove this call before release.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="name"></param>
		public static void Exception(string message, string name = null)
		{
			LogMessage(message, LogTypeEnum.Exception, name);
		}

		/// <summary>
		/// The name parameter is passed through unchanged, null included.
		/// </summary>
		private static void LogMessage(string message, LogTypeEnum logType, string name = null)
		{
			// Messages sent before a Log instance is injected are silently dropped.
			_loggingSystemHandler?.Log(logType, name, message);
		}

		[Inject]
		public Log(ILoggingSystemHandler loggingSystemHandler)
		{
			// The handler is stored statically, so the last injected Log instance sets the handler
			// for every static call.
			_loggingSystemHandler = loggingSystemHandler;
		}
	}
}
