using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using ProtoBuf;

namespace ClientServerCommon
{
	/// <summary>
	/// Sends packets to the server over TCP, one connection per packet. A packet goes as its
	/// protobuf form with its type id (TypeIdHelper) as the field number of a Base128 length
	/// prefix, the whole preceded by its byte count as a four-byte little-endian int; the answer
	/// comes back the same way. Connecting, sending and reading each wait at most the timeout.
	/// </summary>
	public class MessageSenderClient
	{
		private readonly string _host;
		private readonly int _port;
		private readonly int _timeout;

		public MessageSenderClient(string host, int port, int timeout)
		{
			_host = host;
			_port = port;
			_timeout = timeout;
		}

		/// <summary>
		/// Sends the packet and returns the server's answer. Throws IOException when the server
		/// does not answer in time and SocketException when it cannot be reached.
		/// </summary>
		public object Request(object packet)
		{
			using (var client = Connect())
			using (var stream = client.GetStream())
			{
				Write(stream, packet);
				return Read(stream);
			}
		}

		public T Request<T>(object packet)
		{
			return (T)Request(packet);
		}

		/// <summary>
		/// Sends the packet without waiting for an answer.
		/// </summary>
		public void Post(object packet)
		{
			using (var client = Connect())
			using (var stream = client.GetStream())
			{
				Write(stream, packet);
			}
		}

		private TcpClient Connect()
		{
			var client = new TcpClient { SendTimeout = _timeout, ReceiveTimeout = _timeout };
			try
			{
				var connect = client.ConnectAsync(_host, _port);
				if (!connect.Wait(_timeout))
					throw new IOException($"Can't connect to {_host}:{_port} in {_timeout} ms");
			}
			catch (AggregateException e) when (e.InnerException != null)
			{
				client.Close();
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			catch
			{
				client.Close();
				throw;
			}
			return client;
		}

		public static void Write(Stream stream, object packet)
		{
			byte[] bytes;
			using (var ms = new MemoryStream())
			{
				Serializer.NonGeneric.SerializeWithLengthPrefix(ms, packet, PrefixStyle.Base128, TypeIdHelper.GetTypeId(packet));
				bytes = ms.ToArray();
			}

			var length = BitConverter.GetBytes(bytes.Length);
			stream.Write(length, 0, length.Length);
			stream.Write(bytes, 0, bytes.Length);
			stream.Flush();
		}

		public static object Read(Stream stream)
		{
			var length = BitConverter.ToInt32(ReadExactly(stream, 4), 0);
			var bytes = ReadExactly(stream, length);
			using (var ms = new MemoryStream(bytes))
			{
				Serializer.NonGeneric.TryDeserializeWithLengthPrefix(ms, PrefixStyle.Base128, TypeIdHelper.GetTypeById, out var answer);
				return answer;
			}
		}

		private static byte[] ReadExactly(Stream stream, int count)
		{
			var bytes = new byte[count];
			var read = 0;
			while (read < count)
			{
				var n = stream.Read(bytes, read, count - read);
				if (n == 0)
					throw new IOException("The server closed the connection before the answer was read");
				read += n;
			}
			return bytes;
		}
	}
}
