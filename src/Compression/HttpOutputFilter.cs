/*
 * Base for write-only stream wrappers that pass output on to an inner sink stream, which
 * subclasses reach through BaseStream while supplying Write themselves. Reading, seeking, length
 * and position all throw NotSupportedException, and Close and Flush go straight to the sink.
 */
using System;
using System.IO;
using System.Web;

namespace MS.Services.Compression
{
	public abstract class HttpOutputFilter : Stream
	{
		private Stream _sink;

		protected HttpOutputFilter(Stream baseStream)
		{
			_sink = baseStream;
		}

		protected Stream BaseStream
		{
			get { return _sink; }
		}
		
		public override bool CanRead
		{
			get { return false; }
		}

		public override bool CanSeek
		{
			get { return false; }
		}

		public override bool CanWrite
		{
			get { return _sink.CanWrite; }
		}

		public override long Length
		{
			get { throw new NotSupportedException(); }
		}

		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public override long Seek(long offset, SeekOrigin direction)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long length)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Closing the filter also closes the wrapped stream, so the sink cannot be written to
		/// afterwards.
		/// </summary>
		public override void Close()
		{
			_sink.Close();
		}

		public override void Flush()
		{
			_sink.Flush();
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}
	}
}
