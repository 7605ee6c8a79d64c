/*
 * Declares the configuration element for a file executor. Its three required settings are read
 * from and written to the base element's property bag under fixed keys, and building the executor
 * is left to the assembler type named in the attribute.
 */
using System.Configuration;

using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using ObjectBuilder = Microsoft.Practices.ObjectBuilder2;

using MS.Services.Configuration;
using MS.Services.Executors;

namespace MS.Services.Configuration.Executors
{
    [AssemblerAttribute(typeof(FileExecutorAssembler))]
    public class FileExecutorData : ExecutorData 
    {
        const string fileNameProperty = "fileName";
        const string writeRawProperty = "writeRaw";
        const string cacheFileProperty = "cacheFile";

        /// <summary>
        /// The parameterless form lets the configuration system create the element before it fills
        /// in the values from the file.
        /// </summary>
        public FileExecutorData() 
        {
        }

        /// <summary>
        /// Records FileExecutor as the executor type for this named element, so the base class
        /// knows what to build.
        /// </summary>
        public FileExecutorData(string name)
            : base(name, typeof(FileExecutor))
        {
        }

        [ConfigurationProperty(fileNameProperty, IsRequired = true)]
        public string FileName
        {
            get { return (string)base[fileNameProperty]; }
            set { base[fileNameProperty] = value; }
        }
        
        /// <summary>
        /// The getter casts straight to bool, relying on the configuration system to have converted
        /// the attribute text already.
        /// </summary>
        [ConfigurationProperty(writeRawProperty, IsRequired = true)]
        public bool WriteRaw
        {
            get { return (bool)base[writeRawProperty]; }
            set { base[writeRawProperty] = value; }
        }

        [ConfigurationProperty(cacheFileProperty, IsRequired = true)]
        public bool CacheFile
        {
            get { return (bool)base[cacheFileProperty]; }
            set { base[cacheFileProperty] = value; }
        }
    }
}
