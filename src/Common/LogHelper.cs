/*
 * Each line starts with the local time as yyyy-MM-dd HH:mm:ss, then ERROR, then the message or the
 * exception's full ToString text, stack trace included.
 */
using System;

namespace Common
{
    /// <summary>Writes errors to the standard error stream.</summary>
    public static class LogHelper
    {
        public static void Error(Exception ex)
        {
            Console.Error.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " ERROR " + ex);
        }

        public static void Error(string message)
        {
            Console.Error.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " ERROR " + message);
        }
    }
}
