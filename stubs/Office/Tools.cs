// Stand-in for the VSTO runtime (Microsoft.Office.Tools.*), which is not here: the add-in base class
// that Outlook loads, and what the add-in's generated Globals.cs uses.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools.Ribbon
{
    public class RibbonFactory
    {
    }

    public abstract class RibbonCollectionBase
    {
        protected RibbonCollectionBase(RibbonFactory factory)
        {
        }

        /// <summary>The add-in's designer ribbons for one window; this add-in has none beyond its own collection.</summary>
        protected T GetRibbonContextCollection<T>(object ribbonContext) where T : RibbonCollectionBase
        {
            return this as T;
        }
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    public interface IFormRegion
    {
    }

    public abstract class FormRegionCollectionBase : ReadOnlyCollection<IFormRegion>
    {
        protected FormRegionCollectionBase(IList<IFormRegion> list) : base(list ?? new List<IFormRegion>())
        {
        }
    }

    public class Factory
    {
        public Ribbon.RibbonFactory GetRibbonFactory()
        {
            return new Ribbon.RibbonFactory();
        }
    }

    /// <summary>
    /// Base of an Outlook add-in. The host plays the VSTO runtime: it asks for the ribbon, then
    /// calls OnStartup, and OnShutdown when Outlook closes.
    /// </summary>
    public abstract class OutlookAddInBase
    {
        private readonly IServiceProvider _serviceProvider;

        protected OutlookAddInBase(Factory factory, IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public event EventHandler Startup;

        public event EventHandler Shutdown;

        protected T GetHostItem<T>(Type type, string primaryCookie)
        {
            return (T)_serviceProvider.GetService(type);
        }

        protected virtual IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return null;
        }

        public IRibbonExtensibility RequestRibbonExtensibility()
        {
            return CreateRibbonExtensibilityObject();
        }

        public void OnStartup()
        {
            Startup?.Invoke(this, EventArgs.Empty);
        }

        public void OnShutdown()
        {
            Shutdown?.Invoke(this, EventArgs.Empty);
        }
    }
}
