/*
 * Builds a parameter's named validator by calling the configured type's constructor with its
 * ValidatorData. It returns null when the parameter has no validator of that name or the created
 * object is not an IValidator.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using MS.Services.Configuration;

namespace MS.Services
{
	/// <summary/>
	public class ValidatorFactory
	{
		/// <summary/>
		public static IValidator CreateValidator(ParameterData parameter, string validatorName)
		{
			if (!parameter.Validators.Contains(validatorName))
				return null;

			ValidatorData data = parameter.Validators.Get(validatorName);

			return Activator.CreateInstance(data.Type, new object[] { data }) as IValidator;
		}
	}
}
