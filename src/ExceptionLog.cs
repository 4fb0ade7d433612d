using System;

namespace AddinRibbon
{
    /// <summary>
    /// An exception that logs its message when it is created, so the error is recorded even if
    /// the host swallows it.
    /// </summary>
    public class ExceptionLog : Exception
    {
        public ExceptionLog(string Message) : base(Message)
        {
            QuickLogger.LogError(Message);
        }
    }
}
