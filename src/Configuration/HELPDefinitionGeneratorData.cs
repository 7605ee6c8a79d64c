/*
 * Configuration element for the HTML help definition generator, together with the assembler that
 * builds that generator from it. The Assembler attribute points the Enterprise Library object
 * builder at HELPDefinitionGeneratorAssembler, whose Assemble casts the element back to this type
 * and hands it to the HELPDefinitionGenerator constructor. The named constructor records
 * HELPDefinitionGenerator as the type to build.
 */
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using MS.Services.Configuration;
using MS.Services.DefinitionGenerators;

namespace MS.Services.Configuration
{
	[Assembler(typeof(HELPDefinitionGeneratorAssembler))]
	public class HELPDefinitionGeneratorData : DefinitionGeneratorData
	{	

		/// <summary>
		/// Constructor.
		/// </summary>
		public HELPDefinitionGeneratorData()
		{
		}

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="name">Name of the data.</param>
		public HELPDefinitionGeneratorData(string name) : base(name, typeof(HELPDefinitionGenerator))
		{
		}

		public override string MimeType
		{
			get
			{
				return "text/html";
			}
			// The setter discards its value, so the MIME type stays text/html whatever the
			// configuration says.
			set
			{
			}
		}

		public override string Description
		{
			get
			{
				return "HTML help documenttation.";
			}
			set
			{
			}
		}

	}
	
	/// <summary>
	/// This will build a HELPDefinitionGenerator object based on its configuration source.
	/// </summary>
	public class HELPDefinitionGeneratorAssembler : IAssembler<IDefinitionGenerator, DefinitionGeneratorData>
	{
		public IDefinitionGenerator Assemble(Microsoft.Practices.ObjectBuilder2.IBuilderContext context, DefinitionGeneratorData objectConfiguration, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
		{
			HELPDefinitionGeneratorData data = (HELPDefinitionGeneratorData) objectConfiguration;
			return new HELPDefinitionGenerator(data);
		}
	}	
}
