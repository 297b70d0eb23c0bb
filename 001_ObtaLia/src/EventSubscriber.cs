using System;
using System.Reflection;

namespace ObtaLia
{
    internal static class EventSubscriber
    {
        /// <summary>
        /// Subscribes each method of target named prefix + an event's name, and fitting that event,
        /// to the event of source's Outlook event interface; events without such a method are left.
        /// </summary>
        public static void Subscribe(object source, Type eventInterface, object target, string prefix)
        {
            foreach (EventInfo eventInfo in eventInterface.GetEvents())
            {
                MethodInfo method = target.GetType().GetMethod(prefix + eventInfo.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Delegate handler = method == null ? null : Delegate.CreateDelegate(eventInfo.EventHandlerType, target, method, false);
                if (handler != null) eventInfo.AddEventHandler(source, handler);
            }
        }
    }
}
