/*
 * Defines two configuration elements: a simple name/value pair, and a service provider with host,
 * port, protocol, authentication and credential settings plus collections of atoms and definition
 * generators. Each property reads and writes the ConfigurationElement indexer under its key
 * constant. Properties marked IsRequired must be present when the section loads. The provider can
 * compare its atoms with another provider's. It pushes each atom name onto a caller-supplied path
 * stack while that atom is examined and pops it afterwards, and it collects the differences as
 * MSCompareItem objects.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;
using System.Configuration;
using MS.Services;
using System.Collections.Generic;

namespace MS.Services.Configuration
{
	/// <summary>
	/// A named configuration element carrying one required string value. The two-argument
	/// constructor stores the value straight through the indexer under the same key the Value
	/// property uses.
	/// </summary>
	public class NameValueData : NamedConfigurationElement
	{
		private const string valueProperty = "value";
		public NameValueData()
			: base()
		{ }

		public NameValueData(string name)
			: base(name)
		{ }

		public NameValueData(string name, string value)
			: base(name)
		{
			this[valueProperty] = value;
		}

		[ConfigurationProperty(valueProperty, IsRequired = true)]
		public string Value
		{
			get { return (string)this[valueProperty]; }
			set { this[valueProperty] = value; }
		}
	}

	public class ServiceProviderData : NamedConfigurationElement, IMSComparable
	{
		private const string computerProperty = "computer";
		private const string portProperty = "port";
		private const string descriptionProperty = "description";
		private const string pathProperty = "path";
		private const string domainProperty = "domain";
		private const string targetNamespaceProperty = "targetNamespace";
		private const string protocolProperty = "protocol";
		private const string credentialProperty = "credential";
		private const string credentialDatabaseProperty = "credentialDB";

		private const string userAuthenticationProviderNameProperty = "userAuthenticationProviderName";
		private const string userRolesProviderNameProperty = "userRolesProviderName";
		private const string basicAuthProperty = "basicAuth";

		private const string atomsProperty = "atoms";
		private const string definitionGeneratorsProperty = "definitionGenerators";

		public ServiceProviderData()
			: base()
		{
		}

		public ServiceProviderData(string name)
			: base(name)
		{
		}

		[ConfigurationProperty(computerProperty, IsRequired = true)]
		public string Computer
		{
			get { return (string)this[computerProperty]; }
			set { this[computerProperty] = value; }
		}


		[ConfigurationProperty(portProperty, IsRequired = true)]
		public int Port
		{
			get { return (int)this[portProperty]; }
			set { this[portProperty] = value; }
		}

		[ConfigurationProperty(descriptionProperty, IsRequired = true)]
		public string Description
		{
			get { return (string)this[descriptionProperty]; }
			set { this[descriptionProperty] = value; }
		}

		[ConfigurationProperty(pathProperty, IsRequired = false)]
		public string Path
		{
			get { return (string)this[pathProperty]; }
			set { this[pathProperty] = value; }
		}

		[ConfigurationProperty(domainProperty, IsRequired = true)]
		public string Domain
		{
			get { return (string)this[domainProperty]; }
			set { this[domainProperty] = value; }
		}

		[ConfigurationProperty(targetNamespaceProperty, IsRequired = true)]
		public string TargetNamespace
		{
			get { return (string)this[targetNamespaceProperty]; }
			set { this[targetNamespaceProperty] = value; }
		}

		[ConfigurationProperty(protocolProperty, IsRequired = true)]
		public ProtocolType Protocol
		{
			get { return (ProtocolType)this[protocolProperty]; }
			set { this[protocolProperty] = value; }
		}

		[ConfigurationProperty(credentialProperty, IsRequired = false)]
		public string CredentialInfoProvider
		{
			get { return (string)this[credentialProperty]; }
			set { this[credentialProperty] = value; }
		}

		[ConfigurationProperty(credentialDatabaseProperty, IsRequired = false)]
		public string CredentialInfoProviderDatabase
		{
			get { return (string)this[credentialDatabaseProperty]; }
			set { this[credentialDatabaseProperty] = value; }
		}

		/// <summary>
		/// The service name mirrors the element's Name and is not a configuration property. The
		/// setter discards what it is given, so the name can change only through Name.
		/// </summary>
		public string ServiceName
		{
			get { return this.Name; }
			set { }
		}

		[ConfigurationProperty(userAuthenticationProviderNameProperty, IsRequired = true)]
		public string UserAuthenticationProviderName
		{
			get { return (string)this[userAuthenticationProviderNameProperty]; }
			set { this[userAuthenticationProviderNameProperty] = value; }
		}

		[ConfigurationProperty(userRolesProviderNameProperty, IsRequired = true)]
		public string UserRolesProviderName
		{
			get { return (string)this[userRolesProviderNameProperty]; }
			set { this[userRolesProviderNameProperty] = value; }
		}

		[ConfigurationProperty(basicAuthProperty, IsRequired = true)]
		public bool UseBasicAuthentication
		{
			get { return (bool)this[basicAuthProperty]; }
			set { this[basicAuthProperty] = value; }
		}

		[ConfigurationProperty(atomsProperty, IsRequired = false)]
		public NamedElementCollection<AtomData> Atoms
		{
			// There is no setter: the collection instance comes from the element's property bag,
			// so callers change its contents rather than replace it.
			get { return (NamedElementCollection<AtomData>)this[atomsProperty]; }
		}

		[ConfigurationProperty(definitionGeneratorsProperty, IsRequired = false)]
		public NameTypeConfigurationElementCollection<DefinitionGeneratorData, DefinitionGeneratorData> DefinitionGenerators
		{
			get { return (NameTypeConfigurationElementCollection<DefinitionGeneratorData, DefinitionGeneratorData>)this[definitionGeneratorsProperty]; }
		}


		/// <summary>
		/// Compares this provider's atoms with those of data. Any data that is not a
		/// ServiceProviderData, null included, yields an empty list. Every push onto fields is
		/// matched by a pop, so on a normal return the stack is as the caller passed it.
		/// </summary>
		public List<MSCompareItem> Compare(object data, Stack<string> fields)
		{
			List<MSCompareItem> result = new List<MSCompareItem>();

			if (data is ServiceProviderData)
			{
				ServiceProviderData spd = data as ServiceProviderData;

				string elementName;

				// First pass: an atom present here but missing from data is reported as New with
				// Warning priority. Atoms found on both sides are left for the second pass, so
				// each pair is compared only once.
				foreach (AtomData ad in this.Atoms)
				{
					elementName = ad.Name;
					// The name is pushed before the item is built, so the path the item copies
					// ends in this atom.
					fields.Push(elementName);
					AtomData newAd = spd.Atoms.Get(elementName);
					if (newAd == null)
						result.Add(new MSCompareItem(CompareType.AtomData, CompareAction.New, ComparePriority.Warning, fields));
					fields.Pop();
				}

				// Second pass: an atom only in data is reported as Remove with Blocking priority.
				// An atom on both sides goes to AtomData.Compare with the same stack, so its
				// nested items carry the atom name in their path. For example, if this has A and B
				// and data has B and C, the result is New for A, Remove for C, and then B's own
				// differences.
				foreach (AtomData newAd in spd.Atoms)
				{
					elementName = newAd.Name;
					fields.Push(elementName);
					AtomData ad = this.Atoms.Get(elementName);
					if (ad == null)
						result.Add(new MSCompareItem(CompareType.AtomData, CompareAction.Remove, ComparePriority.Blocking, fields));
					else
						result.AddRange(ad.Compare(newAd, fields));

					fields.Pop();
				}
			}

			return result;
		}
	}
}
