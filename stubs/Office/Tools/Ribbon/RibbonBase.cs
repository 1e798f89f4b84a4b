// Stand-in for the VSTO runtime (not rebuilt): Microsoft.Office.Tools.Ribbon.RibbonBase (the base of an add-in's
// designer ribbon) and RibbonCollectionBase (the base of the generated ThisRibbonCollection).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Microsoft.Office.Tools.Ribbon
{
    public class RibbonBase : Component, IRibbonExtension
    {
        /// <summary>Registers the ribbon with the factory (RibbonCollectionBase.GetRibbon finds it there).</summary>
        protected RibbonBase(RibbonFactory factory)
        {
            Factory = factory ?? throw new ArgumentNullException(nameof(factory));
            Tabs = new List<RibbonTab>();
            factory.Register(this);
        }

        public RibbonFactory Factory { get; }

        /// <summary>The ribbon's name (the VSTO designer sets it).</summary>
        public string Name { get; set; }

        public IList<RibbonTab> Tabs { get; }

        /// <summary>The Office ribbon it extends, e.g. "Microsoft.Word.Document".</summary>
        public string RibbonType { get; set; }

        public event RibbonUIEventHandler Load;

        /// <summary>For the host: the ribbon's UI has been loaded.</summary>
        public void PerformLoad() => Load?.Invoke(this, new RibbonUIEventArgs());
    }

    public abstract class RibbonCollectionBase
    {
        private readonly RibbonFactory _factory;

        protected RibbonCollectionBase(RibbonFactory factory)
        {
            _factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        /// <summary>The ribbon of type T created with the factory, or null.</summary>
        protected T GetRibbon<T>() where T : RibbonBase => _factory.Ribbons.OfType<T>().FirstOrDefault();
    }
}
