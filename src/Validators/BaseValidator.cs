/*
 * Base for parameter validators. Subclasses implement server-side validation, client script
 * generation and help HTML, and share a helper that escapes strings placed into client script.
 * Dispose calls Dispose(true) and suppresses finalization, while the finalizer calls
 * Dispose(false).
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Caching;
using Microsoft.Practices.EnterpriseLibrary.Caching.Expirations;
using MS.Services.Properties;
using MS.Services.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace MS.Services.Validators
{
    public abstract class BaseValidator : IValidator
    {
        #region Constructors

        protected BaseValidator()
        {
        }

        ~BaseValidator()
        {
            Dispose(false);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion

        #region IValidator Members

        public abstract bool Validate(ParameterData parameterData, string data, string serviceName, string atomName, string cacheName);

        public abstract string GetClientSyncCode(ParameterData parameterData);
        public abstract string GetClientAsyncCode(ParameterData parameterData);
        #endregion

        public abstract string GetHelpHTML();

        /// <summary>
        /// Escapes a value for a single-quoted client script string.
        /// </summary>
        protected static string EscapeScriptString(string value)
        {
            // Backslashes are doubled first so the backslashes added before quotes are not doubled
            // again: a'b\c becomes a\'b\\c.
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }
    }
}
