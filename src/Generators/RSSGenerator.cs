/*
 * Writes query results as an RSS 2.0 feed with dc elements through an XmlTextWriter built over the
 * context's stream in Start. The feed settings and field mappings are copied from the
 * configuration once, in the constructor. Start is documented as called first and End as called
 * last. In between, WriteHeader opens rss and channel and writes the channel metadata, WriteDetail
 * turns rows of the first table into items, and WriteFooter closes both elements and the document.
 * WriteException writes a whole feed by itself, and WriteParameters and WriteTicket write nothing.
 */
using System;
using System.Data;
using System.Xml;
using System.IO;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using MS.Services.Configuration;
using System.Text;

namespace MS.Services.Generators
{
	/// <summary>
	/// RSSGenerator produces RSS format data. 
	/// </summary>
	[ConfigurationElementType(typeof(RSSGeneratorData))]
	public class RSSGenerator : BaseGenerator
	{
		// private vars
		// declarations
		private XmlTextWriter writer;

        private string imageLink;
        private string imageURL;
        private string imageTitle;
        private string feedDescription;
        private string feedLanguage;
        private string feedCreator;
        private string feedCopyrights;
        private string feedLinkAds;
        private string feedLink;
        private string feedTitle;
        private string xslURL;
        /// <summary>
        /// Maps item fields (title, link, guid, category, author, date, description) to column
        /// names; GetValue reads it, and WriteDetail writes the optional item elements only when a
        /// mapping exists.
        /// </summary>
        private NamedElementCollection<NameValueData> fieldMappings;

		#region Constructor
		/// <summary>
		/// Constructor for RSSGenerator.
		/// </summary>
		/// <param name="generatorData">Configuration data for RSSGenerator.</param>
		public RSSGenerator(GeneratorData generatorData) : base()
		{
			// The as cast gives null for other configuration types, so the next line then throws
			// NullReferenceException.
			RSSGeneratorData data = generatorData as RSSGeneratorData;
			this.extension = data.Extension;
			this.mimeType = data.MimeType;
            this.imageLink = data.ImageLink;
            this.imageURL = data.ImageURL;
            this.imageTitle = data.ImageTitle;
            this.feedDescription = data.FeedDescription;
            this.feedLanguage = data.FeedLanguage;
            this.feedCreator = data.FeedCreator;
            this.feedCopyrights = data.FeedCopyrights;
            this.feedLinkAds = data.FeedLinkAds;
            this.fieldMappings = data.FieldMappings;
            this.feedLink = data.FeedLink;
            this.feedTitle = data.FeedTitle;
            this.xslURL = data.XslURL;
        }
		#endregion

		private string extension;
        private string mimeType;
		#region BaseGenerator Overrides
        public override string Extension
        {
            get { return this.extension; }
        }
        public override string MimeType
        {
            get { return this.mimeType; }
        }

		/// <summary>
		/// Start method is the first method to be called and is used for 
		/// output stream initialization.
		/// </summary>
		public override void Start(IBriteZaContext context)
		{
			base.Start(context);
			// Text is written in the context's encoding; End flushes and closes this writer, which
			// also closes the StreamWriter and so the base stream.
			this.writer = new XmlTextWriter(new StreamWriter(context.BaseStream, context.Encoding));
		}

		/// <summary>
		/// WriteHeader method writes the RSS document and channel header.
		/// </summary>
		public override void WriteHeader(bool writeResponseTag)
		{
            // Writes a standalone declaration; the stylesheet instruction must come before the rss
            // element to sit in the document prolog.
            this.writer.WriteStartDocument(true);
            if (xslURL != null && xslURL.Length > 0)
            {
                this.writer.WriteProcessingInstruction("xml-stylesheet", "type=\"text/xsl\" href=\"" + xslURL + "\"");

            }

            this.writer.WriteStartElement("rss");
            this.writer.WriteAttributeString("version", "2.0");

            // Declares the dc prefix used by the channel and item elements whose names begin with
            // dc:.
            this.writer.WriteAttributeString("xmlns:dc", "http://purl.org/dc/elements/1.1/");
                        
            this.writer.WriteStartElement("channel");
            // The image block is written only when imageURL is set; its size is fixed at 120 by
            // 35, and the title and link inside it are optional.
            if (imageURL != null && imageURL.Length > 0)
            {
                this.writer.WriteStartElement("image");
                if (imageTitle != null && imageTitle.Length > 0)
                {
                    this.writer.WriteElementString("title", imageTitle);
                }
                this.writer.WriteElementString("width", "120");
                this.writer.WriteElementString("height", "35");
                if (imageLink != null && imageLink.Length > 0)
                {
                    this.writer.WriteElementString("link", imageLink);
                }                
                this.writer.WriteElementString("url", imageURL);
                this.writer.WriteEndElement();
              
            }
            

            // Each channel field is written only when it is configured and non-empty, and title
            // comes after link, description and the dc fields.
            if (feedLink != null && feedLink.Length > 0)
            {
                this.writer.WriteElementString("link", feedLink);
            }
            
            if (feedDescription != null && feedDescription.Length > 0)
            {
                this.writer.WriteElementString("description", feedDescription);
            }

            if (feedLanguage != null && feedLanguage.Length > 0)
            {
                this.writer.WriteElementString("dc:language", feedLanguage);
            }

            if (feedCopyrights != null && feedCopyrights.Length > 0)
            {
                this.writer.WriteElementString("dc:rights", feedCopyrights);
            }

            if (feedCreator != null && feedCreator.Length > 0)
            {
                this.writer.WriteElementString("dc:creator", feedCreator);
            }

            if (feedTitle != null && feedTitle.Length > 0)
            {
                this.writer.WriteElementString("title", feedTitle);
            }
		}



