/*
 * Configuration element for a validator that needs two required attributes: a connection-string
 * name and a SQL statement. Its Compare starts from the base class's differences and then appends
 * one Warning item for each of these two attributes that differs from the other element.
 */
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

		private const string connectionStringNameProperty = "connectionStringName";
		private const string sqlStatementProperty = "sql";

        #endregion

        #region Constructors

		public	SQLValidatorData()
			{
			}

        /// <summary>
        /// Records SQLValidator as the element's type, for elements created in code.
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

		[ConfigurationPropertyAttribute(sqlStatementProperty, IsRequired=true)]
		public string SQLStatement
		{
            get { return ((string)(base[sqlStatementProperty])); }
			set { base[sqlStatementProperty] = value; }
		}

        #endregion

        #region IMSComparable Members

        /// <summary>
        /// Items from the base comparison come first. Each new item carries the other element's
        /// value before this one's, and the attribute name sits on top of fields only while the
        /// item is built. Strings are compared ordinally, so a change of letter case or spacing in
        /// the SQL counts as a difference.
        /// </summary>
        public override List<MSCompareItem> Compare(object data, Stack<string> fields)
        {
            var items = base.Compare(data, fields);
            var target = data as SQLValidatorData;
            if (ConnectionStringName != target.ConnectionStringName)
            {
                fields.Push(connectionStringNameProperty);
                items.Add(new MSCompareItem(CompareType.ValidatorData, ComparePriority.Warning, fields, target.ConnectionStringName, ConnectionStringName));
                fields.Pop();
            }

            if (SQLStatement != target.SQLStatement)
            {
                fields.Push(sqlStatementProperty);
                items.Add(new MSCompareItem(CompareType.ValidatorData, ComparePriority.Warning, fields, target.SQLStatement, SQLStatement));
                fields.Pop();
            }

            return items;
        }

        #endregion
    }
}
