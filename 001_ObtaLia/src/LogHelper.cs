/*
 * Supplies loggers: a log4net logger named after the calling source file, or a Log instance whose
 * methods discard every message.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace ObtaLia
{
    public class LogHelper
    {
        /// <summary>
        /// The compiler fills filePath with the caller's source path, so a call from MailHeader.cs
        /// gets the logger named MailHeader.
        /// </summary>
        public static log4net.ILog GetLogger([CallerFilePath] string filePath = "")
        {
            return log4net.LogManager.GetLogger(Path.GetFileNameWithoutExtension(filePath));
        }

        public static ILog GetVelririxLogger([CallerFilePath] string fileName = "")
        {
            return new Log();
        }
    }
    public interface ILog
    {
        void Debug(object message);

        void Error(object message, Exception exception = null);

        void Info(object message);
    }

    public class Log : ILog
    {
        public Log()
        {

        }

        public void Debug(object message) { }

        public void Error(object message, Exception exception = null) { }

        public void Info(object message) { }
    }
}
