/*
 * Configuration for a shield backed by a stored procedure, naming the connection string and the
 * procedure, both required. Its Compare extends the base shield comparison with these two
 * attributes, so the result lists the base differences first and then its own.
 */
using System.Collections.Generic;
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.Practices.ObjectBuilder2;

namespace MS.Services.Configuration.Shields
{
    [Assembler(typeof(DatabaseShieldAssembler))]
    public class DatabaseShieldData : ShieldData, IMSComparable
    {
        /// <summary>
        /// These keys are the attribute names in the configuration file and the path entries that
        /// Compare pushes.
        /// </summary>
        const string connectionStringNameProperty = "connectionStringName";
        const string storedProcedureNameProperty = "spName";

        public DatabaseShieldData() 
        {
        }

        public DatabaseShieldData(string name)
            : base(name, typeof(MS.Services.Shields.DatabaseShield))
        {
        }

        [ConfigurationProperty(connectionStringNameProperty, IsRequired = true)]
        public string ConnectionStringName
        {
            get { return (string)base[connectionStringNameProperty]; }
            set { base[connectionStringNameProperty] = value; }
        }

        [ConfigurationProperty(storedProcedureNameProperty, IsRequired = true)]
        public string StoredProcedureName
        {
            get { return (string)base[storedProcedureNameProperty]; }
            set { base[storedProcedureNameProperty] = value; }
        }

        #region IMSComparable Members

        /// <summary>
        /// Strings are compared with !=, which is ordinal and case-sensitive, so "dbo.Check" and
        /// "DBO.CHECK" count as different. Each item records the target's value first and this
        /// element's value second, under a path that ends in the attribute's key.
        /// </summary>
        public override List<MSCompareItem> Compare(object data, Stack<string> fields)
        {
            List<MSCompareItem> ret = base.Compare(data, fields);
            DatabaseShieldData target = data as DatabaseShieldData;
            // A shield of another type, or none, has only the base comparison.
            if (target == null)
                return ret;

            if (this.ConnectionStringName != target.ConnectionStringName)
            {
                // Pushing the key before building the item and popping it afterwards keeps the
                // shared path stack balanced for the caller.
                fields.Push(connectionStringNameProperty);
                ret.Add(new MSCompareItem(CompareType.ShieldData, ComparePriority.Info, fields,
                    target.ConnectionStringName, this.ConnectionStringName));
                fields.Pop();
            }
            if (this.StoredProcedureName != target.StoredProcedureName)
            {
                fields.Push(storedProcedureNameProperty);
                ret.Add(new MSCompareItem(CompareType.ShieldData, ComparePriority.Info, fields,
                    target.StoredProcedureName, this.StoredProcedureName));
                fields.Pop();
            }
            return ret;
        }

        #endregion
    }
}
