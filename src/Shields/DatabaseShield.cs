using System;
using System.Data;
using MS.Services.Configuration;
using MS.Services.Configuration.Shields;
using MS.Services.Properties;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace MS.Services.Shields
{
	/// <summary>
	/// 
	///		This Shield will execute the specified stored procedure with the specified parameters.
	///		
	///	<independentshield name="example">
    ///       <shield type="DatabaseShield">
    ///          <parameter name="callerType" value="'datadef.ADO'"/>
    ///          <parameter name="serviceName" value="'FH'"/>
    ///          <parameter name="atomName" value="'applicant'"/>
    ///          <parameter name="shieldName" value="'entity.dictionary'"/>
    ///       </shield>
    ///    </independentshield>
	///	</summary>
	[ConfigurationElementType(typeof(DatabaseShieldData))]
	public class DatabaseShield : BaseShield
	{
		private string storedProcedureName;
		private string connectionStringName;
		private DatabaseShieldData data;

		/// <summary>
		/// Creates a new DatabaseShield
		/// </summary>
		/// <param name="shieldData">The configuration data for this shield</param>
		public DatabaseShield(ShieldData shieldData)
		{
			data = shieldData as DatabaseShieldData;

			if (!string.IsNullOrEmpty(data.StoredProcedureName)){
				storedProcedureName = data.StoredProcedureName;
			}
			if (!string.IsNullOrEmpty(data.ConnectionStringName)) {
				connectionStringName = data.ConnectionStringName;
			}
		}

		/// <summary>
		/// The parameters to give to the stored procedure
		/// </summary>
		public override NamedElementCollection<ShieldParameterData> Parameters
		{
			get { return data.Parameters; }
		}

		#region GetCommand Methods
		/// <summary>
		/// Returns the SqlCommand with given parameters
		/// </summary>
		/// <param name="cacheName">Current Service Identifier</param>
		/// <returns>SqlCommand with the given commandText</returns>
		private SqlCommand GetCommand(String[][] parameters, String serviceName, String atomName, String shieldName, String cacheName)
		{
			// The command gets no connection here; ExecuteReader on the Database supplies one.
			SqlCommand cmd = null;
			cmd = new SqlCommand();
			cmd.CommandText = storedProcedureName;
			cmd.CommandType = CommandType.StoredProcedure;
			SqlParameter sqlParam = new SqlParameter();

			// Each entry is a name/value pair at index 0 and 1; a shorter array throws
			// IndexOutOfRangeException.
			foreach (String[] p in parameters) {
				cmd.Parameters.Add(new SqlParameter(p[0], p[1]));
			}

			// The return value parameter is added but never read; the result comes from the first
			// result column instead.
			sqlParam.ParameterName = "@@RETURN_VALUE";
			sqlParam.SqlDbType = SqlDbType.Int;
			sqlParam.Size = 4;
			sqlParam.Precision = 10;
			sqlParam.Direction = System.Data.ParameterDirection.ReturnValue;

			cmd.Parameters.Add(sqlParam);
			return cmd;
		} // GetCommand
		#endregion


		/// <summary>
		/// Executes the stored procedure and halts the service when it returns false or no rows.
		/// </summary>
		public override void Protect(String[][] Parameters, String serviceName, String atomName, String shieldName, String cacheName, IBriteZaContext context)
		{
			Database database = DatabaseFactory.CreateDatabase(connectionStringName);
			SqlCommand command = GetCommand(Parameters, serviceName, atomName, shieldName, cacheName);

			try
			{
				using (IDataReader dataReader = database.ExecuteReader(command))
				{
					// Opposite of SQLValidator: zero blocks the call and any nonzero value lets it
					// through.
					if (dataReader.Read()) {
						Int32 result = dataReader.GetInt32(0);

						// If our caller returns a false value we are throwing an
						// exception to halt the execution of of our service.
						if (result == 0) {
							throw new ShieldException(string.Format(Resources.ShieldException, shieldName, atomName), 
								new Exception(shieldName + " Shield returned FALSE!"));
						}
					}
					else {
						throw new ShieldException(string.Format(Resources.ShieldException, shieldName, atomName),
							new Exception(shieldName + " Shield didn't return any rows."));
					}
				}
			}
			catch (ShieldException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new ShieldException(shieldName + ": Database Operation Failed On DatabaseShield! ", e);
			}
			finally
			{
				command.Dispose();
			}
		} // Protect
	} // Class DatabaseShield
} // Namespace
