/*
 * Runs configured IronPython code for an atom and writes output through the request's generator.
 * One Python engine per service, atom and executor name is created on first use: it gets the site
 * imports, the runtime directory on its path and the atom's assembly, is bound to the atom, and is
 * stored in the current cache. Later calls take the engine from the cache and rebind context and
 * generator before running the code. The header is written before the run and the footer after it,
 * even when the code throws.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Practices.EnterpriseLibrary.Caching;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using MS.Services.Configuration;
using API = IronPython.Hosting;
using MS.Services.Configuration.Executors;

namespace MS.Services.Executors
{
    [ConfigurationElementType(typeof(IronPythonExecutorData))]
    public class IronPythonExecutor : BaseExecutor
    {
        private string code;
        private string name;

        public IronPythonExecutor(ExecutorData executorData)
        {
            var data = executorData as IronPythonExecutorData;
            this.name = data.Name;
            this.code = data.Code;
        }
       
        public override void Execute(AtomData atom, IBriteZaContext context, IGenerator generator)
        {
            try
            {
                // The header write is inside the try, so the finally block writes a footer even if
                // writing the header throws.
                generator.WriteHeader(true);
                var cache = CacheFactory.GetCacheManager(this.CurrentCache);

                // The key joins CurrentService, CurrentAtom and the executor name, for example
                // "Python:News.Latest.Feed", so each combination gets its own engine.
                string key = string.Format("Python:{0}.{1}.{2}", this.CurrentService, this.CurrentAtom, this.name);

                API.PythonEngine engine;
                if (!cache.Contains(key))
                {
                    engine = new API.PythonEngine();
                    engine.ImportSite();
                    engine.AddToPath(RuntimeEnvironment.GetRuntimeDirectory());
                    engine.LoadAssembly(Assembly.GetAssembly(atom.GetType())); 

                    // atom is bound only when the engine is created, since the key already fixes
                    // which atom this engine serves.
                    engine.SetVariable("atom", atom);
                    cache.Add(key, engine);
                }
                else
                {
                    engine = cache[key] as API.PythonEngine;
                }

                // context and generator change per request and are rebound before every run; the
                // cached engine runs one request at a time, so no run sees another's bindings.
                lock (engine)
                {
                    engine.SetVariable("context", context);
                    engine.SetVariable("generator", generator);
                    engine.Execute(this.code);
                }
                
            }
            finally
            {
                generator.WriteFooter(true);
            }
        }
    }
}
