/*
 * Base for definition generators. It keeps the MIME type taken from the configuration element and,
 * on each Write call, opens a StreamWriter over the context's output stream in the context's
 * encoding for subclasses to write through. The StreamWriter property is null until the base Write
 * has run, so an override that uses it must call the base first. The writer is closed when the
 * generator is disposed or finalized.
 */
using MS.Services.Configuration;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;

namespace MS.Services.DefinitionGenerators
{
    public abstract class BaseDefinitionGenerator : IDefinitionGenerator
    {
        #region Fields
        private StreamWriter streamWriter;
        private readonly string mimeType;
        #endregion

        #region Constructors

        protected BaseDefinitionGenerator(DefinitionGeneratorData data)
        {
            // Read once at construction, so later changes to the element's MimeType are not seen.
            this.mimeType = data.MimeType;
        }

        ~BaseDefinitionGenerator()
        {
            Dispose(false);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (streamWriter != null)
                streamWriter.Close();
        }

        #endregion

        #region Properties
        protected StreamWriter StreamWriter { get { return streamWriter; } }
        #endregion

        #region IDefinitionGenerator Members

        public virtual void Write(IBriteZaContext context, NameValueCollection parameters, string configFileName)
        {
            streamWriter = new StreamWriter(context.BaseStream, context.Encoding);
        }

        public ServiceProviderData ServiceProviderData { get; set; }

        public string MimeType
        {
            get
            {
                return mimeType;
            }
        }
        #endregion
}
}
