using System;
using System.Collections.Generic;
using System.Configuration;
using System.Collections;

using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;

using MS.Services.Configuration.Shields;

namespace MS.Services.Configuration {
	/// <summary>
	/// One "atom", i.e. webapp-visible entry point, is implemented by a sequence of
	/// "generators", that produce an output, and/or "executors", that consume some
	/// input; this data pertains to the whole sequence of generators (output) in one atom, or executors (input).
	/// </summary>
	public class AtomData : NamedConfigurationElement, IMSComparable {
		private const string parametersProperty = "parameters";
		private const string generatorsProperty = "generators";
		private const string shieldsProperty = "shields";

		private const string categoryProperty = "category";
		private const string atomRequiresAuthenticationProperty = "requiresAuthentication";
		private const string atomAllowedRolesProperty = "allowedRoles";
		private const string oneWayProperty = "oneWay";
		private const string atomDescriptionProperty = "description";
		/// <summary>
		/// The configuration attribute name for ReturnDataSet is this literal, not "returnDataSet".
		/// A config file must use this exact key.
		/// </summary>
		private const string returnDataSetProperty = "detmnstc";
		private const string atomLoggingCategoryNameProperty = "loggingCategoryName";
		private const string executorNameProperty = "executorName";
		private const string executorsProperty = "executors";
		private const string cachingDataProperty = "cachingData";

		bool isWebService;
		bool webServiceScanned;
		string[] allowedRolesArray;

		/// <summary>
		/// Constructs a new, empty data structure.
		/// </summary>
		public AtomData() { }

		/// <summary>
		/// Constructs an atom data with the given name, and no parameters or generators.
		/// </summary>
		/// <param name="name">The name of the "macro".</param>
		public AtomData(string name) : base(name) {
			// Only this constructor sets ReturnDataSet to true. An atom built by the parameterless
			// constructor, for example when it is read from config, keeps whatever the
			// configuration system supplies.
			ReturnDataSet = true;
		}

		/// <summary>
		/// The parameters to this call.
		/// </summary>
		[ConfigurationProperty(parametersProperty, IsRequired = false)]
		public NamedElementCollection<ParameterData> Parameters {
			get {
				return (NamedElementCollection<ParameterData>)this[parametersProperty];
			}
		}

		/// <summary>
		/// The sequence of generator to apply to the data extracted for this atom.
		/// </summary>
		/// <value>The generators.</value>
		[ConfigurationProperty(generatorsProperty, IsRequired = false)]
		public NameTypeConfigurationElementCollection<GeneratorData, CustomGeneratorData> Generators {
			get {
				return (NameTypeConfigurationElementCollection<GeneratorData, CustomGeneratorData>)this[generatorsProperty];
			}
		}

		/// <summary>
		/// The sequence of shield objects to apply to the data extracted for this atom.
		/// </summary>
		[ConfigurationProperty(shieldsProperty, IsRequired = false)]
		public NamedElementCollection<ShieldLinkData> Shields {
			get {
				return (NamedElementCollection<ShieldLinkData>)this[shieldsProperty];
			}
		}

		/// <summary>
		/// The category of this atom.
		/// </summary>
		[ConfigurationProperty(categoryProperty, IsRequired = false, DefaultValue = "/")]
		public string Category {
			get {
				return (string)this[categoryProperty];
			}
			set {
				this[categoryProperty] = value;
			}
		}
		/// <summary>
		/// Is this implemented as a web service.
		/// </summary>
		public bool IsWebService {
			get {
				// The result is cached after the first read. Generators added or removed later are
				// not reflected until a new instance is created.
				if (!webServiceScanned) {
					isWebService = Generators.Contains(MS.Services.Properties.Resources.WebServiceGenerator);
					webServiceScanned = true;
				}
				return isWebService;
			}
		}

		/// <summary>
		/// Is this atom needs authentication.
		/// </summary>
		[ConfigurationProperty(atomRequiresAuthenticationProperty, IsRequired = true)]
		public bool RequiresAuthentication {
			get {
				return (bool)this[atomRequiresAuthenticationProperty];
			}
			set {
				this[atomRequiresAuthenticationProperty] = value;
			}
		}

