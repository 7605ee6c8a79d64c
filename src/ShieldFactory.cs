using System;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using MS.Services.Configuration.Shields;
using MS.Services.Configuration;

namespace MS.Services {
	/// <summary>
	/// Shield factory to create shield directly, without going through the Container.
	/// </summary>
	public class ShieldFactory {
		/// <summary>
		/// Creates the shield.
		/// </summary>
		/// <param name="data">The data.</param>
		public static IShield CreateShield(ShieldData data) {
			// The shield type must have a public constructor that takes this ShieldData. A type
			// that does not implement IShield gives null instead of an exception.
			return Activator.CreateInstance(data.Type, data) as IShield;
		}
	}
}