		/// <summary>
		/// Write method writes details.
		/// </summary>
		/// <param name="dataSet">Data Set.</param>
		public override void WriteDetail(DataSet dataSet)
		{
            // use the first table
            if (dataSet.Tables.Count > 0)
            {
                // Only the first table is read; other tables produce no items, and an empty data
                // set produces none at all.
                DataTable dt = dataSet.Tables[0];
                int recordCount = dt.Rows.Count;

                int j = 0;
                DataRowCollection drc = dt.Rows;

                for (j = 0; j < recordCount; j++)
                {
                    writer.WriteStartElement("item");                    

                    DataRow row = drc[j];

                    // try to get each field value and then write out the value.
                    writer.WriteElementString("title", GetValue(row, "title"));

                    // With a link mapping, the link is the mapped value; otherwise feedLinkAds is
                    // a format string with the guid value as {0}, so item?id={0} and guid 42 give
                    // item?id=42. Any exception here, such as a null or malformed format, writes
                    // the text Error getting link! instead.
                    try
                    {
                        if (this.fieldMappings.Get("link") != null)
                        {
                            writer.WriteElementString("link", GetValue(row, "link"));
                        }
                        else
                        {
                            writer.WriteElementString("link", string.Format(
                                feedLinkAds,
                                GetValue(row, "guid")
                                ));
                        }
                    }
                    catch { writer.WriteElementString("link", "Error getting link!"); }
                    if (this.fieldMappings.Get("guid") != null)
                    {
                        writer.WriteElementString("guid", GetValue(row, "guid"));
                    }
                    if (this.fieldMappings.Get("category") != null)
                    {
                        writer.WriteElementString("category", GetValue(row, "category"));
                    }
                    if (this.fieldMappings.Get("author") != null)
                    {
                        writer.WriteElementString("dc:creator", GetValue(row, "author"));
                    }
                    if (this.fieldMappings.Get("date") != null)
                    {
                        writer.WriteElementString("dc:date", GetValue(row, "date"));
                    }
                    writer.WriteElementString("description", GetValue(row, "description"));

                    writer.WriteEndElement();
                }
            }

		}
		
		public override void WriteRaw(string text)
		{
			writer.WriteRaw(text);
		}

        /// <summary>
        /// GetValue is a small helper function to get the value from a row
        /// based on the mappings.
        /// </summary>
        /// <param name="row">DataRow</param>
        /// <param name="columnName">Column Name</param>
        /// <returns>Mapped Value.</returns>
        private string GetValue(DataRow row, string columnName)
        {
            // A mapping value can join several columns with '+': first+last appends the text of
            // both columns with nothing between them. A column missing from the row is skipped
            // silently, and a missing mapping or an empty mapping name gives an empty string.
            NameValueData nvd = this.fieldMappings.Get(columnName);
            StringBuilder buf = new StringBuilder();

            if (nvd != null && !(string.IsNullOrEmpty(nvd.Name)))
            {
                string[] segments = nvd.Value.Split('+');

                for (int i = 0; i < segments.Length; i++)
                {
                    try
                    {
                        buf.Append(row[segments[i]].ToString());
                    }
                    catch { }
                }
            }
            return buf.ToString();
        }

		/// <summary>
		/// WriteParameters method writes parameter values.
		/// </summary>
		public override void WriteParameters()
		{
		}

		/// <summary>
		/// WriteFooter method writes a closing tag, if required.
		/// </summary>
		public override void WriteFooter(bool writeResponseTag)
		{
            // The two calls close channel and rss, which WriteHeader opened; WriteEndDocument then
            // closes anything still open.
            this.writer.WriteEndElement();
			this.writer.WriteEndElement();
            this.writer.WriteEndDocument();
		}

        public override void WriteTicket(string ticket)
        {
        }

        /// <summary>
        /// WriteException
        /// </summary>
        /// <param name="ex">Exception</param>
        public override void WriteException(Exception ex)
        {
            // Writes its own header and footer, so the result is a complete feed with a single
            // error item. That item's guid is always "Error", and it has a title only for
            // BriteZaException.
            this.WriteHeader(false);
            this.writer.WriteStartElement("item");

            try
            {
                this.writer.WriteElementString("guid", "Error");
                if (ex is BriteZaException)
                    this.writer.WriteElementString("title", (ex as BriteZaException).StatusText);
                 this.writer.WriteElementString("description", ex.Message);

            }
            catch { }
            // The catch above lets the item and the feed still be closed after a failure inside
            // the item.
            this.writer.WriteEndElement();
            this.WriteFooter(false);
        }

		/// <summary>
		/// End method is called last, and is used to terminate access to 
		/// output stream.
		/// </summary>
		public override void End()
		{
			// Flush writes the buffered XML to the context stream before Close; after this call
			// the generator cannot write again.
			writer.Flush();
			writer.Close();
		}
		#endregion
	}
		
}
