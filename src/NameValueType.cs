/*
 * A name and value pair that XML serialization writes as unqualified Name and Value attributes.
 * The public fields are hidden from editor completion lists but still serialized, and
 * deserializing an element that lacks an attribute leaves that field null.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.Common;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Web;
using System.Web.Caching;
using MS.Services.Properties;
using System.Resources;
using System.ComponentModel;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Caching;
using MS.Services.Validators;
using MS.Services.Configuration;
using System.Messaging;

namespace MS.Services
{
    [Serializable]
    [XmlRoot]
    [XmlType(TypeName = "NameValueType", Namespace = "MS.Services")]
    public class NameValueType
    {

        [XmlAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, AttributeName="Name")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Name;

        [XmlAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, AttributeName = "Value")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Value;
    }
}
