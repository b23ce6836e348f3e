using System;
using System.IO;
using System.Runtime.CompilerServices;
using BelriDor.Base.Cache;

namespace System.Runtime.CompilerServices
{
    // Not in net48; the C# compiler only needs the type to emit a module initializer.
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace Enterprise.Tests.BelriDor
{
    /// <summary>
    /// The client keeps user.db, the cache databases and the settings in CommonHelper.DataFolder
    /// (%AppData%\BelriDor\). Under Mono that is $XDG_CONFIG_HOME/BelriDor, read on every call, so
    /// before any test runs it is pointed at a temp folder, deleted when the test domain unloads:
    /// the tests neither see nor change a user's data. On Windows AppData ignores the variable.
    /// </summary>
    static class TestDataFolder
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "belridor-tests-" + Guid.NewGuid().ToString("N"));

        [ModuleInitializer]
        internal static void Redirect()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Root);
            AppDomain.CurrentDomain.DomainUnload += (s, e) => { try { Directory.Delete(Root, true); } catch (IOException) { } };
            // The cache raises its events through GetInvocationList: they need a handler, as the browser gives.
            CacheManager.ContentUpdated += (s, e) => { };
            CacheManager.ItemAdded += (s, e) => { };
            CacheManager.ItemRemoved += (s, e) => { };
            CacheManager.ItemUpdated += (s, e) => { };
        }
    }
}
