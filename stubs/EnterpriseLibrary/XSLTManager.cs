// Stand-in for YB.EnterpriseLibrary.XSLTManager: named XSLT files and their mime types from the
// xsltManagerConfiguration section, run with XslCompiledTransform.
using System;
using System.Configuration;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace YB.EnterpriseLibrary.XSLTManager
{
	/// <summary>
	/// &lt;add name="..." fileName="file.xslt" mimeType="text/html" /&gt;; a relative file name is
	/// taken from the application's folder.
	/// </summary>
	public class XSLTManagerData : NamedConfigurationElement
	{
		[ConfigurationProperty("fileName", IsRequired = true)]
		public string FileName
		{
			get { return (string)this["fileName"]; }
		}

		[ConfigurationProperty("mimeType", DefaultValue = "text/xml")]
		public string MimeType
		{
			get { return (string)this["mimeType"]; }
		}
	}

	public class XSLTManagerSettings : ConfigurationSection
	{
		public const string SectionName = "xsltManagerConfiguration";

		[ConfigurationProperty("xsltManagers")]
		public NamedElementCollection<XSLTManagerData> XSLTManagers
		{
			get { return (NamedElementCollection<XSLTManagerData>)this["xsltManagers"]; }
		}
	}

	public static class XSLTFactory
	{
		public static XSLTManager GetXSLTManager(string name)
		{
			XSLTManagerSettings settings = ConfigurationManager.GetSection(XSLTManagerSettings.SectionName) as XSLTManagerSettings;
			if (settings == null || !settings.XSLTManagers.Contains(name))
				throw new ConfigurationErrorsException("The XSLT manager '" + name + "' is not configured.");
			return new XSLTManager(settings.XSLTManagers.Get(name));
		}
	}

	public class XSLTManager
	{
		readonly XslCompiledTransform transform = new XslCompiledTransform();
		readonly string mimeType;

		public XSLTManager(XSLTManagerData data)
		{
			mimeType = data.MimeType;
			transform.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, data.FileName));
		}

		public string MimeType
		{
			get { return mimeType; }
		}

		public void Transform(XmlReader input, XmlWriter results)
		{
			transform.Transform(input, results);
		}

		public void Transform(XmlReader input, XsltArgumentList arguments, XmlWriter results)
		{
			transform.Transform(input, arguments, results);
		}
	}
}
