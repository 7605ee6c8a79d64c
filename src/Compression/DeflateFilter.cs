using System.IO;
using System.Web;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using MS.Services;
using MS.Services.Configuration;

namespace MS.Services.Compression
{
	/// <summary>
	/// An implementation of HttpCompressingFilter that enables "deflate"
	/// compression of HTTP response data.
	/// </summary>
	public class DeflateFilter : HttpCompressingFilter
	{
		private DeflaterOutputStream m_stream;

		public DeflateFilter(System.IO.Stream baseStream)
			: this(baseStream, CompressionLevels.Normal)
		{
		}

		public DeflateFilter(System.IO.Stream baseStream, CompressionLevels compressionLevel)
			: base(baseStream, compressionLevel)
		{
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			// The deflater is created lazily on the first write, so CompressionLevel is read then.
			// A response that is never written produces no deflate output.
			if (m_stream == null)
			{
				Deflater d;

				switch (CompressionLevel)
				{
					case CompressionLevels.High:
						// The true argument selects raw deflate without the zlib header.
						d = new Deflater(Deflater.BEST_COMPRESSION, true);
						break;

					case CompressionLevels.Low:
						d = new Deflater(Deflater.BEST_SPEED, true);
						break;

					case CompressionLevels.Normal:
					default:
						d = new Deflater(Deflater.DEFAULT_COMPRESSION, true);
						break;
				}

				// The compressed stream wraps BaseStream, which base.Close later closes.
				m_stream = new DeflaterOutputStream(BaseStream, d);
			}

			m_stream.Write(buffer, offset, count);
		}

		public override string NameOfContentEncoding
		{
			get { return "deflate"; }
		}

		public override void Close()
		{
			// Finish is called only when something was written, so an empty response emits no
			// deflate trailer.
			if (m_stream != null)
			{
				// This is necessary because Close() on the base stream won't cause
				// DeflaterOutputStream to flush all the way through, resulting in truncated
				// data. If we don't Finish() it, we can get end-of-stream event that doesn't
				// contain all the data.
				m_stream.Finish();
			}

			base.Close();
		}
	}
}
