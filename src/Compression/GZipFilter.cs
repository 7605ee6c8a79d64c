/*
 * Compresses response bytes in gzip format into the base stream it wraps, and reports "gzip" as
 * its content encoding. The compressing stream is created on the first Write and completed in
 * Close, so Close must follow the last Write.
 */
using System.IO;
using ICSharpCode.SharpZipLib.GZip;


namespace MS.Services.Compression
{
    public class GZipFilter : HttpCompressingFilter
    {
        #region Fields 

        private GZipOutputStream m_stream;

        #endregion //  Fields

        #region Constructor 

        public GZipFilter(Stream baseStream)
            : base( baseStream, CompressionLevels.Normal )
        {
        }   

        #endregion //  Constructor

        #region Methods 

        public override void Write(byte[] buffer, int offset, int count)
        {
            // Created lazily, so a filter that never receives a Write emits no gzip header.
            if (m_stream == null)
            {
                m_stream = new GZipOutputStream(BaseStream);
            }

            m_stream.Write(buffer, offset, count);
        }

        #endregion //  Methods

        #region Properties 

        public override string NameOfContentEncoding
        {
            get { return "gzip"; }
        }

        #endregion //  Properties

        public override void Close()
        {
            // Finish writes the remaining compressed data and the gzip trailer before base.Close
            // runs.
            if( m_stream != null )
            {
                m_stream.Finish();
            }

            base.Close();
        }
    }
}
