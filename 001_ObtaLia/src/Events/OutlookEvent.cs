/*
 * Base for the item-event wrappers, giving each a public log4net logger field, a Guid Id, and a
 * Closed event that passes a Guid.
 */
using log4net;

using System;

namespace ObtaLia.Events
{
    public delegate void ItemClosedHandler(Guid id);

    public abstract class OutlookEvent
    {
        public event ItemClosedHandler Closed;
        public log4net.ILog log;
        public Guid Id { get; set; }

        protected OutlookEvent()
        {
        }

        protected virtual void CloseHandler(Guid id)
        {
        }
    }
}
