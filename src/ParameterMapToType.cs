/*
 * Sources a parameter can map to; Empty is declared first, so it is the default.
 */
using System.Security;

namespace MS.Services
{
    public enum ParameterMapToType
    {
        Empty,
        Header,
        Cookie,
        Credential,
        StaticValue
    }
}
