/*
 * Carries a button-press response as a raw byte array to handlers through a custom event delegate.
 */
using System;

namespace EliteUSB
{
    public class ButtonPressedEventArgs : EventArgs
    {
        public byte[] Response { get; set; }

        public ButtonPressedEventArgs(byte[] response)
        {
            // Keeps the caller's array reference without copying or checking it, so null passes
            // through.
            Response = response;
        }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs args);
}
