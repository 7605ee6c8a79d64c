/*
 * Defines the BriteZaConfiguration section: a handful of scalar settings plus two named
 * collections, service providers and shields, all kept in the base property bag under the key
 * constants below. Compare diffs this section against another BriteZaSettings and returns a list
 * of change items. Shields and services are each walked twice. The first pass, from this side,
 * flags names the target lacks. The second pass, from the target side, flags names missing here
 * and recurses into entries present in both. The fields stack carries the path of names that each
 * item is reported under.
 */
using System.ComponentModel;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using MS.Services;
using System.Configuration;
using System.Collections.Generic;
using MS.Services.Configuration.Shields;

namespace MS.Services.Configuration
{
    /// <summary>
    /// Represents the <see cref="ConfigurationSection"/> within a configuration file that
    /// stores the configuration of the briteza framework.
    /// </summary>
    public class BriteZaSettings : SerializableConfigurationSection, IMSComparable
    {
        /// <summary>
        /// The name of this <see cref="ConfigurationSection"/> scope.
        /// </summary>
        public const string SectionName = "BriteZaConfiguration";

        /// <summary>
        /// Each key serves both as the attribute name in the configuration file, through
        /// ConfigurationProperty, and as the indexer key in the accessors, so renaming one changes
        /// the file format.
        /// </summary>
        private const string nameProperty = "name";
        private const string securityURLProperty = "securityURL";
        private const string defaultServiceNameProperty = "defaultServiceName";
        private const string enableCompressionProperty = "enableCompression";
        private const string cacheNameProperty = "cacheName";
        /// <summary>
        /// The constant's name differs from its value: the attribute read from the file is
        /// encryptionName.
        /// </summary>
        private const string symmetricEncryptionProperty = "encryptionName";
        private const string serviceProvidersProperty = "serviceProviders";
        private const string shieldsProperty = "shields";

        /// <summary>
        /// Initialize a new instance of the <see cref="BriteZaSettings"/> class with default values.
        /// </summary>
        public BriteZaSettings()
            : this(string.Empty)
        { }

        /// <summary>
        /// Initialize a new instance of the 
        /// <see cref="BriteZaSettings"/> class with a name.
        /// </summary>
        /// <param name="name">The name of the settings.</param>
        public BriteZaSettings(string name)
        {
            // The parameterless constructor passes string.Empty here, so a default-built section
            // has an empty Name rather than a null one.
            Name = name;
        }

        /// <summary>
        /// Gets and sets the name
        /// </summary>
        [ConfigurationProperty(nameProperty), EditorBrowsable(EditorBrowsableState.Never)]
        public string Name
        {
            get { return (string)base[nameProperty]; }
            set { base[nameProperty] = value; }
        }

        /// <summary>
        /// Specifies the URL location for the security service
        /// </summary>
        [ConfigurationProperty(securityURLProperty, IsRequired = false)]
        public string SecurityURL
        {
            get { return (string)base[securityURLProperty]; }
            set { base[securityURLProperty] = value; }
        }

        /// <summary>
        /// Specifies the default service name
        /// </summary>
        [ConfigurationProperty(defaultServiceNameProperty, IsRequired = true)]
        public string DefaultServiceName
        {
            get { return (string)base[defaultServiceNameProperty]; }
            set { base[defaultServiceNameProperty] = value; }
        }

        /// <summary>
        /// Determines if the response should be compressed or not
        /// </summary>
        [ConfigurationProperty(enableCompressionProperty, IsRequired = true)]
        public bool EnableCompression
        {
            get { return (bool)base[enableCompressionProperty]; }
            set { base[enableCompressionProperty] = value; }
        }

        /// <summary>
        /// Specifies the cache to use
        /// </summary>
        [ConfigurationProperty(cacheNameProperty, IsRequired = true)]
        public string CacheName
        {
            get { return (string)base[cacheNameProperty]; }
            set { base[cacheNameProperty] = value; }
        }

