/*
 * Groups the value collections a request carries: name-value parameters, environment and
 * persistent values, credential strings and an untyped hashtable for execution data.
 */
using System.Collections;
using System.Collections.Specialized;

namespace MS.Services
{
    /// <summary>
    /// Summary description for IParameters.
    /// </summary>
    public interface IParameters
    {
        NameValueCollection ParameterCollection { get; }
        NameValueCollection EnvironmentCollection { get; }
        NameValueCollection PersistentCollection { get; }
        StringDictionary CredentialCollection { get; }
        Hashtable ExecutionCollection { get; }
    }
}
