/*
 * Checks a parameter's string value within a service, atom and cache scope, and supplies
 * client-side code and help HTML.
 */
using System.Web;
using MS.Services.Configuration;

namespace MS.Services
{
	public interface IValidator
	{
		bool Validate(ParameterData parameterData, string data, string serviceName, string atomName, string cacheName);
		string GetClientSyncCode(ParameterData parameterData);
		string GetClientAsyncCode(ParameterData parameterData);
		string GetHelpHTML();
	}
}
