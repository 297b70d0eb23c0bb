/*
 * Wraps an inspector showing a post. Initialize copies the current item into Item. Close drops
 * Item and forces a collection before the base Close clears Inspector and raises Closed.
 */
using System;
using System.Windows.Forms;

using Microsoft.Office.Interop.Outlook;

using Microsoft.Office.Tools.Outlook;


namespace ObtaLia.Inspectors
{
    internal class PostInspector : OutlookInspector
    {
        private const string ClassName = "PostInspector";

        /// <summary>
        /// Static, so all instances share one logger, and each constructor reassigns it.
        /// </summary>
        static log4net.ILog log;

        public PostInspector(Inspector inspector)
          : base(inspector)
        {
            log = LogHelper.GetLogger();
            log.Info("PostInspector()");
        }

        public PostItem Item { get; private set; }

        protected override void Initialize()
        {
            log.Info("PostInspector.Initialize()");
            Item = Inspector.CurrentItem;
        }

        /// <summary>
        /// Drops the item, then lets the base Close drop the inspector and raise Closed.
        /// </summary>
        protected override void Close()
        {
            log.Info("PostInspector.Close()");
            Item = null;

            GC.Collect();
            GC.WaitForPendingFinalizers();
            base.Close();
        }
    }
}