		/// <summary>
		/// A comma-separated list of the roles atom works with.
		/// </summary>
		[ConfigurationProperty(atomAllowedRolesProperty, IsRequired = false)]
		public string AllowedRoles {
			get {
				return (string)this[atomAllowedRolesProperty];
			}
			set {
				this[atomAllowedRolesProperty] = value;
			}
		}

		/// <summary>
		/// The array of the roles atom works with.
		/// </summary>
		public string[] AllowedRolesArray {
			get {
				// A null AllowedRoles gives a new empty array on every read and is never cached.
				// An empty string instead gives one empty entry, because Split returns a single
				// element.
				if (AllowedRoles != null) {
					if (allowedRolesArray == null) {
						// The array is split and trimmed once, then cached. For example, "admin,
						// user ,guest" becomes "admin", "user", "guest". Later changes to
						// AllowedRoles are not seen, and callers share the cached array.
						allowedRolesArray = AllowedRoles.Split(',');
						for (int i = 0; i < allowedRolesArray.Length; i++) {
							allowedRolesArray[i] = allowedRolesArray[i].Trim();
						}
					}
					return allowedRolesArray;
				}
				return new string[0];
			}
		}


		/// <summary>
		/// Is it one-way only (i.e., doesn't return output to the caller).
		/// </summary>
		[ConfigurationProperty(oneWayProperty, IsRequired = true)]
		public bool OneWay {
			get {
				return (bool)this[oneWayProperty];
			}
			set {
				this[oneWayProperty] = value;
			}
		}

		/// <summary>
		/// The textual description of the atom.
		/// </summary>
		[ConfigurationProperty(atomDescriptionProperty, IsRequired = false)]
		public string Description {
			get {
				return (string)this[atomDescriptionProperty];
			}
			set {
				this[atomDescriptionProperty] = value;
			}
		}

		/// <summary>
		/// Is this atom returns a deterministic dataset.
		/// </summary>
		[ConfigurationProperty(returnDataSetProperty, IsRequired = false)]
		public bool ReturnDataSet {
			get {
				return (bool)this[returnDataSetProperty];
			}
			set {
				this[returnDataSetProperty] = value;
			}
		}


		/// <summary>
		/// Gets or sets the name of the Logging category.
		/// </summary>
		/// <value>The name of the Logging category.</value>
		[ConfigurationProperty(atomLoggingCategoryNameProperty, IsRequired = false)]
		public string LoggingCategoryName {
			get {
				return (string)this[atomLoggingCategoryNameProperty];
			}
			set {
				this[atomLoggingCategoryNameProperty] = value;
			}
		}

		/// <summary>
		/// The executor name of the atom
		/// </summary>
		[ConfigurationProperty(executorNameProperty, IsRequired = false)]
		public string ExecutorName {
			get {
				return (string)this[executorNameProperty];
			}
			set {
				this[executorNameProperty] = value;
			}
		}

		/// <summary>
		/// The executors of the atom.
		/// </summary>
		[ConfigurationProperty(executorsProperty, IsRequired = false)]
		public NameTypeConfigurationElementCollection<ExecutorData, ExecutorData> Executors {
			get {
				return (NameTypeConfigurationElementCollection<ExecutorData, ExecutorData>)this[executorsProperty];
			}
		}

		/// <summary>
		/// Gets the executor data for the atom configuration, identified by the <see cref="ExecutorName" />property value.
		/// </summary>
		/// <value>The executor data for the atom.</value>
		public ExecutorData ExecutorData {
			get {
				// A null or empty ExecutorName gives null without looking anything up. Otherwise
				// the result is whatever Executors.Get returns for that name.
				if (String.IsNullOrEmpty(ExecutorName)) return null;
				return Executors.Get(ExecutorName);
			}
		}


		/// <summary>
		/// Determines whether an atom accepts any input parameters.
		/// </summary>
		/// <returns></returns>
		public bool HasInputParameters() {
			// This loop visits every parameter even after a match, so its cost grows with the
			// parameter count. The result is the same as stopping at the first In or InputOutput
			// parameter.
			bool hasInput = false;
			foreach (ParameterData parameter in Parameters) {
				if (parameter.Direction == ParameterDirection.Input || parameter.Direction == ParameterDirection.InputOutput) {
					hasInput = true;
				}
			}
			return hasInput;
		}

