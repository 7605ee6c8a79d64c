using System;
using System.Configuration;
using System.Collections.Generic;

using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;

namespace MS.Services.Configuration {
	/// <summary>
	/// Represents an abstract source for an IValidator.
	/// </summary>
	[Assembler(typeof(TypeInstantiationAssembler<IValidator, ValidatorData>))]
	public class ValidatorData : NameTypeConfigurationElement {
		/// <summary>
		/// Initializes a new instance of the <see cref="ValidatorData"/> class.
		/// </summary>
		public ValidatorData() { }

		/// <summary>
		/// For subclasses that name their concrete validator type.
		/// </summary>
		protected ValidatorData(string name, System.Type type)
			: base(name, type) { }

		/// <summary>
		/// Compares the specified compare to.
		/// </summary>
		/// <param name="data">The configuration object being compared to.</param>
		/// <param name="fields">The fields already registered.</param>
		/// <returns></returns>
		public virtual List<MSCompareItem> Compare(object data, System.Collections.Generic.Stack<string> fields) {
			return new List<MSCompareItem>();
		}
	}

	/// <summary>
	/// Provides validations for min and max values.
	/// </summary>
	[Assembler(typeof(MinMaxValidatorAssembler))]
	public class MinMaxValidatorData : ValidatorData, IMSComparable {
		private const string minProperty = "min";
		private const string maxProperty = "max";

		public MinMaxValidatorData() { }

		public MinMaxValidatorData(string name)
			: base(name, typeof(Validators.MinMaxValidator)) { }

		/// <summary>
		/// Gets or sets the minimum value.
		/// </summary>
		/// <value>The minimum value.</value>
		[ConfigurationProperty(minProperty, IsRequired = false)]
		public string Min {
			get { return (string)this[minProperty]; }
			set { this[minProperty] = value; }
		}

		[ConfigurationProperty(maxProperty, IsRequired = false)]
		public string Max {
			get { return (string)this[maxProperty]; }
			set { this[maxProperty] = value; }
		}

		/// <summary>
		/// Compares the specified compare to.
		/// </summary>
		/// <param name="data">The configuration object being compared to.</param>
		/// <param name="fields">The fields already registered.</param>
		/// <returns></returns>
		public override List<MSCompareItem> Compare(object data, System.Collections.Generic.Stack<string> fields) {
			// The base method returns a new empty list, which is then filled here.
			List<MSCompareItem> pdList = base.Compare(data, fields);

			// The argument must be a MinMaxValidatorData. Any other type becomes null here and the
			// next line throws.
			MinMaxValidatorData compareTo = data as MinMaxValidatorData;

			// Min and Max are compared as strings, so "1" and "1.0" are reported as different.
			if (this.Min != compareTo.Min) {
				fields.Push(minProperty);
				pdList.Add(new MSCompareItem(CompareType.ValidatorData, ComparePriority.Warning, fields, compareTo.Min, this.Min));
				fields.Pop();
			}

			if (this.Max != compareTo.Max) {
				fields.Push(maxProperty);
				pdList.Add(new MSCompareItem(CompareType.ValidatorData, ComparePriority.Warning, fields, compareTo.Max, this.Max));
				fields.Pop();
			}

			return pdList;
		}
	}

	/// <summary>
	/// Builds a MinMaxValidator directly from its configuration. The configuration must be
	/// MinMaxValidatorData, or the cast throws InvalidCastException.
	/// </summary>
	public class MinMaxValidatorAssembler : IAssembler<IValidator, ValidatorData> {
		#region IAssembler<OutputProviderType,ProviderData> Members

		/// <summary>
		/// Creates a instance from the given configuration source,
		/// type, and MSParameterData.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="objectConfiguration">The metadata to assemble.</param>
		/// <param name="configurationSource">The configuration source.</param>
		/// <param name="reflectionCache">The reflection cache built out of <paramref name="objectConfiguration"/>.</param>
		public IValidator Assemble(IBuilderContext context, ValidatorData objectConfiguration, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache) {
			MinMaxValidatorData data = (MinMaxValidatorData)objectConfiguration;
			return new Validators.MinMaxValidator(data);
		}
		#endregion
	}
}
