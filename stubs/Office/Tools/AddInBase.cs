// Stand-in for the VSTO runtime (not rebuilt): Microsoft.Office.Tools.AddInBase, the base class of a VSTO add-in's
// generated ThisAddIn (constructor, Initialize / FinishInitialization / OnStartup / OnShutdown, GetHostItem,
// CreateRibbonObjects). AddInRuntime calls the protected members as VSTO would.
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools
{
    public abstract class AddInBase : Component
    {
        private readonly IServiceProvider _serviceProvider;

        protected AddInBase(Microsoft.Office.Tools.Word.ApplicationFactory factory, IServiceProvider serviceProvider,
            string primaryCookie, string identifier)
        {
            Factory = factory ?? throw new ArgumentNullException(nameof(factory));
            _serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
            PrimaryCookie = primaryCookie;
            Identifier = identifier;
        }

        internal Microsoft.Office.Tools.Word.ApplicationFactory Factory { get; }

        internal string PrimaryCookie { get; }

        internal string Identifier { get; }

        public event EventHandler Startup;

        public event EventHandler Shutdown;

        /// <summary>First call after construction (the generated ThisAddIn gets its host items here).</summary>
        protected internal virtual void Initialize()
        {
        }

        /// <summary>Second call (the generated ThisAddIn calls InternalStartup and OnStartup here).</summary>
        protected internal virtual void FinishInitialization()
        {
        }

        protected internal virtual void OnStartup() => Startup?.Invoke(this, EventArgs.Empty);

        protected internal virtual void OnShutdown() => Shutdown?.Invoke(this, EventArgs.Empty);

        /// <summary>The host object of the given type, asked from the service provider (the Word Application for
        /// cookie "Application").</summary>
        protected T GetHostItem<T>(Type type, string cookie)
        {
            object item = _serviceProvider.GetService(type ?? typeof(T));
            if (item == null)
                throw new InvalidOperationException("The host has no item of type " + (type ?? typeof(T)) + " (cookie '" + cookie + "').");
            return (T)item;
        }

        /// <summary>By default one instance of each non-abstract RibbonBase subclass of the add-in's assembly that has a
        /// public parameterless constructor.</summary>
        protected internal virtual IRibbonExtension[] CreateRibbonObjects()
        {
            Type[] types;
            try
            {
                types = GetType().Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            return types
                .Where(t => typeof(RibbonBase).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .Select(t => (IRibbonExtension)Activator.CreateInstance(t))
                .ToArray();
        }
    }
}
