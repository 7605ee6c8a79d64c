using System.Collections.Specialized;
using System.Configuration;
using MS.Services;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;

namespace MS.Services.Configuration
{
    /// <summary>
    /// Represents the configuration for a CustomGenerator object.
    /// </summary>
    [AssemblerAttribute(typeof(CustomProviderAssembler<IGenerator, GeneratorData, CustomGeneratorData>))]
    public class CustomGeneratorData : GeneratorData, IHelperAssistedCustomConfigurationData<CustomGeneratorData>, ICustomProviderData
    {
        private const string mimeTypeProperty = "mimeType";
        private const string extensionProperty = "extension";

        /// <summary>
        /// The helper keeps the property collection and the arbitrary attributes; each constructor
        /// creates it first so Name, Type and TypeName setters can use it.
        /// </summary>
        private readonly CustomProviderDataHelper<CustomGeneratorData> helper;
        /// <summary>
        /// Create a new instance of <see cref="CustomGeneratorData"/>.
        /// </summary>
        public CustomGeneratorData()
        {
            helper = new CustomProviderDataHelper<CustomGeneratorData>(this);
        }

        /// <summary>
        /// Create a new instance of <see cref="CustomGeneratorData"/> with the supplied name and type.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="type">The custom type that this element references.</param>
        public CustomGeneratorData(string name, System.Type type)
        {
            helper = new CustomProviderDataHelper<CustomGeneratorData>(this);
            Name = name;
            Type = type;
        }

        /// <summary>
        /// Create a new instance of <see cref="CustomGeneratorData"/> with the supplied name and type.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="typeName">The assembly-qualified name of the type that this element references.</param>
        public CustomGeneratorData(string name, string typeName)
        {
            helper = new CustomProviderDataHelper<CustomGeneratorData>(this);
            Name = name;
            TypeName = typeName;
        }

        /// <summary>
        /// Gets and sets the mimetype for this generator
        /// </summary>	
        [ConfigurationProperty(mimeTypeProperty, IsRequired = true)]
        public override string MimeType
        {
            // Unlike the built-in generators, mime type and extension come from required
            // configuration attributes.
            get { return (string)this[mimeTypeProperty]; }
            set { this[mimeTypeProperty] = value; }
        }

        /// <summary>
        /// Gets and sets the file extension for this generator
        /// </summary>	
        [ConfigurationProperty(extensionProperty, IsRequired = true)]
        public override string Extension
        {
            get { return (string)this[extensionProperty]; }
            set { this[extensionProperty] = value; }
        }
        #region IHelpCustom
        /// <summary>
        /// Retrieves a property from the Properties collection.
        /// </summary>
        /// <param name="property">The property to retrieve.</param>
        /// <returns>An object.</returns>
        public object BaseGetPropertyValue(ConfigurationProperty property)
        {
            return base[property];
        }

        /// <summary>
        /// Gets a value indicating whether an element has been modified.
        /// </summary>
        /// <returns>
        /// true if the element has been modified; otherwise, false.
        /// </returns>
        public bool BaseIsModified()
        {
            return base.IsModified();
        }

        /// <summary>
        /// Resets the contents of an existing <see cref="T:System.Configuration.ConfigurationElement"/> object using the elements from the existing <see cref="T:System.Configuration.ConfigurationElement"/> element.
        /// </summary>
        /// <param name="parentElement">The <see cref="T:System.Configuration.ConfigurationElement"/> instance to clear. </param>
        public void BaseReset(ConfigurationElement parentElement)
        {
            base.Reset(parentElement);
        }

        /// <summary>
        /// Sets a value of a property that is contained within the Properties collection.
        /// </summary>
        /// <param name="property">The property to set.</param>
        /// <param name="value">The object to set.</param>
        public void BaseSetPropertyValue(ConfigurationProperty property, object value)
        {
            base[property] = value;
        }

