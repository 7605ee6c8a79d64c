/*
 * Holds one shield's configuration: a name, a type that the assembler attribute turns into an
 * IShield, and named parameters. Compare diffs the parameters against another ShieldData by name,
 * in two passes, and returns MSCompareItem entries tagged with the path on the fields stack.
 */
using System;
using System.Configuration;
using System.Collections.Generic;

using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;

namespace MS.Services.Configuration.Shields {
	/// <summary>
	/// Represents the collection of shield handler data.
	/// </summary>
	[Assembler(typeof(TypeInstantiationAssembler<IShield, ShieldData>))]
	public class ShieldData : NameTypeConfigurationElement, IMSComparable {
		private const string parametersProperty = "parameters";

		/// <summary>
		/// Initializes a new instance of the <see cref="ShieldData"/> class.
		/// </summary>
		public ShieldData() { }

		protected ShieldData(string name, System.Type type)
			: base(name, type) { }

		/// <summary>
		/// The shield parameters.
		/// </summary>
		[ConfigurationProperty(parametersProperty, IsRequired = false)]
		public NamedElementCollection<ShieldParameterData> Parameters {
			get { return (NamedElementCollection<ShieldParameterData>)this[parametersProperty]; }
		}

		#region IMSComparable Members

		public virtual List<MSCompareItem> Compare(object data, System.Collections.Generic.Stack<string> fields) {
			List<MSCompareItem> pdList = new List<MSCompareItem>();
			// Any other kind of object, including null, yields an empty list.
			if (data is ShieldData) {
				ShieldData compareTo = data as ShieldData;
				this.Parameters.ForEach(delegate(ShieldParameterData sourceShieldParameterData) {
					string shieldParameterDataName = sourceShieldParameterData.Name;
					// Pushing the name before building an item and popping after lets each item
					// carry the path to this parameter and leaves the caller's stack unchanged.
					fields.Push(shieldParameterDataName);
					ShieldParameterData targetShieldParameterData = compareTo.Parameters.Get(shieldParameterDataName);
					if (targetShieldParameterData == null) {
						// A parameter present here but missing from compareTo is reported as New,
						// at Info level.
						pdList.Add(new MSCompareItem(CompareType.ShieldParameterData, CompareAction.New, ComparePriority.Info, fields));
					}
					fields.Pop();
				});
				compareTo.Parameters.ForEach(delegate(ShieldParameterData targetShieldParameterData) {
					string shieldParameterDataName = targetShieldParameterData.Name;
					fields.Push(shieldParameterDataName);
					ShieldParameterData sourceShieldParameterData = this.Parameters.Get(shieldParameterDataName);
					if (sourceShieldParameterData == null) {
						// The reverse case, present only in compareTo, is reported as Remove at
						// the stronger Warning level.
						pdList.Add(new MSCompareItem(CompareType.ShieldParameterData, CompareAction.Remove, ComparePriority.Warning, fields));
					} else {
						// Parameters found on both sides are diffed by their own Compare, still
						// under the pushed name.
						pdList.AddRange(sourceShieldParameterData.Compare(targetShieldParameterData, fields));
					}
					fields.Pop();
				});
			}
			return pdList;
		}
		#endregion
	}
}
