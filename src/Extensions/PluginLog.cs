/*
 * Extension methods on ILog that prefix every message with the caller's file name, line number and
 * member name, which the caller-info attributes fill in. Each public method formats its text,
 * turns an optional data object into indented JSON, joins prefix and content with ' :: ' and
 * passes the result to the log's Info, Warn or Error method. All serialization shares one static
 * settings object.
 */
using Newtonsoft.Json;

using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Resto.Front.Api.MelviTia.Extensions
{
    internal static class PluginLog
    {
        /// <summary>
        /// Ignoring reference loops lets objects that refer back to themselves serialize instead of
        /// throwing, and enums are written by name rather than number.
        /// </summary>
        private static readonly JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Formatting = Formatting.Indented,
            Converters = new List<JsonConverter>(1) { new Newtonsoft.Json.Converters.StringEnumConverter() }
        };

        public static void DebugInfo(
            this ILog log,
            string text = "",
            object data = null,
            [CallerMemberName] string functionName = "",
            [CallerLineNumber] long lineNumber = 0,
            [CallerFilePath] string filename = "")
            => LogMessage(BaseMessage(functionName, lineNumber, filename), $"{text}:{Serialize(data)}", log.Info);

        public static void DebugWarn(
            this ILog log,
            string text = "",
            object data = null,
            [CallerMemberName] string functionName = "",
            [CallerLineNumber] long lineNumber = 0,
            [CallerFilePath] string filename = "")
            => LogMessage(BaseMessage(functionName, lineNumber, filename), $"{text}:{Serialize(data)}", log.Warn);

        /// <summary>
        /// Writes the exception message, then the inner exception's message (an empty line if there
        /// is none), then the stack trace.
        /// </summary>
        public static void DebugError(
            this ILog log,
            string text,
            Exception ex,
            [CallerMemberName] string functionName = "",
            [CallerLineNumber] long lineNumber = 0,
            [CallerFilePath] string filename = "")
            => LogMessage(BaseMessage(functionName, lineNumber, filename), $"{text}: ERROR: {ex.Message}{Environment.NewLine}{ex.InnerException?.Message}{Environment.NewLine} StackTrace: {ex?.StackTrace}", log.Error);

        /// <summary>
        /// A call with only a string binds here, because the other overload needs an exception;
        /// DebugError("bad") logs '... :: bad: ERROR: bad:'.
        /// </summary>
        public static void DebugError(
            this ILog log,
            string errorText = "",
            object data = null,
            [CallerMemberName] string functionName = "",
            [CallerLineNumber] long lineNumber = 0,
            [CallerFilePath] string filename = "")
            => LogMessage(BaseMessage(functionName, lineNumber, filename), $"{errorText}: ERROR: {errorText}:{Serialize(data)}", log.Error);

        /// <summary>
        /// Null data adds nothing; otherwise the JSON starts on a new line after the colon.
        /// </summary>
        private static string Serialize(object data) => data == null ? string.Empty : "\n" + JsonConvert.SerializeObject(data, _jsonSerializerSettings);

        private static void LogMessage(string baseMessage, string content, Action<string> logMethod) => logMethod?.Invoke(baseMessage + " :: " + content);

        private static string BaseMessage(string functionName, long lineNumber, string filename) => $"(File:{Path.GetFileName(filename)} , line {lineNumber}),Function:: {functionName}";
    }
}