        /// <summary>
        /// Compares the contents of the source element against the parent element cached within the calling <see cref="T:System.Configuration.ConfigurationElement"/> object and returns only the properties that have been added, removed, or modified.
        /// </summary>
        /// <param name="sourceElement">A <see cref="T:System.Configuration.ConfigurationElement"/> with the same element structure as the element being compared.</param>
        /// <param name="parentElement">The parent <see cref="T:System.Configuration.ConfigurationElement"/> instance in the hierarchy of configuration objects that is used to resolve the element's inheritance hierarchy.</param>
        /// <param name="saveMode">The <see cref="T:System.Configuration.ConfigurationSaveMode"/> to use.</param>
        public void BaseUnmerge(ConfigurationElement sourceElement, ConfigurationElement parentElement, ConfigurationSaveMode saveMode)
        {
            base.Unmerge(sourceElement, parentElement, saveMode);
        }

        /// <summary>
        /// Gets the <see cref="CustomProviderDataHelper{TCustomProviderData}"/> being
        /// used by this <see cref="ConfigurationElement"/>.
        /// </summary>
        /// <remarks>
        /// The <see cref="CustomProviderDataHelper{TCustomProviderData}"/> is responsible
        /// for managing and using the extra properties.
        /// </remarks>
        public CustomProviderDataHelper<CustomGeneratorData> Helper
        {
            get { return this.helper; }
        }

        /// <summary>
        /// The collection of attributes belonging to the <see cref="ConfigurationElement"/>.
        /// </summary>
        public NameValueCollection Attributes
        {
            get { return this.helper.Attributes; }
        }

        #endregion

        #region Irregular ConfigurationElement methods
        /// <summary>
        /// Gets the collection of properties.
        /// </summary>
        protected override ConfigurationPropertyCollection Properties
        {
            // Properties come from the helper so unknown attributes added during load appear as
            // properties alongside the declared ones.
            get { return this.helper.Properties; }
        }

        /// <summary>
        /// Compares the contents of the source element against the parent element cached within the calling <see cref="T:System.Configuration.ConfigurationElement"/> object and returns only the properties that have been added, removed, or modified.
        /// </summary>
        /// <param name="sourceElement">A <see cref="T:System.Configuration.ConfigurationElement"/> with the same element structure as the element being compared.</param>
        /// <param name="parentElement">The parent <see cref="T:System.Configuration.ConfigurationElement"/> instance in the hierarchy of configuration objects that is used to resolve the element's inheritance hierarchy.</param>
        /// <param name="saveMode">The <see cref="T:System.Configuration.ConfigurationSaveMode"/> to use.</param>
        protected override void Unmerge(ConfigurationElement sourceElement, ConfigurationElement parentElement, ConfigurationSaveMode saveMode)
        {
            this.helper.HandleUnmerge(sourceElement, parentElement, saveMode);
        }

        /// <summary>
        /// Resets the contents of an existing <see cref="T:System.Configuration.ConfigurationElement"/> object using the elements from the existing <see cref="T:System.Configuration.ConfigurationElement"/> element.
        /// </summary>
        /// <param name="parentElement">The <see cref="T:System.Configuration.ConfigurationElement"/> instance to clear. </param>
        protected override void Reset(ConfigurationElement parentElement)
        {
            this.helper.HandleReset(parentElement);
        }

        /// <summary>
        /// Gets a value indicating whether an unknown attribute is encountered
        /// during deserialization.
        /// </summary>
        /// <param name="name">The name of the unrecognized attribute.</param>
        /// <param name="value">The value of the unrecognized attribute.</param>
        /// <returns>
        /// true when an unknown attribute is encountered while deserializing; otherwise, false.
        /// </returns>
        /// <exception cref="T:System.Configuration.ConfigurationErrorsException">
        /// The element has a locked attribute.
        /// </exception>
        protected override bool OnDeserializeUnrecognizedAttribute(string name, string value)
        {
            return this.helper.HandleOnDeserializeUnrecognizedAttribute(name, value);
        }

        /// <summary>
        /// Gets a value indicating whether the element has been modified.
        /// </summary>
        /// <returns>
        /// true if the element has been modified; otherwise, false.
        /// </returns>
        protected override bool IsModified()
        {
            return this.helper.HandleIsModified();
        }

        /// <summary>
        /// Sets the value of one of the arbitrary attributes.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetAttributeValue(string key, string value)
        {
            this.helper.HandleSetAttributeValue(key, value);
        }
        #endregion
    }
}
