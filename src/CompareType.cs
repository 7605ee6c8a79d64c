/*
 * Identifies which configuration element a comparison item concerns; JSONGeneratorData.Compare
 * tags its differences as GeneratorData.
 */
using System.Xml.Serialization;

namespace MS.Services
{
	public enum CompareType
	{
		BriteZaSettings,
		ServiceProviderData,
		ShieldData,
		ShieldParameterData,
		AtomData,
		AtomCachingData,
		ParameterData,
		ShieldLinkData,
		ShieldLinkParameterData,
		GeneratorData,
		RSSFieldMappingData,
		ValidatorData
	}
}
