using System.Collections.Generic;
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder; 
using Microsoft.Practices.ObjectBuilder2;
using MS.Services.Validators;

namespace MS.Services.Configuration
{
	// class for holding the configuration data
	// this is the definition of the element in the app.config.
	[AssemblerAttribute(typeof(SQLValidatorAssembler))]
    public class SQLValidatorData : ValidatorData, IMSComparable
    {
        #region Stucture

		/// <summary>
		/// Config attribute names, also used as the field paths in Compare.
		/// </summary>
		private const string connectionStringNameProperty = "connectionStringName";
		private const string storedProcedureNameProperty = "sql";

        #endregion

        #region Constructors

		/// <summary>
		/// Parameterless constructor for the configuration system, which fills the properties from
		/// the config element.
		/// </summary>
		public	SQLValidatorData()
			{
			}

        /// <summary>
        /// Binds this data to SQLValidator as the runtime type.
        /// </summary>
        public SQLValidatorData(string name)
            : base(name, typeof(SQLValidator))
			{
			}

        #endregion

        #region Properties


		[ConfigurationPropertyAttribute(connectionStringNameProperty, IsRequired=true)]
		public string ConnectionStringName
		{
			get { return ((string)(base[connectionStringNameProperty])); }
			set { base[connectionStringNameProperty] = value; }
		}

		[ConfigurationPropertyAttribute(storedProcedureNameProperty, IsRequired=true)]
		public string SQLStatement
		{
            get { return ((string)(base[storedProcedureNameProperty])); }
			set { base[storedProcedureNameProperty] = value; }
		}

        #endregion

        #region IMSComparable Members

        /// <summary>
        /// Unlike the matching shield data, differences here are reported at Warning priority.
        /// </summary>
        public override List<MSCompareItem> Compare(object data, Stack<string> fields)
        {
            var top = base.Compare(data, fields);
            var wsd = data as SQLValidatorData;
            // The other side's value goes in first and this instance's second in each item.
            if (ConnectionStringName != wsd.ConnectionStringName)
            {
                // The property name is pushed only for the duration of the item, leaving the
                // caller's path stack unchanged.
                fields.Push(connectionStringNameProperty);
                top.Add(new MSCompareItem(CompareType.ValidatorData, ComparePriority.Warning, fields, wsd.ConnectionStringName, ConnectionStringName));
                fields.Pop();
            }

            if (SQLStatement != wsd.SQLStatement)
            {
                fields.Push(storedProcedureNameProperty);
                top.Add(new MSCompareItem(CompareType.ValidatorData, ComparePriority.Warning, fields, wsd.SQLStatement, SQLStatement));
                fields.Pop();
            }

            return top;
        }

        #endregion
    }
}
