/*
 * Log takes a LogTypeEnum, a name and a message. The four events are named for events, metrics,
 * exceptions and traces, and each passes a name and a message.
 */
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Common {
    public delegate void LogInfoHandler(string name, string message);

    public interface ILoggingSystemHandler {
        event LogInfoHandler OnEventLogged;
        event LogInfoHandler OnMetricLogged;
        event LogInfoHandler OnExceptionLogged;
        event LogInfoHandler OnTraceLogged;

        void Log(LogTypeEnum logType, string name, string message);
    }
}
