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
		private const string sqlStatementProperty = "sql";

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

		[ConfigurationPropertyAttribute(sqlStatementProperty, IsRequired=true)]
		public string SQLStatement
		{
            get { return ((string)(base[sqlStatementProperty])); }
			set { base[sqlStatementProperty] = value; }
		}

        #endregion

        #region IMSComparable Members

        /// <summary>
        /// Adds connection-string and statement differences to whatever the base comparison
        /// reports, all at Info priority.
        /// </summary>
        public override List<MSCompareItem> Compare(object data, Stack<string> fields)
        {
            var items = base.Compare(data, fields);
            var target = data as SQLShieldData;
            // A shield of another type, or none, has only the base comparison.
            if (target == null)
                return items;
            // target is the other side of the comparison; its value goes in first and this instance's
            // second in each item.
            if (ConnectionStringName != target.ConnectionStringName)
            {
                // The property name is pushed only while the item is built, so each item records
                // its full path and the stack is left unchanged for the caller.
                fields.Push(connectionStringNameProperty);
                items.Add(new MSCompareItem(CompareType.ShieldData, ComparePriority.Info, fields, target.ConnectionStringName, ConnectionStringName));
                fields.Pop();
            }

            if (SQLStatement != target.SQLStatement)
            {
                fields.Push(sqlStatementProperty);
                items.Add(new MSCompareItem(CompareType.ShieldData, ComparePriority.Info, fields, target.SQLStatement, SQLStatement));
                fields.Pop();
            }

            return items;
        }

        #endregion
    }
}
