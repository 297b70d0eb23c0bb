using System;
using System.Collections.Generic;
using System.Diagnostics;
using Office = Microsoft.Office.Interop.Outlook;

namespace ObtaLia
{
    [DebuggerNonUserCode()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
    internal sealed partial class Globals
    {

        private Globals()
        {
        }

        #region Globals
        private static OutlookAddIn _OutlookAddIn;

        internal static OutlookAddIn OutlookAddIn
        {
            get { return _OutlookAddIn; }
            set
            {
                if (_OutlookAddIn == null)
                {
                    _OutlookAddIn = value;
                }
                else
                {
                    throw new NotSupportedException();
                }
            }
        }
        #endregion

        #region Outlook Factory
        private static Microsoft.Office.Tools.Outlook.Factory _factory;

        internal static Microsoft.Office.Tools.Outlook.Factory Factory
        {
            get { return _factory; }
            set
            {
                if (_factory == null)
                {
                    _factory = value;
                }
                else
                {
                    throw new NotSupportedException();
                }
            }
        }
        #endregion

        #region Ribbon
        private static ThisRibbonCollection _ThisRibbonCollection;

        internal static ThisRibbonCollection Ribbons
        {
            get
            {
                if (_ThisRibbonCollection == null)
                    _ThisRibbonCollection = new ThisRibbonCollection(_factory.GetRibbonFactory());
                return _ThisRibbonCollection;
            }
        }
        #endregion

        #region Form Region Factory
        private static ThisFormRegionCollection _ThisFormRegionCollection;

        [DebuggerNonUserCode()]
        internal static ThisFormRegionCollection FormRegions
        {
            get
            {
                if (_ThisFormRegionCollection == null)
                    _ThisFormRegionCollection = new ThisFormRegionCollection(OutlookAddIn?.GetFormRegions());
                return _ThisFormRegionCollection;
            }
        }
        #endregion
    }

    [DebuggerNonUserCode()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
    internal sealed class ThisRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonCollectionBase
    {

        internal ThisRibbonCollection(Microsoft.Office.Tools.Ribbon.RibbonFactory factory) : 
                base(factory)
        {
        }
        
#region ThisRibbonCollection

    internal ThisRibbonCollection this[Office.Inspector inspector]
    {
        get
        {
            return this.GetRibbonContextCollection<ThisRibbonCollection>(inspector);
        }
    }

    internal ThisRibbonCollection this[Office.Explorer explorer]
    {
        get
        {
            return this.GetRibbonContextCollection<ThisRibbonCollection>(explorer);
        }
    }
#endregion
    }


    [DebuggerNonUserCode()]
    internal sealed class ThisFormRegionCollection : Microsoft.Office.Tools.Outlook.FormRegionCollectionBase
    {

        public ThisFormRegionCollection(System.Collections.Generic.IList<Microsoft.Office.Tools.Outlook.IFormRegion> list) : 
                base(list)
        {
        }
        #region Form Region
        internal WindowFormRegionCollection this[Office.Explorer explorer]
        {
            get
            {
                return ((WindowFormRegionCollection)(Globals.OutlookAddIn.GetFormRegions(explorer, typeof(WindowFormRegionCollection))));
            }
        }

        internal WindowFormRegionCollection this[Office.Inspector inspector]
        {
            get
            {
                return ((WindowFormRegionCollection)(Globals.OutlookAddIn.GetFormRegions(inspector, typeof(WindowFormRegionCollection))));
            }
        }
        #endregion
    }
    
    [DebuggerNonUserCode()]
    internal sealed class WindowFormRegionCollection : Microsoft.Office.Tools.Outlook.FormRegionCollectionBase
    {

        public WindowFormRegionCollection(System.Collections.Generic.IList<Microsoft.Office.Tools.Outlook.IFormRegion> list) : 
                base(list)
        {
        }
    }
}
