/*
 * Script hook that checks one parameter's string value against its configuration.
 */
using MS.Services.Configuration;

namespace MS.Services
{
	public interface IScriptValidator
	{
		bool Validate(ParameterData parameterData, string data);
	}
}
