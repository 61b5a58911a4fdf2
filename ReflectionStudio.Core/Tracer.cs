/*
 * Writes one error trace entry made of the message, a newline and the exception's text.
 */
using System;
using System.Diagnostics;

namespace ReflectionStudio.Core.Events
{
    public static class Tracer
    {
        public static void Error(string strMessage, Exception ex)
        {
            Trace.TraceError(strMessage + Environment.NewLine + ex);
        }
    }
}
