/*
 * Runs a .NET script handler compiled from the executor's configured code. The ScriptExecutor
 * property compiles the code through Compilers.Compiler, creates the type named "Handler" and
 * caches the instance per service, atom and executor name. Execute forwards each call to that
 * instance.
 */
#region Using Directives

using System;
using System.Reflection;

using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Caching;

using MS.Services.Configuration.Executors;

#endregion


namespace MS.Services.Executors
{
    /// <summary>
    /// Executes a compiled .NET script handler.
    /// </summary>
    [ConfigurationElementType(typeof(DotNetScriptExecutorData))]
    public class DotNetScriptExecutor : BaseExecutor
    {
        #region Construct
        public DotNetScriptExecutor(MS.Services.Configuration.ExecutorData executorData)
        {
            this.data = executorData as DotNetScriptExecutorData;
            this.name = this.data.Name;
            this.code = this.data.Code;
            this.language = this.data.Language;
            this.references = this.data.References;
        }
        #endregion

        #region SciptExecutor

        /// <summary>
        /// The cache key is "Script:{service}.{atom}.{name}", built from CurrentService,
        /// CurrentAtom and the executor name. GetType("Handler") only finds a type whose full name
        /// is "Handler", meaning one outside any namespace. If that type is missing or does not
        /// implement IScriptExecutor, CompilerCompileException is thrown and nothing is cached.
        /// </summary>
        public IScriptExecutor ScriptExecutor
        {
            get
            {
                ICacheManager cache = CacheFactory.GetCacheManager(CurrentCache);

                string key = string.Format("Script:{0}.{1}.{2}",
                    this.CurrentService,
                    this.CurrentAtom,
                    this.name);

                // Read once, so a handler that expires meanwhile is compiled again.
                IScriptExecutor cached = cache[key] as IScriptExecutor;
                if (cached == null)
                {
                    Assembly assembly = Compilers.Compiler.Compile(this.CurrentService, this.CurrentAtom, data);

                    Type type = assembly.GetType("Handler");

                    IScriptExecutor scriptExecutor = type == null ? null : Activator.CreateInstance(type) as IScriptExecutor;

                    if (scriptExecutor != null)
                    {
                        cache.Add(key, scriptExecutor);
                        cached = scriptExecutor;
                    }
                    else
                    {
                        throw new CompilerCompileException(key, "Executor does not implement 'IScriptExecutor'!", null);
                    }
                }

                return cached;
            }
        }
        #endregion

        #region Execute

        /// <summary>
        /// Resolves the handler on every call, so compilation happens the first time for each key
        /// and again after a cache expiry.
        /// </summary>
        public override void Execute(Configuration.AtomData atom, IBriteZaContext context, IGenerator generator)
        {
            this.ScriptExecutor.Execute(atom, context, generator);
        }

        #endregion

        #region Class Members
        /// <summary>
        /// Copied from the configuration. Compilation receives the whole data object rather than
        /// these fields.
        /// </summary>
        private string code;
        private string name;
        private LanguageEnum language;
        private string references;
        private DotNetScriptExecutorData data;
        #endregion
    }
}