		/// <summary>
		/// Determines whether an automatically parsed atom provides any output parameters.
		/// </summary>
		/// <returns></returns>
		public bool HasOutputParameters() {
			bool hasOutput = false;
			foreach (ParameterData parameter in Parameters) {
				// Return counts as output here, so an atom whose only parameter is a return value
				// still reports that it has output.
				if (parameter.Direction == ParameterDirection.Output || parameter.Direction == ParameterDirection.InputOutput || parameter.Direction == ParameterDirection.Return) {
					hasOutput = true;
					break;
				}
			}
			return hasOutput;
		}

        /// <summary>
        /// The caching time for the atom
        /// </summary>
        [ConfigurationProperty(cachingDataProperty, IsRequired = false)]
        public AtomCachingData CachingData
        {
            get
            {
                return (AtomCachingData)this[cachingDataProperty];
            }
            set
            {
                this[cachingDataProperty] = value;
            }
        }

		#region IMSComparable Members

		/// <summary>
		/// Compares the specified compare to.
		/// </summary>
		/// <param name="data">The configuration object being compared to.</param>
		/// <param name="fields">The fields already registered.</param>
		/// <returns></returns>
		public List<MSCompareItem> Compare(object data, System.Collections.Generic.Stack<string> fields) {
			// The comparison is directional. Items present here but missing from the target are
			// reported as New, and items present only in the target are reported as Remove. Each
			// pushed name must be popped, because the stack carries the path for nested items. A
			// non-AtomData argument gives an empty list.
			List<MSCompareItem> pdList = new List<MSCompareItem>();
			if (data is AtomData) {
				AtomData compareTo = data as AtomData;
				this.Generators.ForEach(delegate(GeneratorData sourceGeneratorData) {
					string generatorDataName = sourceGeneratorData.Name;
					fields.Push(generatorDataName);
					GeneratorData targetGeneratorData = compareTo.Generators.Get(generatorDataName);
					if (targetGeneratorData == null) {
						pdList.Add(new MSCompareItem(CompareType.GeneratorData, CompareAction.New, ComparePriority.Warning, fields));
					}
					fields.Pop();
				});
				compareTo.Generators.ForEach(delegate(GeneratorData targetGeneratorData) {
					string sourceGeneratorDataName = targetGeneratorData.Name;
					fields.Push(sourceGeneratorDataName);
					GeneratorData sourceGeneratorData = this.Generators.Get(sourceGeneratorDataName);
					if (sourceGeneratorData == null) {
						pdList.Add(new MSCompareItem(CompareType.GeneratorData, CompareAction.Remove, ComparePriority.Warning, fields));
					} else {
						// Nested comparison happens only in the second pass, over target items, so
						// each pair that exists on both sides is compared once.
						pdList.AddRange(sourceGeneratorData.Compare(targetGeneratorData, fields));
					}
					fields.Pop();
				});
				this.Shields.ForEach(delegate(ShieldLinkData sourceShieldLinkData) {
					string shieldLinkDataName = sourceShieldLinkData.Name;
					fields.Push(shieldLinkDataName);
					ShieldLinkData targetShieldLinkData = compareTo.Shields.Get(shieldLinkDataName);
					if (targetShieldLinkData == null) {
						pdList.Add(new MSCompareItem(CompareType.ShieldLinkData, CompareAction.New, ComparePriority.Warning, fields));
					}
					fields.Pop();
				});
				compareTo.Shields.ForEach(delegate(ShieldLinkData targetShieldLinkData) {
					string shieldLinkDataName = targetShieldLinkData.Name;
					fields.Push(shieldLinkDataName);
					ShieldLinkData sourceShieldLinkData = this.Shields.Get(shieldLinkDataName);
					if (sourceShieldLinkData == null) {
						pdList.Add(new MSCompareItem(CompareType.ShieldLinkData, CompareAction.Remove, ComparePriority.Warning, fields));
					} else {
						pdList.AddRange(sourceShieldLinkData.Compare(targetShieldLinkData, fields));
					}
					fields.Pop();
				});
				this.Parameters.ForEach(delegate(ParameterData sourceParameterData) {
					string parameterDataName = sourceParameterData.Name;
					fields.Push(parameterDataName);
					ParameterData targetParameterData = compareTo.Parameters.Get(parameterDataName);
					if (targetParameterData == null) {
						// Adding or removing a parameter is Blocking, while generator and shield
						// changes are only Warning.
						pdList.Add(new MSCompareItem(CompareType.ParameterData, CompareAction.New, ComparePriority.Blocking, fields));
					}
					fields.Pop();
				});
				compareTo.Parameters.ForEach(delegate(ParameterData targetParameterData) {
					string parameterDataName = targetParameterData.Name;
					fields.Push(parameterDataName);
					ParameterData sourceParameterData = Parameters.Get(parameterDataName);
					if (sourceParameterData == null) {
						pdList.Add(new MSCompareItem(CompareType.ParameterData, CompareAction.Remove, ComparePriority.Blocking, fields));
					} else {
						pdList.AddRange(sourceParameterData.Compare(targetParameterData, fields));
					}
					fields.Pop();
				});
				// The comparison is skipped only when both sides are empty, so adding or removing
				// caching data is still reported.
				if (!this.CachingData.IsEmpty() || !compareTo.CachingData.IsEmpty()) {
					pdList.AddRange(this.CachingData.Compare(compareTo.CachingData, fields));
				}
				if (this.ExecutorName != compareTo.ExecutorName) {
					fields.Push(executorNameProperty);
					// Each changed scalar property is reported under its config attribute name,
					// with the target value first and this value second.
					pdList.Add(new MSCompareItem(CompareType.AtomData, ComparePriority.Info, fields, compareTo.ExecutorName, this.ExecutorName));
					fields.Pop();
				}
				if (this.LoggingCategoryName != compareTo.LoggingCategoryName) {
					fields.Push(atomLoggingCategoryNameProperty);
					pdList.Add(new MSCompareItem(CompareType.AtomData, ComparePriority.Info, fields, compareTo.LoggingCategoryName, this.LoggingCategoryName));
					fields.Pop();
				}
				if (this.ReturnDataSet != compareTo.ReturnDataSet) {
					fields.Push(returnDataSetProperty);
					pdList.Add(new MSCompareItem(CompareType.AtomData, ComparePriority.Info, fields, compareTo.ReturnDataSet.ToString(), this.ReturnDataSet.ToString()));
					fields.Pop();
				}
				if (this.Description != compareTo.Description) {
					fields.Push(atomDescriptionProperty);
					pdList.Add(new MSCompareItem(CompareType.AtomData, ComparePriority.Info, fields, compareTo.Description, this.Description));
					fields.Pop();
				}
				if (this.OneWay != compareTo.OneWay) {
					fields.Push(oneWayProperty);
					pdList.Add(new MSCompareItem(CompareType.AtomData, ComparePriority.Warning, fields, compareTo.OneWay.ToString(), this.OneWay.ToString()));
					fields.Pop();
				}
				// This compares the raw strings, so a change in spacing or order alone, such as
				// "a,b" against "b, a", is reported as Blocking.
				if (this.AllowedRoles != compareTo.AllowedRoles) {
					fields.Push(atomAllowedRolesProperty);
					pdList.Add(new MSCompareItem(CompareType.AtomData, ComparePriority.Blocking, fields, compareTo.AllowedRoles, this.AllowedRoles));
					fields.Pop();
				}
				if (this.RequiresAuthentication != compareTo.RequiresAuthentication) {
					fields.Push(atomRequiresAuthenticationProperty);
					pdList.Add(new MSCompareItem(CompareType.AtomData, ComparePriority.Blocking, fields, compareTo.RequiresAuthentication.ToString(), this.RequiresAuthentication.ToString()));
					fields.Pop();
				}
			}
			return pdList;
		}

		#endregion
	}


}
