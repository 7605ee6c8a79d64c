/*
 * Maps a validator's configuration element with two required settings, a connection string name
 * and a stored procedure name, and builds a DatabaseValidator from it. The Assembler attribute
 * sends construction to DatabaseValidatorAssembler, which casts the element and passes the whole
 * element to the validator's constructor. Compare extends the base comparison by reporting each of
 * these two settings that differs from another instance, both at Warning priority.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using MS.Services.Properties;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;
using MS.Services.Configuration;
using MS.Services.Validators;

namespace MS.Services.Configuration
{
    /// <summary>
    /// The attribute names the assembler class that turns this element into an IValidator.
    /// </summary>
    [Assembler(typeof(DatabaseValidatorAssembler))]
    public class DatabaseValidatorData : ValidatorData, IMSComparable
    {
        /// <summary>
        /// Config file attribute connectionStringName.
        /// </summary>
        const string connectionStringNameProperty = "connectionStringName";

        /// <summary>
        /// Config file attribute storedProcedureName.
        /// </summary>
        const string storedProcedureNameProperty = "storedProcedureName";

        public DatabaseValidatorData()
        {
        }

        /// <summary>
        /// Passes DatabaseValidator as the validator type the base records for this named element.
        /// </summary>
        public DatabaseValidatorData(string name)
            : base(name, typeof(DatabaseValidator))
        {
        }

        /// <summary>
        /// Configured connection string name.
        /// </summary>
        [ConfigurationProperty(connectionStringNameProperty, IsRequired = true)]
        public string ConnectionStringName
        {
            get
            {
                // Values are kept in the base element's property bag under the attribute name, so
                // the constant must match the config file attribute exactly.
                return (string)this[connectionStringNameProperty];
            }
            set
            {
                this[connectionStringNameProperty] = value;
            }
        }

        [ConfigurationProperty(storedProcedureNameProperty, IsRequired = true)]
        public string StoredProcedureName
        {
            get
            {
                return (string)this[storedProcedureNameProperty];
            }
            set
            {
                this[storedProcedureNameProperty] = value;
            }
        }

        /// <summary>
        /// Compare this validator to another
        /// </summary>
        public override List<MSCompareItem> Compare(Object data, Stack<string> fields)
        {
            // Base differences come first, then this type's two settings. The caller must pass a
            // DatabaseValidatorData, because as yields null for any other type.
            List<MSCompareItem> retList = base.Compare(data, fields);
            DatabaseValidatorData castedData = data as DatabaseValidatorData;

            if (ConnectionStringName != castedData.ConnectionStringName)
            {
                // The attribute name is on the path only while the item is built. The pop
                // afterwards returns the stack to the caller's depth for the next check and on
                // return.
                fields.Push(connectionStringNameProperty);
                // The other instance's value goes in the slot before this instance's value, the
                // same order used for every item here.
                retList.Add(new MSCompareItem(CompareType.ValidatorData, ComparePriority.Warning,
                    fields, castedData.ConnectionStringName, ConnectionStringName));
                fields.Pop();
            }
            if (StoredProcedureName != castedData.StoredProcedureName)
            {
                fields.Push(storedProcedureNameProperty);
                retList.Add(new MSCompareItem(CompareType.ValidatorData, ComparePriority.Warning,
                    fields, castedData.StoredProcedureName, StoredProcedureName));
                fields.Pop();
            }

            return retList;
        }
    }

    /// <summary>
    /// The configuration framework uses this class for elements whose Assembler attribute points to
    /// it.
    /// </summary>
    public class DatabaseValidatorAssembler : IAssembler<IValidator, ValidatorData>	
	{
		/// <summary>
		/// Assemble.
		/// </summary>
		public IValidator Assemble(IBuilderContext context, ValidatorData objectConfiguration,
			IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
		{
			// The direct cast throws InvalidCastException if it is given any other ValidatorData
			// subtype.
			DatabaseValidatorData castedObjectConfiguration = (DatabaseValidatorData)objectConfiguration;
			return new DatabaseValidator(castedObjectConfiguration);
		}
	}
}
