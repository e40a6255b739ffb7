/*
 * Event data derived from EventArgs carrying one string message, settable after construction.
 */
using System;

namespace JustGenerate.Classes
{
    public class UIEventArgs : EventArgs
    {
        public UIEventArgs(string message)
        {
            Message = message;
        }
        public string Message { get; set; }
    }
}
