// Stand-in for the unserved package SerilogTraceListener: only the members this project calls.
// A System.Diagnostics trace listener that writes every trace message and event to a Serilog logger.
using System;
using System.Diagnostics;
using Serilog;
using Serilog.Events;

namespace SerilogTraceListener
{
    public class SerilogTraceListener : TraceListener
    {
        private readonly ILogger _logger;

        public SerilogTraceListener(ILogger logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public override bool IsThreadSafe => true;

        public override void Write(string? message) => Log(LogEventLevel.Debug, message);

        public override void WriteLine(string? message) => Log(LogEventLevel.Debug, message);

        public override void Fail(string? message, string? detailMessage) =>
            Log(LogEventLevel.Fatal, detailMessage is null ? message : message + " " + detailMessage);

        public override void TraceEvent(TraceEventCache? eventCache, string source, TraceEventType eventType, int id, string? message) =>
            Write(source, eventType, id, message, null);

        public override void TraceEvent(TraceEventCache? eventCache, string source, TraceEventType eventType, int id, string? format, params object?[]? args) =>
            Write(source, eventType, id, format, args);

        public override void TraceData(TraceEventCache? eventCache, string source, TraceEventType eventType, int id, object? data) =>
            Write(source, eventType, id, "{TraceData}", new[] { data });

        private void Write(string source, TraceEventType eventType, int id, string? template, object?[]? args)
        {
            if (Filter != null && !Filter.ShouldTrace(null, source, eventType, id, template, args, null, null))
                return;

            _logger
                .ForContext("TraceSource", source)
                .ForContext("TraceEventId", id)
                .Write(ToLevel(eventType), template ?? string.Empty, args ?? Array.Empty<object?>());
        }

        private void Log(LogEventLevel level, string? message) =>
            _logger.Write(level, "{TraceMessage}", message);

        private static LogEventLevel ToLevel(TraceEventType eventType) => eventType switch
        {
            TraceEventType.Critical => LogEventLevel.Fatal,
            TraceEventType.Error => LogEventLevel.Error,
            TraceEventType.Warning => LogEventLevel.Warning,
            TraceEventType.Information => LogEventLevel.Information,
            _ => LogEventLevel.Verbose,
        };
    }
}
