/*
 * Carries a progress percentage and an optional message, empty by default, for progress event
 * handlers.
 */
using System;

namespace Prireto.Common.Core.EventArgs
{
    public class ProgressEventArgs : System.EventArgs
    {

        public int Percentage { get; }
        public string Message { get; }

        public ProgressEventArgs(int percentage, string message = "")
        {
            Percentage = percentage;
            Message = message;
        }

    }
}
