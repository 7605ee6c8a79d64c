/*
 * Configuration element for the JavaScript definition generator, plus its assembler. The Assembler
 * attribute makes the object builder call JSDLDefinitionGeneratorAssembler, which casts the
 * element to this type and passes it to a new JSDLDefinitionGenerator; the named constructor
 * registers that generator type with the base data.
 */
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using MS.Services.Configuration;
using MS.Services.DefinitionGenerators;

namespace MS.Services.Configuration
{
	[Assembler(typeof(JSDLDefinitionGeneratorAssembler))]
	public class JSDLDefinitionGeneratorData : DefinitionGeneratorData
	{	

		/// <summary>
		/// Constructor.
		/// </summary>
		public JSDLDefinitionGeneratorData()
		{
		}

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="name">Name of the data.</param>
		public JSDLDefinitionGeneratorData(string name) : base(name, typeof(JSDLDefinitionGenerator))
		{
		}

		public override string MimeType
		{
			get
			{
				return "text/plain";
			}
			// Assignments are ignored, so the MIME type is always text/plain.
			set
			{
			}
		}

		public override string Description
		{
			get
			{
				return "Javascript definition file.";
			}
			set
			{
			}
		}

	}
	
	/// <summary>
	/// This will build a JSDLDefinitionGenerator object based on its configuration source.
	/// </summary>
	public class JSDLDefinitionGeneratorAssembler : IAssembler<IDefinitionGenerator, DefinitionGeneratorData>
	{
		public IDefinitionGenerator Assemble(Microsoft.Practices.ObjectBuilder2.IBuilderContext context, DefinitionGeneratorData objectConfiguration, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
		{
			// The direct cast throws InvalidCastException for any other DefinitionGeneratorData
			// subtype.
			JSDLDefinitionGeneratorData data = (JSDLDefinitionGeneratorData) objectConfiguration;
			return new JSDLDefinitionGenerator(data);
		}
	}	
}
