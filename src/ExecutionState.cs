using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using MS.Services.Properties;
using Microsoft.Practices.EnterpriseLibrary.Security.Cryptography;
namespace MS.Services
{
	/// <summary>
	/// Serialized as the element type "Request" in the "MS.Services" namespace, while each field is
	/// written unqualified, so renaming the type or a field changes the XML that Create must read
	/// back.
	/// </summary>
	[Serializable()]
	[XmlType(TypeName = "Request", Namespace = "MS.Services")]
	[XmlRoot]
	public class ExecutionState
	{
		/// <summary>
		/// The reporting title.
		/// </summary>
		[XmlElement(ElementName="Title", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Title;
		/// <summary>
		/// The TimeStamp.
		/// </summary>
		[XmlElement(ElementName="TimeStamp", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string m_timeStamp;
		/// <summary>
		/// The server computer name under webfarm.
		/// </summary>
		[XmlElement(ElementName="Machine", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Machine;
		/// <summary>
		/// User authentication type.
		/// </summary>
		[XmlElement(ElementName="AuthenticationType", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string AuthenticationType;
		/// <summary>
		/// User identity name.
		/// </summary>
		[XmlElement(ElementName="IdentityName", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string IdentityName;
		/// <summary>
		/// Is user authenticated.
		/// </summary>
		[XmlElement(ElementName="IsAuthenticated", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string IsAuthenticated;
		/// <summary>
		/// The request parameter.
		/// </summary>
		[XmlElement(ElementName="Parameter", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public  List<NameValueType> ParameterCollection;
		/// <summary>
		/// The request persistent.
		/// </summary>
		[XmlElement(ElementName="Persistent", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public  List<NameValueType> PersistentCollection;
		/// <summary>
		/// The request credentials.
		/// </summary>
		[XmlElement(ElementName="Credential", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public  List<NameValueType> CredentialCollection;
		/// <summary>
		/// Environment variable.
		/// </summary>
		[XmlElement(ElementName="Environment", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public List<NameValueType> EnvironmentCollection;
		/// <summary>
		/// Execution variable.
		/// </summary>
		[XmlElement(ElementName="Execution", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public List<NameValueType> ExecutionCollection;
		/// <summary>
		/// Web service name.
		/// </summary>
		[XmlElement(ElementName="Service", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Service;
		/// <summary>
		/// ATOM name.
		/// </summary>
		[XmlElement(ElementName="Atom", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Atom;
		/// <summary>
		/// File extension name.
		/// </summary>
		[XmlElement(ElementName="Extension", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ExtensionType? Extension;
		/// <summary>
		/// The exception collection.
		/// </summary>
		[XmlElement(ElementName="Exception", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public  List<NameValueType> ExceptionCollection;
		/// <summary>
		/// Generate execution state xml format.
		/// </summary>
		/// <returns>Return execution state in xml format.</returns>
		public override string ToString()
		{
			// The serializer writes into this builder through the StringWriter, so the builder
			// holds the whole document once Serialize returns.
			StringBuilder sb = new StringBuilder();
			// A new serializer is built on every call; Create builds its own, so both must stay
			// bound to the same type for the XML to round-trip.
			XmlSerializer serializer = new XmlSerializer(typeof(ExecutionState));
			StringWriter output = new StringWriter(sb);
			serializer.Serialize(output, this);
			return sb.ToString();
		}

		/// <summary>
		/// Get the decrypted credential data stored in the persistent cookie.
		/// </summary>
		/// <returns>Return the decrypted data, or an empty string when no cookie is found.</returns>
		public string GetCredentialData()
		{
			// Throws when PersistentCollection is null, which is the case when the XML carried no
			// Persistent element.
			foreach(NameValueType nvt in this.PersistentCollection)
			{
				// Only the first entry whose name matches the cookie name is decrypted; later
				// duplicates are never read.
				if(nvt.Name == Resources.CookieName)
				{
                    // Decrypts with the symmetric provider named by the service provider, so the
                    // cookie must have been encrypted under that same provider name.
                    return Cryptographer.DecryptSymmetric(BriteZaFactory.CreateServiceProvider().SymmetricEncryptionName, nvt.Value);
				}
			}
			// An empty string means no cookie entry was found, not that it decrypted to empty
			// text.
			return "";
		}

		/// <summary>
		/// Create state object by xml string.
		/// </summary>
		/// <param name="xmlText">Object xml text.</param>
		/// <returns>Return state object.</returns>
		public static ExecutionState Create(string xmlText)
		{
			// Must read the same type that ToString writes, so the two methods stay in step.
			XmlSerializer serializer = new XmlSerializer(typeof(ExecutionState));
			// Deserialize throws when the text is not a well-formed Request document.
			return (ExecutionState)serializer.Deserialize(XmlReader.Create(new StringReader(xmlText)));
		}
	}
}
