/*
 * Byte-level stream helpers: writing text as UTF-8, reading in chunks into an array, and framing
 * with a 4-byte length prefix, where WriteWithLengthPrefix is read back by ReadLengthPrefix
 * followed by a read of that many bytes. Integers go through BitConverter, so they use the
 * machine's byte order.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;

namespace Common
{
	public static class StreamExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Stream WriteChar(this Stream stream, char c)
		{
			return WriteString(stream, c.ToString());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Stream WriteInt(this Stream stream, int value)
		{
			throw new InvalidOperationException();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Stream WriteString(this Stream stream, string str)
		{
			var bytes = Encoding.UTF8.GetBytes(str);
			stream.Write(bytes, 0, bytes.Length);
			return stream;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] ReadBytesByChunks(this Stream stream, int chunk = 1024, int length = int.MaxValue)
		{
			var bytes = new byte[chunk];
			var readTotal = 0;
			using (var stream1 = new MemoryStream())
			{
				int readSize;
				// Each read asks for the smaller of the bytes still wanted and the chunk size, and
				// the loop ends once length is reached or Read returns 0; with chunk 4 and length
				// 4, a stream giving 3 bytes and then 1 takes two reads.
				while (readTotal < length && (readSize = stream.Read(bytes, 0, Math.Min(length - readTotal, bytes.Length))) > 0)
				{
					stream1.Write(bytes, 0, readSize);
					readTotal += readSize;
				}
				return stream1.ToArray();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteWithLengthPrefix(this Stream stream, byte[] bytes)
		{
			stream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
			stream.Write(bytes, 0, bytes.Length);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int ReadLengthPrefix(this Stream stream)
		{
			var lengthbytes = stream.ReadBytesByChunks(4, 4);
			// An empty result means the stream ended; one to three bytes make ToInt32 throw
			// ArgumentException instead.
			if (lengthbytes.Length == 0)
				throw new InvalidOperationException("Failed to read answer from stream");
			return BitConverter.ToInt32(lengthbytes, 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void WriteFileWithLengthPrefix(this Stream stream, string filePath)
		{
			var fi = new FileInfo(filePath);
			// fi.Length is a long, so GetBytes gives 8 bytes and only the first 4 are written; on
			// a little-endian machine these are the low 32 bits that ReadLengthPrefix expects.
			stream.Write(BitConverter.GetBytes(fi.Length), 0, 4);
			using (var fileStream = File.OpenRead(filePath))
			{
				// Copies from the file's start to its end; the target stream is neither flushed
				// nor closed.
				fileStream.CopyTo(stream);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int ReadInt(this Stream stream)
		{
			var bytes = new byte[4];
			// Reads repeat until four bytes arrive; if the stream ends first, the missing bytes stay
			// zero in the value.
			var read = stream.ReadBytesByChunks(4, 4);
			Array.Copy(read, bytes, read.Length);
			return BitConverter.ToInt32(bytes, 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ushort ReadUshort(this Stream stream)
		{
			var bytes = new byte[2];
			// As in ReadInt, a short read leaves the missing high bytes zero.
			var read = stream.ReadBytesByChunks(2, 2);
			Array.Copy(read, bytes, read.Length);
			return BitConverter.ToUInt16(bytes, 0);
		}
	}
}
