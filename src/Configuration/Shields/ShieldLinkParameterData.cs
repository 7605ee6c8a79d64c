/*
 * Configuration element for a shield link parameter, holding an optional mapping type under
 * "pType" and an optional value. Compare lists the differences from another element of the same
 * type, one item per differing attribute, with the attribute key as the last path entry.
 */
using System.Collections.Generic;
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace MS.Services.Configuration.Shields
{
    public class ShieldLinkParameterData : NamedConfigurationElement, IMSComparable
    {
        const string parameterParamTypeProperty = "pType";
        const string valueProperty = "value";

        public ShieldLinkParameterData()
            : base()
        {
        }

        public ShieldLinkParameterData(string name) : base(name)
        {            
        }


        [ConfigurationProperty(parameterParamTypeProperty, IsRequired = false)]
        public ShieldParameterMapToType ParameterMappingType
        {
            get { return (ShieldParameterMapToType)base[parameterParamTypeProperty]; }
            set { base[parameterParamTypeProperty] = value; }
        }

        [ConfigurationProperty(valueProperty, IsRequired = false)]
        public string Value
        {
            get { return (string)base[valueProperty]; }
            set { base[valueProperty] = value; }
        }

        #region IMSComparable Members

        /// <summary>
        /// Data of any other type, or null, yields an empty list. Both attributes can differ at
        /// once, which gives two items with the mapping type first.
        /// </summary>
        public List<MSCompareItem> Compare(object data, Stack<string> fields)
        {
            List<MSCompareItem> ret = new List<MSCompareItem>();
            if (data is ShieldLinkParameterData) 
            {
                ShieldLinkParameterData target = data as ShieldLinkParameterData;

                if( this.ParameterMappingType != target.ParameterMappingType )
                {
                    fields.Push( parameterParamTypeProperty );
                    // Enum values are recorded by their ToString names, so items carry text, the
                    // same as in the Value comparison.
                    ret.Add( new MSCompareItem( CompareType.ShieldLinkParameterData, ComparePriority.Info, fields,
                        target.ParameterMappingType.ToString(), this.ParameterMappingType.ToString() ) );
                    fields.Pop();
                }

                if( this.Value != target.Value )
                {
                    // The target's value goes first and this element's second, the same order as
                    // in the other Compare methods.
                    fields.Push( valueProperty );
                    ret.Add( new MSCompareItem( CompareType.ShieldLinkParameterData, ComparePriority.Info, fields,
                        target.Value, this.Value ) );
                    fields.Pop();
                }
            }
            
            return ret;
        }

        #endregion
    }
}
