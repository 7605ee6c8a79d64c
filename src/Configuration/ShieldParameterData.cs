/*
 * Configuration element describing one shield parameter: its name, default, type, size, precision
 * and nullability, each a required attribute. Compare reports how this element differs from
 * another one, adding items while it briefly pushes the differing attribute's key onto the shared
 * field path stack.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace MS.Services.Configuration
{
    public class ShieldParameterData : NamedConfigurationElement, IMSComparable
    {
        const string parameterParamNameProperty = "parameterName";
        const string parameterDefaultProperty = "default";
        const string parameterTypeTypeProperty = "type";
        const string parameterSizeProperty = "size";
        const string parameterPrecisionProperty = "precision";
        const string parameterIsNullableProperty = "isNullable";

        public ShieldParameterData()
            : base()
        {
        }

        public ShieldParameterData(string name)
            : base(name)
        {            
        }

        /// <summary>
        /// Every setter stores into the base element's property bag under its constant key and
        /// every getter casts back, so the key strings are the attribute names in the configuration
        /// file.
        /// </summary>
        [ConfigurationProperty(parameterParamNameProperty, IsRequired = true)]
        public string ParameterName
        {
            get { return (string)base[parameterParamNameProperty]; }
            set { base[parameterParamNameProperty] = value; }
        }

        [ConfigurationProperty(parameterDefaultProperty, IsRequired = true)]
        public string Default
        {
            get { return (string)base[parameterDefaultProperty]; }
            set { base[parameterDefaultProperty] = value; }
        }

        [ConfigurationProperty(parameterTypeTypeProperty, IsRequired = true)]
        public ParameterTypeType Type
        {
            get { return (ParameterTypeType)base[parameterTypeTypeProperty]; }
            set { base[parameterTypeTypeProperty] = value; }
        }

        [ConfigurationProperty(parameterSizeProperty, IsRequired = true)]
        public int Size
        {
            get { return (int)base[parameterSizeProperty]; }
            set { base[parameterSizeProperty] = value; }
        }

        [ConfigurationProperty(parameterPrecisionProperty, IsRequired = true)]
        public int Precision
        {
            get { return (int)base[parameterPrecisionProperty]; }
            set { base[parameterPrecisionProperty] = value; }
        }

        [ConfigurationProperty(parameterIsNullableProperty, IsRequired = true)]
        public bool IsNullable
        {
            get { return (bool)base[parameterIsNullableProperty]; }
            set { base[parameterIsNullableProperty] = value; }
        }

        #region IMSComparable Members

        /// <summary>
        /// Returns an empty list when data is null or not a ShieldParameterData. Only ParameterName
        /// is compared. For example, with this name "id" and target "userId", one item is added
        /// whose path ends in "parameterName", holding "userId" first and then "id".
        /// </summary>
        public List<MSCompareItem> Compare(object data, Stack<string> fields)
        {
            List<MSCompareItem> items = new List<MSCompareItem>();
            if (data is ShieldParameterData)
            {
                ShieldParameterData target = data as ShieldParameterData;
                if (this.ParameterName != target.ParameterName)
                {
                    // The push and the matching pop leave the stack as the caller passed it, so
                    // the caller can reuse it for sibling fields.
                    fields.Push(parameterParamNameProperty);
                    items.Add(new MSCompareItem(CompareType.ShieldParameterData, ComparePriority.Info, fields,
                        target.ParameterName, this.ParameterName));
                    fields.Pop();
                }
            }
            return items;
        }

        #endregion
    }
}
