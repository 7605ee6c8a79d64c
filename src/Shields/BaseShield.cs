/*
 * Base for shields: subclasses implement Protect, expose their configured parameters, and may
 * override Dispose(bool) to release resources. Dispose runs that override with true and suppresses
 * finalization, while the finalizer runs it with false. An override must therefore touch only
 * unmanaged state when disposing is false.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.Caching;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using MS.Services.Configuration;
using MS.Services.Properties;

namespace MS.Services.Shields
{
    public abstract class BaseShield : IShield
    {
        #region Constructors

        protected BaseShield()
        {
        }

        ~BaseShield()
        {
            Dispose(false);
        }

        #endregion
        #region IShield Members

        public abstract void Protect(string[][] parameters, string serviceName, string atomName,
            string shieldName, string cacheName, IBriteZaContext context);

        public abstract NamedElementCollection<ShieldParameterData> Parameters { get; }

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
    }
}
