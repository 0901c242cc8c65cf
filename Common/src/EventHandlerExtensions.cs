/*
 * Extension methods that call an event handler only when it is non-null, so an event can be raised
 * without a null check. Because extension methods are static, calling one on a null handler is
 * legal and does nothing.
 */
namespace Common
{
    using System;

    public static class EventHandlerExtensions
    {
        public static void SafeInvoke(this EventHandler handler, object sender, EventArgs args)
        {
            EventHandler handler2 = handler;
            if (handler2 != null)
            {
                handler2(sender, args);
            }
        }

        /// <summary>
        /// Passes EventArgs.Empty for events that carry no data.
        /// </summary>
        public static void SafeInvoke(this EventHandler handler, object sender)
        {
            EventHandler handler2 = handler;
            if (handler2 != null)
            {
                handler2(sender, EventArgs.Empty);
            }
        }

        public static void SafeInvoke<T>(this EventHandler<T> handler, object sender, T args) where T: EventArgs
        {
            EventHandler<T> handler2 = handler;
            if (handler2 != null)
            {
                handler2(sender, args);
            }
        }
    }
}
