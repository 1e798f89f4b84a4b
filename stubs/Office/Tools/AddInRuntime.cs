// Stand-in for the VSTO runtime (not rebuilt): VSTO's part in starting an add-in. Loads the add-in assembly, creates
// its AddInBase subclass (ThisAddIn) with an ApplicationFactory and a service provider that answers the Word
// Application, calls Initialize, FinishInitialization (Startup) and CreateRibbonObjects, and hands back the add-in and
// its ribbons; Unload raises Shutdown and disposes them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Microsoft.Office.Tools.Ribbon;
using WordApplication = Microsoft.Office.Interop.Word.Application;

namespace Microsoft.Office.Tools
{
    public static class AddInRuntime
    {
        /// <summary>Loads the add-in at <paramref name="addInAssemblyPath"/> into the running process for
        /// <paramref name="application"/>. Assemblies the add-in needs are looked for beside it too.</summary>
        public static LoadedAddIn Load(string addInAssemblyPath, WordApplication application)
        {
            if (application == null) throw new ArgumentNullException(nameof(application));
            string fullPath = Path.GetFullPath(addInAssemblyPath);
            if (!File.Exists(fullPath)) throw new FileNotFoundException("The add-in assembly was not found.", fullPath);

            ResolveBeside(Path.GetDirectoryName(fullPath));
            Assembly assembly = Assembly.LoadFrom(fullPath);

            Type[] candidates = LoadableTypes(assembly)
                .Where(t => typeof(AddInBase).IsAssignableFrom(t) && !t.IsAbstract)
                .ToArray();
            if (candidates.Length != 1)
                throw new InvalidOperationException(candidates.Length == 0
                    ? "No AddInBase subclass (ThisAddIn) in " + fullPath
                    : "More than one AddInBase subclass in " + fullPath + ": " + string.Join(", ", candidates.Select(t => t.FullName)));
            Type addInType = candidates[0];

            ConstructorInfo constructor = addInType.GetConstructor(
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new[] { typeof(Microsoft.Office.Tools.Word.ApplicationFactory), typeof(IServiceProvider) }, null);
            if (constructor == null)
                throw new InvalidOperationException(addInType.FullName + " has no constructor (ApplicationFactory, IServiceProvider).");

            var factory = new Microsoft.Office.Tools.Word.ApplicationFactory();
            var services = new HostServices(application);
            AddInBase addIn = (AddInBase)Unwrap(() => constructor.Invoke(new object[] { factory, services }));

            addIn.Initialize();
            addIn.FinishInitialization();
            IRibbonExtension[] extensions = addIn.CreateRibbonObjects() ?? new IRibbonExtension[0];

            return new LoadedAddIn(addIn, factory, extensions.OfType<RibbonBase>().ToList());
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        private static object Unwrap(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private static readonly HashSet<string> ProbedFolders = new HashSet<string>(StringComparer.Ordinal);

        /// <summary>Finds assemblies the add-in references in its own folder (as VSTO, whose add-in domain's base is the
        /// add-in's folder).</summary>
        private static void ResolveBeside(string folder)
        {
            lock (ProbedFolders)
            {
                if (!ProbedFolders.Add(folder)) return;
            }
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                string name = new AssemblyName(args.Name).Name;
                Assembly loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
                if (loaded != null) return loaded;
                foreach (string extension in new[] { ".dll", ".exe" })
                {
                    string candidate = Path.Combine(folder, name + extension);
                    if (File.Exists(candidate)) return Assembly.LoadFrom(candidate);
                }
                return null;
            };
        }

        /// <summary>Answers the add-in's GetHostItem calls: the Word Application.</summary>
        private sealed class HostServices : IServiceProvider
        {
            private readonly WordApplication _application;

            public HostServices(WordApplication application)
            {
                _application = application;
            }

            public object GetService(Type serviceType) =>
                serviceType != null && serviceType.IsInstanceOfType(_application) ? _application : null;
        }
    }

    /// <summary>A loaded add-in: the ThisAddIn object, the ApplicationFactory it was given, and its ribbons.</summary>
    public sealed class LoadedAddIn
    {
        private bool _unloaded;

        internal LoadedAddIn(AddInBase addIn, Microsoft.Office.Tools.Word.ApplicationFactory factory, IReadOnlyList<RibbonBase> ribbons)
        {
            AddIn = addIn;
            Factory = factory;
            Ribbons = ribbons;
        }

        /// <summary>The add-in's AddInBase subclass (ThisAddIn).</summary>
        public AddInBase AddIn { get; }

        public Microsoft.Office.Tools.Word.ApplicationFactory Factory { get; }

        /// <summary>The ribbons CreateRibbonObjects returned; the host shows them and raises their Load (PerformLoad).</summary>
        public IReadOnlyList<RibbonBase> Ribbons { get; }

        /// <summary>Raises the add-in's Shutdown (OnShutdown), then disposes its ribbons and the add-in.</summary>
        public void Unload()
        {
            if (_unloaded) return;
            _unloaded = true;
            try
            {
                AddIn.OnShutdown();
            }
            finally
            {
                foreach (RibbonBase ribbon in Ribbons) ribbon.Dispose();
                AddIn.Dispose();
            }
        }
    }
}
