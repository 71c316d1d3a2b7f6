/*
 * Captures an exception, and one level of its inner exception, as strings for an error response:
 * type name, message, source and stack trace.
 */
namespace BountyStars.Api.State.Errors.Responses
{
   
    public class DebugInfo
    {
        public DebugInfo() { }

        public string ExceptionType { get; set; }
        public string Message { get; set; }
        public string Source { get; set; }
        public string TraceAsString { get; set; }

        public string InnerExceptionType { get; set; }
        public string InnerMessage { get; set; }
        public string InnerSource { get; set; }
        public string InnerTraceAsString { get; set; }

        /// <summary>
        /// Reads only the direct inner exception; deeper ones are dropped, and an exception with no
        /// inner one leaves the four Inner properties null; passing null throws at the first
        /// access.
        /// </summary>
        public static DebugInfo For(System.Exception e)
        {
            // Uses the assembly-qualified type name, which includes assembly name and version, not
            // just the class name; StackTrace is null for an exception that was never thrown.
            var debugInfo = new DebugInfo
            {
                ExceptionType = e.GetType().AssemblyQualifiedName,
                Message = e.Message,
                Source = e.Source,
                TraceAsString = e.StackTrace
            };

            if (e.InnerException != null)
            {
                debugInfo.InnerExceptionType = e.InnerException.GetType().AssemblyQualifiedName;
                debugInfo.InnerMessage = e.InnerException.Message;
                debugInfo.InnerSource = e.InnerException.Source;
                debugInfo.InnerTraceAsString = e.InnerException.StackTrace;
            }

            return debugInfo;
        }
    }
}
