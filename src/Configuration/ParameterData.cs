/*
 * Configuration element for one parameter: its name, default, type, size, precision, nullability,
 * direction, a mapping string and an optional collection of validators. MapTo gives the mapping
 * string parsed into a ParameterMapToData, which is built on first read and rebuilt whenever
 * MapToString is set. Compare reports differences from another ParameterData as MSCompareItem
 * entries. It walks the validators in both directions and then checks each scalar setting, with
 * the shared fields stack naming the path to each difference. An argument of any other type yields
 * an empty list.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace MS.Services.Configuration
{
	public class ParameterData : NamedConfigurationElement, IMSComparable
	{
		private const string parameterParamNameProperty = "parameterName";
		private const string parameterDefaultProperty = "default";
		private const string parameterTypeTypeProperty = "type";
		private const string parameterSizeProperty = "size";
		private const string parameterPrecisionProperty = "precision";
		private const string parameterIsNullableProperty = "isNullable";
		private const string parameterDirectionProperty = "direction";
		private const string parameterMapToProperty = "mapTo";
		private const string validatorsProperty = "validators";
		private const string descProperty = "desc";

		/// <summary>
		/// Cached parsed mapping; null until MapTo is first read or MapToString is set on this
		/// instance.
		/// </summary>
		private ParameterMapToData mapTo;

		/// <summary/>
		public ParameterData() {}

        /// <summary/>
        public ParameterData(string name) : base(name) {}

        /// <summary/>
        [ConfigurationProperty(parameterParamNameProperty, IsRequired = true)]
		public string ParameterName
		{
			get { return (string)this[parameterParamNameProperty]; }
			set { this[parameterParamNameProperty] = value; }
		}

		/// <summary/>
		[ConfigurationProperty(parameterDefaultProperty, IsRequired = true)]
		public string Default
		{
			get { return (string)this[parameterDefaultProperty]; }
			set { this[parameterDefaultProperty] = value; }
		}

		/// <summary/>
		[ConfigurationProperty(parameterTypeTypeProperty, IsRequired = true)]
		public ParameterTypeType Type
		{
			get { return (ParameterTypeType)this[parameterTypeTypeProperty]; }
			set { this[parameterTypeTypeProperty] = value; }
		}

		/// <summary/>
		[ConfigurationProperty(parameterSizeProperty, IsRequired = true)]
		public int Size
		{
			get { return (int)this[parameterSizeProperty]; }
			set { this[parameterSizeProperty] = value; }
		}

		/// <summary/>
		[ConfigurationProperty(parameterPrecisionProperty, IsRequired = true)]
		public int Precision
		{
			get { return (int)this[parameterPrecisionProperty]; }
			set { this[parameterPrecisionProperty] = value; }
		}

		/// <summary/>
		[ConfigurationProperty(parameterIsNullableProperty, IsRequired = true)]
		public bool IsNullable
		{
			get { return (bool)this[parameterIsNullableProperty]; }
			set { this[parameterIsNullableProperty] = value; }
		}

		/// <summary/>
		[ConfigurationProperty(parameterDirectionProperty, IsRequired = true)]
		public ParameterDirection Direction
		{
			get { return (ParameterDirection)this[parameterDirectionProperty]; }
			set { this[parameterDirectionProperty] = value; }
		}

		/// <summary/>
		[ConfigurationProperty(parameterMapToProperty, IsRequired = true)]
		public string MapToString
		{
			get { return (string)this[parameterMapToProperty];}
			set
			{
				this[parameterMapToProperty] = value;
				// Setting the string parses it at once, so MapTo never returns a mapping built
				// from an older value.
				mapTo = new ParameterMapToData(value);
			}
		}

		/// <summary/>
		public ParameterMapToData MapTo
		{
			get
			{
				// If the setter has not run on this instance, the mapping is parsed from the
				// stored string on first read and kept for later reads.
				if(mapTo == null)
					mapTo = new ParameterMapToData(MapToString);

				return mapTo;
			}
		}

		/// <summary/>
		[ConfigurationProperty(validatorsProperty, IsRequired=false)]
		public NameTypeConfigurationElementCollection<ValidatorData, ValidatorData> Validators
		{
			get { return((NameTypeConfigurationElementCollection<ValidatorData, ValidatorData>)this[validatorsProperty]); }
		}

		/// <summary/>
		[ConfigurationProperty(descProperty, IsRequired = false)]
		public string Description
		{
			get { return (string)this[descProperty]; }
			set { this[descProperty] = value; }
		}

        /// <summary/>
        public List<MSCompareItem> Compare(object data, Stack<string> fields)
        {
            // The list starts empty and stays empty when data is not a ParameterData.
            List<MSCompareItem> items = new List<MSCompareItem>();

            if (data is ParameterData)
            {
                ParameterData target = data as ParameterData;

                // Compares validators.
                this.Validators.ForEach((sourceValidatorData) =>
                {
                    // First pass: each validator of this element that the target lacks by name is
                    // reported as New with Warning priority, with the validator's name on the
                    // path.
                    string k = sourceValidatorData.Name;

                    fields.Push(k);

                    // Gets the corresponding validator item in the target.
                    ValidatorData targetValidatorData = target.Validators.Get(k);

                    // Validator is not implemented in the target.
                    if (targetValidatorData == null)
                        items.Add(new MSCompareItem(CompareType.ValidatorData, CompareAction.New, ComparePriority.Warning, fields));

                    fields.Pop();
                });

                // Compares validators.
                target.Validators.ForEach((targetValidatorData) =>
                {
                    // Second pass: each target validator missing here is reported as Remove, and
                    // validators present on both sides are compared in depth by their own Compare
                    // under the same pushed name. So a validator found only here gives one New
                    // item, and one found only in the target gives one Remove item.
                    string k = targetValidatorData.Name;

                    fields.Push(k);

                    // Gets the corresponding validator item in the source.
                    ValidatorData sourceValidatorData = this.Validators.Get(k);

                    // Validator is not implemented in the source.
                    if (sourceValidatorData == null)
                        items.Add(new MSCompareItem(CompareType.ValidatorData, CompareAction.Remove, ComparePriority.Warning, fields));
                    else
                        items.AddRange(sourceValidatorData.Compare(targetValidatorData, fields));

                    fields.Pop();
                });

                // Parameter name is different.
                if (this.ParameterName != target.ParameterName)
                {
                    // Name and precision changes rank Info, a nullability change ranks Blocking,
                    // and every other scalar change ranks Warning.
                    fields.Push(parameterParamNameProperty);
                    // Each item gets the target's value before this element's value.
                    items.Add(new MSCompareItem(CompareType.ParameterData, ComparePriority.Info, fields, target.ParameterName, this.ParameterName));
                    fields.Pop();
                }

                // Default value changed.
                if (this.Default != target.Default)
                {
                    fields.Push(parameterDefaultProperty);
                    items.Add(new MSCompareItem(CompareType.ParameterData, ComparePriority.Warning, fields, target.Default, this.Default));
                    fields.Pop();
                }

                // Type changed.
                if (this.Type != target.Type)
                {
                    fields.Push(parameterTypeTypeProperty);
                    // Enum values are recorded by their ToString names.
                    items.Add(new MSCompareItem(CompareType.ParameterData, ComparePriority.Warning, fields, target.Type.ToString(), this.Type.ToString()));
                    fields.Pop();
                }

                // Size changed.
                if (this.Size != target.Size)
                {
                    fields.Push(parameterSizeProperty);
                    items.Add(new MSCompareItem(CompareType.ParameterData, ComparePriority.Warning, fields, target.Size.ToString(), this.Size.ToString()));
                    fields.Pop();
                }

                // Precision changed.
                if (this.Precision != target.Precision)
                {
                    fields.Push(parameterPrecisionProperty);
                    items.Add(new MSCompareItem(CompareType.ParameterData, ComparePriority.Info, fields, target.Precision.ToString(), this.Precision.ToString()));
                    fields.Pop();
                }

                // Nullable changed.
                if (this.IsNullable != target.IsNullable)
                {
                    fields.Push(parameterIsNullableProperty);
                    // A nullability change is the only scalar difference here marked Blocking.
                    items.Add(new MSCompareItem(CompareType.ParameterData, ComparePriority.Blocking, fields, target.IsNullable.ToString(), this.IsNullable.ToString()));
                    fields.Pop();
                }

                // Direction changed.
                if (this.Direction != target.Direction)
                {
                    fields.Push(parameterDirectionProperty);
                    items.Add(new MSCompareItem(CompareType.ParameterData, ComparePriority.Warning, fields, target.Direction.ToString(), this.Direction.ToString()));
                    fields.Pop();
                }

                // MapTo changed.
                if (this.MapToString != target.MapToString)
                {
                    // Mappings are compared as raw strings, not as the parsed ParameterMapToData
                    // objects.
                    fields.Push(parameterMapToProperty);
                    items.Add(new MSCompareItem(CompareType.ParameterData, ComparePriority.Warning, fields, target.MapToString, this.MapToString));
                    fields.Pop();
                }
            }

            return items;
        }
	}
}
