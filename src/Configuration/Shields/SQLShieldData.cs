using System.Collections.Generic;
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder; 
using Microsoft.Practices.ObjectBuilder2;
using MS.Services.Shields;

namespace MS.Services.Configuration.Shields
{
	// class for holding the configuration data
	// this is the definition of the element in the app.config.
	[AssemblerAttribute(typeof(SQLShieldAssembler))]
	public class SQLShieldData : ShieldData, IMSComparable
    {
        #region Stucture

		/// <summary>
		/// Attribute names in the config element; Compare also pushes them as field paths, so
		/// renaming one changes both the config schema and the reported paths.
		/// </summary>
		private const string connectionStringNameProperty = "connectionStringName";
		private const string storedProcedureNameProperty = "sql";

        #endregion

        #region Constructors

		/// <summary>
		/// Parameterless constructor for the configuration system, which fills the properties from
		/// the config element.
		/// </summary>
		public	SQLShieldData()
			{
			}

        /// <summary>
        /// Binds this data to SQLShield as the runtime type recorded in the element.
        /// </summary>
        public SQLShieldData(string name)
            : base(name, typeof(SQLShield))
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
        /// Adds connection-string and statement differences to whatever the base comparison
        /// reports, all at Info priority.
        /// </summary>
        public override List<MSCompareItem> Compare(object data, Stack<string> fields)
        {
            var top = base.Compare(data, fields);
            var wsd = data as SQLShieldData;
            // A shield of another type, or none, has only the base comparison.
            if (wsd == null)
                return top;
            // wsd is the other side of the comparison; its value goes in first and this instance's
            // second in each item.
            if (ConnectionStringName != wsd.ConnectionStringName)
            {
                // The property name is pushed only while the item is built, so each item records
                // its full path and the stack is left unchanged for the caller.
                fields.Push(connectionStringNameProperty);
                top.Add(new MSCompareItem(CompareType.ShieldData, ComparePriority.Info, fields, wsd.ConnectionStringName, ConnectionStringName));
                fields.Pop();
            }

            if (SQLStatement != wsd.SQLStatement)
            {
                fields.Push(storedProcedureNameProperty);
                top.Add(new MSCompareItem(CompareType.ShieldData, ComparePriority.Info, fields, wsd.SQLStatement, SQLStatement));
                fields.Pop();
            }

            return top;
        }

        #endregion
    }
}
