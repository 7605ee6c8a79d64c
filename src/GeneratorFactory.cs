using System;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace MS.Services
{
    public class GeneratorFactory
    {
        /// <summary>
        /// Create an IGenerator instance.
        /// </summary>
        /// <param name="serviceProvider">The Service ServiceProvider whose context the generator is instantiated in.</param>
        /// <param name="atom">Atom generating</param>
        /// <param name="generatorData">the generator data</param>
        /// <returns>Returns a instantiated IGenerator based on passed parameters</returns>
        public static IGenerator CreateGenerator(Configuration.ServiceProviderData serviceProvider, Configuration.AtomData atom, Configuration.GeneratorData generatorData)
        {
            // The generator type must have a public constructor taking the GeneratorData. A type
            // that does not implement IGenerator gives null here, and the next line then throws
            // NullReferenceException.
            IGenerator generator = Activator.CreateInstance(generatorData.Type, new object[]{ generatorData }) as IGenerator;
            // Atom and Service are set after construction, so they are not available inside the
            // generator's constructor.
            generator.Atom = atom;
            generator.Service = serviceProvider;
            return generator;
        }
    }
}
