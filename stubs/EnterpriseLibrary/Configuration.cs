// Stand-in for Enterprise Library 4.1 Common (configuration and object building) and ObjectBuilder2:
// only the members that MS.Services calls, written from those callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Reflection;
using System.Xml;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
	public interface IConfigurationSource
	{
		ConfigurationSection GetSection(string sectionName);
	}

	/// <summary>
	/// Reads sections through ConfigurationManager: web.config under ASP.NET, the program's .config elsewhere.
	/// </summary>
	public class SystemConfigurationSource : IConfigurationSource
	{
		public ConfigurationSection GetSection(string sectionName)
		{
			return ConfigurationManager.GetSection(sectionName) as ConfigurationSection;
		}
	}

	public static class ConfigurationSourceFactory
	{
		public static IConfigurationSource Create()
		{
			// This always gives the application's own configuration file; Enterprise Library's
			// factory first reads the enterpriseLibrary.ConfigurationSource section and returns
			// the source that it names as the default, if any.
			return new SystemConfigurationSource();
		}
	}

	/// <summary>
	/// This class is empty here, while Enterprise Library's class also implements IXmlSerializable
	/// so that a section can be read and written as standalone XML.
	/// </summary>
	public class SerializableConfigurationSection : ConfigurationSection
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ConfigurationElementTypeAttribute : Attribute
	{
		public ConfigurationElementTypeAttribute(Type configurationType)
		{
			ConfigurationType = configurationType;
		}

		public Type ConfigurationType { get; private set; }
	}

	public class NamedConfigurationElement : ConfigurationElement
	{
		public NamedConfigurationElement()
		{
		}

		public NamedConfigurationElement(string name)
		{
			Name = name;
		}

		[ConfigurationProperty("name", IsKey = true, IsRequired = true)]
		public string Name
		{
			get { return (string)this["name"]; }
			set { this["name"] = value; }
		}
	}

	public class NameTypeConfigurationElement : NamedConfigurationElement
	{
		public NameTypeConfigurationElement()
		{
		}

		public NameTypeConfigurationElement(string name, Type type)
			: base(name)
		{
			Type = type;
		}

		/// <summary>
		/// The runtime class, by its assembly-qualified name.
		/// </summary>
		[ConfigurationProperty("type", IsRequired = true)]
		public string TypeName
		{
			get { return (string)this["type"]; }
			set { this["type"] = value; }
		}

		public Type Type
		{
			get { return string.IsNullOrEmpty(TypeName) ? null : System.Type.GetType(TypeName, true); }
			set { TypeName = value == null ? null : value.AssemblyQualifiedName; }
		}
	}

	public class NamedElementCollection<T> : ConfigurationElementCollection, IEnumerable<T>
		where T : NamedConfigurationElement, new()
	{
		public T Get(int index)
		{
			return (T)BaseGet(index);
		}

		public T Get(string name)
		{
			return (T)BaseGet(name);
		}

		public bool Contains(string name)
		{
			return name != null && BaseGet(name) != null;
		}

		public void Add(T element)
		{
			BaseAdd(element, true);
		}

		public void ForEach(Action<T> action)
		{
			foreach (T element in this)
				action(element);
		}

		public new IEnumerator<T> GetEnumerator()
		{
			IEnumerator e = base.GetEnumerator();
			while (e.MoveNext())
				yield return (T)e.Current;
		}

		protected override ConfigurationElement CreateNewElement()
		{
			return new T();
		}

		protected override object GetElementKey(ConfigurationElement element)
		{
			return ((T)element).Name;
		}
	}

	/// <summary>
	/// Each added element is read as the configuration class that its runtime type names with
	/// [ConfigurationElementType], or as TCustomElementData where the type names none.
	/// </summary>
	public class NameTypeConfigurationElementCollection<T, TCustomElementData> : NamedElementCollection<T>
		where T : NameTypeConfigurationElement, new()
		where TCustomElementData : T, new()
	{
		Type nextElementType;

		protected override bool OnDeserializeUnrecognizedElement(string elementName, XmlReader reader)
		{
			if (elementName == AddElementName)
			{
				string typeName = reader.GetAttribute("type");
				if (string.IsNullOrEmpty(typeName))
					throw new ConfigurationErrorsException("The element has no type attribute.", reader);
				// A type that cannot be loaded yet names no configuration class either; it fails when it is used.
				Type type = Type.GetType(typeName, false);
				object[] attributes = type == null ? new object[0] : type.GetCustomAttributes(typeof(ConfigurationElementTypeAttribute), true);
				nextElementType = attributes.Length > 0 ? ((ConfigurationElementTypeAttribute)attributes[0]).ConfigurationType : typeof(TCustomElementData);
			}
			try
			{
				return base.OnDeserializeUnrecognizedElement(elementName, reader);
			}
			finally
			{
				nextElementType = null;
			}
		}

		protected override ConfigurationElement CreateNewElement()
		{
			return nextElementType == null ? new T() : (ConfigurationElement)Activator.CreateInstance(nextElementType);
		}
	}

	public interface ICustomProviderData
	{
		NameValueCollection Attributes { get; }
	}

	public interface IHelperAssistedCustomConfigurationData<T>
		where T : ConfigurationElement, IHelperAssistedCustomConfigurationData<T>
	{
		CustomProviderDataHelper<T> Helper { get; }
		object BaseGetPropertyValue(ConfigurationProperty property);
		void BaseSetPropertyValue(ConfigurationProperty property, object value);
		bool BaseIsModified();
		void BaseReset(ConfigurationElement parentElement);
		void BaseUnmerge(ConfigurationElement sourceElement, ConfigurationElement parentElement, ConfigurationSaveMode saveMode);
	}

	/// <summary>
	/// Holds the declared properties of a custom element and keeps the attributes it does not declare.
	/// </summary>
	public class CustomProviderDataHelper<T>
		where T : ConfigurationElement, IHelperAssistedCustomConfigurationData<T>
	{
		readonly T helpedCustomProviderData;
		readonly ConfigurationPropertyCollection properties = new ConfigurationPropertyCollection();
		readonly NameValueCollection attributes = new NameValueCollection();

		public CustomProviderDataHelper(T helpedCustomProviderData)
		{
			this.helpedCustomProviderData = helpedCustomProviderData;
			foreach (PropertyInfo info in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				ConfigurationPropertyAttribute attribute = (ConfigurationPropertyAttribute)Attribute.GetCustomAttribute(info, typeof(ConfigurationPropertyAttribute), true);
				if (attribute == null || properties.Contains(attribute.Name))
					continue;
				object defaultValue = attribute.DefaultValue;
				if (defaultValue != null && !info.PropertyType.IsInstanceOfType(defaultValue))
					defaultValue = info.PropertyType.IsValueType ? Activator.CreateInstance(info.PropertyType) : null;
				ConfigurationPropertyOptions options = ConfigurationPropertyOptions.None;
				if (attribute.IsRequired) options |= ConfigurationPropertyOptions.IsRequired;
				if (attribute.IsKey) options |= ConfigurationPropertyOptions.IsKey;
				properties.Add(new ConfigurationProperty(attribute.Name, info.PropertyType, defaultValue, options));
			}
		}

		public ConfigurationPropertyCollection Properties
		{
			get { return properties; }
		}

		public NameValueCollection Attributes
		{
			get { return attributes; }
		}

		public bool HandleOnDeserializeUnrecognizedAttribute(string name, string value)
		{
			attributes[name] = value;
			return true;
		}

		public void HandleSetAttributeValue(string key, string value)
		{
			attributes[key] = value;
		}

		public bool HandleIsModified()
		{
			return helpedCustomProviderData.BaseIsModified();
		}

		public void HandleReset(ConfigurationElement parentElement)
		{
			helpedCustomProviderData.BaseReset(parentElement);
		}

		public void HandleUnmerge(ConfigurationElement sourceElement, ConfigurationElement parentElement, ConfigurationSaveMode saveMode)
		{
			helpedCustomProviderData.BaseUnmerge(sourceElement, parentElement, saveMode);
		}
	}
}

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder
{
	[AttributeUsage(AttributeTargets.Class)]
	public class AssemblerAttribute : Attribute
	{
		public AssemblerAttribute(Type assemblerType)
		{
			AssemblerType = assemblerType;
		}

		public Type AssemblerType { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
	public class CustomFactoryAttribute : Attribute
	{
		public CustomFactoryAttribute(Type factoryType)
		{
			FactoryType = factoryType;
		}

		public Type FactoryType { get; private set; }
	}

	/// <summary>
	/// This holds nothing here, while Enterprise Library's class caches the attribute lookups that
	/// the assemblers make on each type.
	/// </summary>
	public class ConfigurationReflectionCache
	{
	}

	public interface IAssembler<TObject, TConfiguration>
	{
		TObject Assemble(IBuilderContext context, TConfiguration objectConfiguration, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache);
	}

	public interface ICustomFactory
	{
		object CreateObject(IBuilderContext context, string name, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache);
	}

	/// <summary>
	/// Builds the configured type with its configuration as the constructor argument.
	/// </summary>
	public class TypeInstantiationAssembler<TObject, TConfiguration> : IAssembler<TObject, TConfiguration>
		where TConfiguration : NameTypeConfigurationElement
	{
		public TObject Assemble(IBuilderContext context, TConfiguration objectConfiguration, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
		{
			return (TObject)Activator.CreateInstance(objectConfiguration.Type, objectConfiguration);
		}
	}

	/// <summary>
	/// With no body of its own, this passes the configuration element itself to the provider's
	/// constructor; Enterprise Library's CustomProviderAssembler passes the element's Attributes,
	/// the NameValueCollection that custom providers take.
	/// </summary>
	public class CustomProviderAssembler<TObject, TConfiguration, TConcreteConfiguration> : TypeInstantiationAssembler<TObject, TConfiguration>
		where TConfiguration : NameTypeConfigurationElement
		where TConcreteConfiguration : TConfiguration
	{
	}

	/// <summary>
	/// Creates T through the ICustomFactory that T's [CustomFactory] names.
	/// </summary>
	public class LocatorNameTypeFactoryBase<T>
	{
		readonly IConfigurationSource configurationSource;

		protected LocatorNameTypeFactoryBase()
			: this(ConfigurationSourceFactory.Create())
		{
		}

		protected LocatorNameTypeFactoryBase(IConfigurationSource configurationSource)
		{
			this.configurationSource = configurationSource;
		}

		public T CreateDefault()
		{
			return Create(null);
		}

		public T Create(string name)
		{
			CustomFactoryAttribute attribute = (CustomFactoryAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(CustomFactoryAttribute));
			if (attribute == null)
				throw new InvalidOperationException("The type " + typeof(T).FullName + " names no custom factory.");
			ICustomFactory factory = (ICustomFactory)Activator.CreateInstance(attribute.FactoryType);
			return (T)factory.CreateObject(new BuilderContext(), name, configurationSource, new ConfigurationReflectionCache());
		}
	}
}

namespace Microsoft.Practices.ObjectBuilder2
{
	public interface IReadWriteLocator
	{
		void Add(object key, object value);
	}

	public interface ILifetimeContainer
	{
		void Add(object item);
	}

	public interface IBuilderContext
	{
		IReadWriteLocator Locator { get; }
		ILifetimeContainer Lifetime { get; }
	}

	public struct NamedTypeBuildKey
	{
		public NamedTypeBuildKey(Type type, string name)
			: this()
		{
			Type = type;
			Name = name;
		}

		public Type Type { get; private set; }
		public string Name { get; private set; }
	}

	/// <summary>
	/// The context of one build: what it registered by key and the objects it keeps alive.
	/// </summary>
	public class BuilderContext : IBuilderContext, IReadWriteLocator, ILifetimeContainer
	{
		readonly Dictionary<object, object> located = new Dictionary<object, object>();
		readonly List<object> kept = new List<object>();

		public IReadWriteLocator Locator
		{
			get { return this; }
		}

		public ILifetimeContainer Lifetime
		{
			get { return this; }
		}

		void IReadWriteLocator.Add(object key, object value)
		{
			located[key] = value;
		}

		void ILifetimeContainer.Add(object item)
		{
			kept.Add(item);
		}
	}
}
