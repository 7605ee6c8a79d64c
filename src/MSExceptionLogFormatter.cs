/*
 * Formats a log entry as an indented XML document rooted at Request, holding the title, timestamp
 * and machine name followed by one element per extended property. The attributes given to the
 * constructor are not read.
 */
using System;
using System.Text;
using System.Xml;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;
using System.Collections.Specialized;

namespace MS.Services
{
    [ConfigurationElementType(typeof(Microsoft.Practices.EnterpriseLibrary.Logging.Configuration.CustomFormatterData))]
    public class MSExceptionLogFormatter : LogFormatter
    {
        public MSExceptionLogFormatter(NameValueCollection attributes)
        {

        }

        public override string Format(LogEntry log)
        {
            // build xml from log... and save as string.
            System.Collections.Generic.IDictionary<string, object> extProps = log.ExtendedProperties;

            StringBuilder builder = new StringBuilder();

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = Encoding.UTF8;

            XmlWriter writer = XmlWriter.Create(builder, settings);
            if (writer == null)
                return "";

            writer.WriteStartDocument( true );
            writer.WriteStartElement("Request");
            writer.WriteElementString("Title", log.Title);
            writer.WriteElementString("TimeStamp", log.TimeStamp.ToString());
            writer.WriteElementString("Machine", log.MachineName);

            int i;
            // Each key, or the part before its first dot, is used as an element name, so it has to
            // be a valid XML name.
            foreach (System.Collections.Generic.KeyValuePair<string, object> item in extProps)
            {
                // A key with a dot is split at the first dot: "Parameter.user.id" with value 5
                // becomes a Parameter element with Name "user.id" and Value "5", and a null value
                // gives an empty Value. Keys without a dot become plain elements and are skipped
                // when their value is null.
                i = item.Key.IndexOf('.');
                if( i > -1 )
                {
                    writer.WriteStartElement(item.Key.Substring(0, i));
                    writer.WriteAttributeString("Name", item.Key.Substring(i + 1));
                    writer.WriteAttributeString("Value", item.Value == null ? "" : item.Value.ToString());
                    writer.WriteEndElement();
                }
                else if(item.Value != null)
                {
                    writer.WriteElementString(item.Key, item.Value.ToString());
                }
            }
            
            writer.WriteEndElement();
            writer.WriteEndDocument();
            // Flush and Close move all the written XML into the builder before it is read.
            writer.Flush();
            writer.Close();

            return builder.ToString();
        }
    }
}
