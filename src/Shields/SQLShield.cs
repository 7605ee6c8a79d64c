/*
 * Shield that runs a configured SQL text against a named database, binding each incoming
 * name-value pair as a parameter. The request passes only when the first column of the first row
 * is a non-zero integer. No row or a zero raises a ShieldException that names the shield and the
 * atom, and other database failures are wrapped in a ShieldException too.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Data;
using MS.Services.Configuration.Shields;

namespace MS.Services.Shields
{
	[ConfigurationElementType(typeof(SQLShieldData))]
	public class SQLShield : BaseShield
	{
		private string sql;
		private string connectionStringName;

		private SQLShieldData data;

		public SQLShield(ShieldData shieldData) 
		{
			data = shieldData as SQLShieldData;
			
			if(!String.IsNullOrEmpty(data.SQLStatement))
				sql = data.SQLStatement;

			if(!String.IsNullOrEmpty(data.ConnectionStringName))
				connectionStringName = data.ConnectionStringName;
		}

		public override NamedElementCollection<MS.Services.Configuration.ShieldParameterData> Parameters
		{
			get { return data.Parameters; }
		}

		public override void Protect(string[][] Parameters, string serviceName, string atomName, string shieldName, string cacheName, IBriteZaContext context)
		{
			Database database = DatabaseFactory.CreateDatabase(connectionStringName);
			DbCommand command = database.GetSqlStringCommand(sql);
			command.CommandType = CommandType.Text;
			DbParameter param;

			// Each inner array holds a parameter name at index 0 and its value at index 1; values
			// are bound as strings.
			foreach(string[] list in Parameters)
			{
				param = command.CreateParameter();
				param.ParameterName = list[0];
				param.Value = list[1];

				command.Parameters.Add(param);
			}

			try
			{
				using(IDataReader reader = database.ExecuteReader(command))
				{
					if(reader.Read())
					{
						// Only zero blocks the request; any other integer, such as 1 or -1, lets
						// it pass.
						if(reader.GetInt32(0) == 0)
							throw new ShieldException(string.Format(MS.Services.Properties.Resources.ShieldException, shieldName, atomName), new Exception(shieldName + " Shield returned FALSE!"));
					}
					else
					{
						throw new ShieldException(string.Format(MS.Services.Properties.Resources.ShieldException, shieldName, atomName), new Exception(shieldName + " Shield didn't return any rows."));
					}
				}
			}
			catch(ShieldException)
			{
				// Shield failures are rethrown unchanged so that the general catch below does not
				// wrap them a second time.
				throw;
			}
			catch(Exception ex)
			{
				throw new ShieldException(shieldName + ": Database Operation Failed On SQLShield! ", ex);
			}	
		}	
	}
}
