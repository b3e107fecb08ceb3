// Stand-in for Unity.IO.Compression (a port of System.IO.Compression for Unity): GZipStream and
// CompressionMode, handed on to System.IO.Compression.
using System.IO;

namespace Unity.IO.Compression
{
	public enum CompressionMode
	{
		Decompress,
		Compress,
	}

	public class GZipStream : System.IO.Compression.GZipStream
	{
		public GZipStream(Stream stream, CompressionMode mode)
			: base(stream, mode == CompressionMode.Compress
				? System.IO.Compression.CompressionMode.Compress
				: System.IO.Compression.CompressionMode.Decompress)
		{
		}
	}
}
