using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using System.Configuration;
using MS.Services.Properties;

namespace MS.Services.Configuration
{
	[Assembler(typeof(ASDLDefinitionGeneratorAssembler))]
	public class ASDLDefinitionGeneratorData : DefinitionGeneratorData
	{
        /// <summary>
		/// Initializes a new instance of the ASDL Definition Generator Data class.
        /// </summary>
		public ASDLDefinitionGeneratorData()
		{}

		/// <summary>
		/// Initializes a new instance of the ASDL Definition Generator Data class with a name.
		/// </summary>
		/// <param name="name">The name of the definition generator</param>
		public ASDLDefinitionGeneratorData(string name)
			: base(name, typeof(DefinitionGenerators.ASDLDefinitionGenerator))
		{}

		/// <summary>
		/// The value is fixed, so the setter ignores whatever configuration assigns and the emitted
		/// definition is always served as plain text.
		/// </summary>
		override public string MimeType
		{
			get { return "text/plain"; }
			set	{ }
		}

		/// <summary>
		/// Fixed label for this generator; assignments are discarded so configuration cannot rename
		/// it.
		/// </summary>
		override public string Description
		{
			get { return "ActionScript 3.0"; }
			set	{ }
		}
	}
}