        /// <summary>
        /// Specifies the symmetric encryption provider to use
        /// </summary>
        [ConfigurationProperty(symmetricEncryptionProperty, IsRequired = false)]
        public string SymmetricEncryptionName
        {
            get { return (string)base[symmetricEncryptionProperty]; }
            set { base[symmetricEncryptionProperty] = value; }
        }

        /// <summary>
        /// Specifies the service providers
        /// </summary>
        [ConfigurationProperty(serviceProvidersProperty, IsRequired = false)]
        public NamedElementCollection<ServiceProviderData> Services
        {
            // There is no setter; callers read from or add to the collection instance held in the
            // property bag.
            get { return (NamedElementCollection<ServiceProviderData>)base[serviceProvidersProperty]; }
        }

        /// <summary>
        /// Specifies the service providers shields
        /// </summary>
        [ConfigurationProperty(shieldsProperty, IsRequired = false)]
        public NameTypeConfigurationElementCollection<ShieldData, ShieldData> Shields
        {
            get { return (NameTypeConfigurationElementCollection<ShieldData, ShieldData>)base[shieldsProperty]; }
        }

        /// <summary>
        /// Returns an empty list when data is null or is not a BriteZaSettings, because the is
        /// check fails in both cases.
        /// </summary>
        public List<MSCompareItem> Compare(object data, Stack<string> fields)
        {
            List<MSCompareItem> compareItems = new List<MSCompareItem>();
            if (data is BriteZaSettings)
            {
                BriteZaSettings targetSettings = data as BriteZaSettings;

                // First shield pass: a name the target lacks is reported as New with Warning
                // priority. Shields present on both sides are not compared here; the second pass
                // does that.
                this.Shields.ForEach(sourceShieldData =>
                {
                    var name = sourceShieldData.Name;
                    // Pushing the shield name makes it the last element of the item's field path;
                    // the matching Pop leaves the stack as it was for the next shield and for the
                    // caller.
                    fields.Push(name);

                    ShieldData targetShieldData = targetSettings.Shields.Get(name);
                    if (targetShieldData == null)
                        compareItems.Add(new MSCompareItem(CompareType.ShieldData, CompareAction.New, ComparePriority.Warning, fields));

                    fields.Pop();
                });
                // Second shield pass, from the target side: a name absent here is reported as
                // Remove. Otherwise ShieldData.Compare receives the target and the same stack, so
                // nested items extend the path under this name.
                targetSettings.Shields.ForEach(targetShieldData =>
                {
                    var name = targetShieldData.Name;
                    fields.Push(name);

                    ShieldData shieldData = this.Shields.Get(name);
                    if (shieldData == null)
                        compareItems.Add(new MSCompareItem(CompareType.ShieldData, CompareAction.Remove, ComparePriority.Warning, fields));
                    else
                        compareItems.AddRange(shieldData.Compare(targetShieldData, fields));

                    fields.Pop();
                });

                // Services follow the same two-pass pattern, using foreach instead of ForEach.
                foreach (ServiceProviderData serviceData in this.Services)
                {
                    string name = serviceData.Name;
                    fields.Push(name);

                    ServiceProviderData targetServiceData = targetSettings.Services.Get(name);
                    if (targetServiceData == null)
                        compareItems.Add(new MSCompareItem(CompareType.ServiceProviderData, CompareAction.New, ComparePriority.Warning, fields));

                    fields.Pop();
                }

                // Example: if this side has services A and B and the target has B and C, A is
                // reported New with Warning, C is reported Remove with Blocking, and B is compared
                // field by field.
                foreach (ServiceProviderData targetServiceData in targetSettings.Services)
                {
                    string name = targetServiceData.Name;
                    fields.Push(name);

                    ServiceProviderData serviceData = this.Services.Get(name);
                    // Unlike shields, a service that exists only in the target is flagged Blocking
                    // rather than Warning.
                    if (serviceData == null)
                        compareItems.Add(new MSCompareItem(CompareType.ServiceProviderData, CompareAction.Remove, ComparePriority.Blocking, fields));
                    else
                        compareItems.AddRange(serviceData.Compare(targetServiceData, fields));

                    fields.Pop();
                }
            }
            return compareItems;
        }
    }
}
