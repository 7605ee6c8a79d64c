/*
 * Links an atom to a shield by name, with a required shield reference and its own named
 * parameters. Compare diffs two links: parameters only on this side are reported as New, those
 * only on compareTo as Remove, and those on both go to the parameter's own Compare; a changed
 * shield name is added last. Every item created here is at Info priority. The link's own name is
 * not compared, since AtomData already pairs links by it.
 */
using System.Configuration;
using System.Collections.Generic;

using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;

namespace MS.Services.Configuration.Shields {
	public class ShieldLinkData : NamedConfigurationElement, IMSComparable {
		private const string shieldProperty = "shield";
		private const string parametersProperty = "parameters";

		public ShieldLinkData() { }
		public ShieldLinkData(string name)	: base(name) { }

		/// <summary>
		/// Because the attribute is required, configuration loading fails when an entry omits it.
		/// </summary>
		[ConfigurationProperty(shieldProperty, IsRequired = true)]
		public string Shield {
			get { return (string)this[shieldProperty]; }
			set { this[shieldProperty] = value; }
		}

		[ConfigurationProperty(parametersProperty, IsRequired = false)]
		public NamedElementCollection<ShieldLinkParameterData> Parameters {
			get { return (NamedElementCollection<ShieldLinkParameterData>)this[parametersProperty]; }
		}

		#region IMSComparable Members

		/// <summary>
		/// Compares the specified compare to.
		/// </summary>
		/// <param name="data">The configuration object being compared to.</param>
		/// <param name="fields">The fields already registered.</param>
		/// <returns></returns>
		public List<MSCompareItem> Compare(object data, System.Collections.Generic.Stack<string> fields) {
			List<MSCompareItem> pdList = new List<MSCompareItem>();
			// A non-ShieldLinkData argument, including null, produces an empty list.
			if (data is ShieldLinkData) {
				ShieldLinkData compareTo = data as ShieldLinkData;
				this.Parameters.ForEach(delegate(ShieldLinkParameterData sourceShieldLinkParameterData) {
					string shieldLinkParameterDataName = sourceShieldLinkParameterData.Name;
					// The name stays pushed while the lookup and any item are made, so items carry
					// its path; the matching Pop keeps the stack balanced for the caller.
					fields.Push(shieldLinkParameterDataName);
					ShieldLinkParameterData targetShieldLinkParameterData = compareTo.Parameters.Get(shieldLinkParameterDataName);
					if (targetShieldLinkParameterData == null) {
						pdList.Add(new MSCompareItem(CompareType.ShieldLinkParameterData, CompareAction.New, ComparePriority.Info, fields));
					}
					fields.Pop();
				});
				compareTo.Parameters.ForEach(delegate(ShieldLinkParameterData targetShieldLinkParameterData) {
					string shieldLinkParameterDataName = targetShieldLinkParameterData.Name;
					fields.Push(shieldLinkParameterDataName);
					ShieldLinkParameterData sourceShieldLinkParameterData = this.Parameters.Get(shieldLinkParameterDataName);
					if (sourceShieldLinkParameterData == null) {
						pdList.Add(new MSCompareItem(CompareType.ShieldLinkParameterData, CompareAction.Remove, ComparePriority.Info, fields));
					} else {
						pdList.AddRange(sourceShieldLinkParameterData.Compare(targetShieldLinkParameterData, fields));
					}
					fields.Pop();
				});
				// String inequality is ordinal and case-sensitive, so "Auth" and "auth" count as
				// different shields; the item records compareTo's value before this one's.
				if (this.Shield != compareTo.Shield) {
					fields.Push(shieldProperty);
					pdList.Add(new MSCompareItem(CompareType.ShieldLinkData, ComparePriority.Info, fields, compareTo.Shield, this.Shield));
					fields.Pop();
				}
			}
			return pdList;
		}

		#endregion
	}
}
