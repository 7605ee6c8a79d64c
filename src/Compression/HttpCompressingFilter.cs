/*
 * Abstract base for response filters that compress output: it keeps the compression level given at
 * construction and requires each subclass to name the content encoding it produces.
 */
using System.IO;
using System.Web;

namespace MS.Services.Compression
{
    public abstract class HttpCompressingFilter : HttpOutputFilter
    {
        #region Fields 

        private CompressionLevels _compressionLevel;

        #endregion //  Fields

        #region Constructor 

        protected HttpCompressingFilter( Stream baseStream, CompressionLevels compressionLevel )
            : base( baseStream )
        {
            _compressionLevel = compressionLevel;
        }

        #endregion //  Constructor

        #region Properties 

        public abstract string NameOfContentEncoding
        {
            get;
        }

        /// <summary>
        /// Set once in the constructor; subclasses can read it but not change it.
        /// </summary>
        protected CompressionLevels CompressionLevel
        {
            get { return _compressionLevel; }
        }

        #endregion //  Properties
    }
}
