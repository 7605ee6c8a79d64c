using System.Collections.Generic;

using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;

namespace MS.Services.Configuration {
	/// <summary>
	/// Represents the config section holding the generators data.
	/// </summary>
	[Assembler(typeof(TypeInstantiationAssembler<IGenerator, GeneratorData>))]
	public class GeneratorData : NameTypeConfigurationElement, IMSComparable {
		/// <summary>
		/// Initializes a new instance of the <see cref="GeneratorData"/> class.
		/// </summary>
		public GeneratorData() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="GeneratorData"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="type">The type.</param>
		protected GeneratorData(string name, System.Type type)
			: base(name, type) { }

		// used by the XSLT generator. Subclass overrides it. 
		public virtual string Extension {
			// The base generator has no extension and ignores assignments. Only subclasses that
			// override this property store a value, so callers must treat an empty string as
			// meaning none.
			get { return ""; }
			set { }
		}

		// used by the generators
		public virtual string MimeType {
			// The base generator returns an empty MIME type and discards writes. Generators that
			// need a content type must override this property.
			get { return ""; }
			set { }
		}

		/// <summary>
		/// Compares the specified compare to.
		/// </summary>
		/// <param name="data">The configuration object being compared to.</param>
		/// <param name="fields">The fields already registered.</param>
		/// <returns></returns>
		public virtual List<MSCompareItem> Compare(object data, System.Collections.Generic.Stack<string> fields) {
			// The base type reports no differences. Subclasses with their own settings override
			// this method, and AtomData calls it for every generator name that appears in both
			// configurations.
			return new List<MSCompareItem>();
		}
	}
}
