// Stand-in for the product's licence/version server, which is not part of this project and can't
// be had. It speaks the client's protocol (ClientServerCommon's packets, keys and framing) so that
// the program's start runs through, and it always refuses: the trial is not active, there is no
// subscription and no purchased pack, and every table is out of the licence's limits. No argument,
// setting or request changes that.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using ClientServerCommon;

namespace LicenseServer
{
	public class RefusingServer
	{
		private readonly RSACryptoServiceProvider _rsa = new RSACryptoServiceProvider();
		private readonly ConcurrentDictionary<Guid, RSACryptoServiceProvider> _clientKeys = new ConcurrentDictionary<Guid, RSACryptoServiceProvider>();
		private readonly TcpListener _packets;
		private readonly TcpListener _files;
		private readonly string _newestVersion;
		private readonly string _updateFile;

		/// <summary>
		/// With no newest version the client's own version is named; with no update file the file
		/// port closes each connection without an answer.
		/// </summary>
		public RefusingServer(ServerInfo serverInfo, string newestVersion, string updateFile)
		{
			var address = IPAddress.Parse(serverInfo.ServerIp);
			_packets = new TcpListener(address, serverInfo.Port);
			_files = new TcpListener(address, serverInfo.FileRequestPort);
			_newestVersion = newestVersion;
			_updateFile = updateFile;
		}

		public void Start()
		{
			_packets.Start();
			_files.Start();
			Listen(_packets, AnswerPacket);
			Listen(_files, SendUpdateFile);
		}

		public void Stop()
		{
			_packets.Stop();
			_files.Stop();
		}

		/// <summary>
		/// One packet per connection, as MessageSenderClient sends them.
		/// </summary>
		private static void Listen(TcpListener listener, Action<Stream> serve)
		{
			new Thread(() =>
			{
				while (true)
				{
					TcpClient client;
					try
					{
						client = listener.AcceptTcpClient();
					}
					catch (Exception)
					{
						return; // stopped
					}

					ThreadPool.QueueUserWorkItem(_ =>
					{
						using (client)
						using (var stream = client.GetStream())
						{
							try
							{
								serve(stream);
							}
							catch (Exception e)
							{
								Console.Error.WriteLine(e.Message);
							}
						}
					});
				}
			}) { IsBackground = true }.Start();
		}

		private void AnswerPacket(Stream stream)
		{
			var answer = Answer(MessageSenderClient.Read(stream));
			if (answer != null)
				MessageSenderClient.Write(stream, answer);
		}

		/// <summary>
		/// A key request opens a session with the client's public key; an encrypted request of a
		/// known session, signed by its client, is answered encrypted for that client. Anything
		/// else gets no answer.
		/// </summary>
		private object Answer(object packet)
		{
			if (packet is AssymetricOpenedKeyRequest keyRequest)
			{
				var clientKey = AssymetricCryptHelper.GetPublicCryptor(keyRequest.Key);
				if (!keyRequest.Verify(clientKey))
					return null;

				var sessionId = Guid.NewGuid();
				_clientKeys[sessionId] = clientKey;
				return new AssymetricOpenedKeyAnswer { Key = AssymetricCryptHelper.ExportPublicKey(_rsa), SessionId = sessionId }.Sign(_rsa);
			}

			if (packet is EncryptedPacket encrypted && _clientKeys.TryGetValue(encrypted.SessionId, out var key) && encrypted.Verify(key))
			{
				var answer = Refuse(encrypted.DecryptData(_rsa, null), encrypted.SessionId, key);
				return answer == null ? null : EncryptedPacket.Encrypt(answer, encrypted.SessionId, key, null).Sign(_rsa);
			}

			return null;
		}

		private object Refuse(object request, Guid sessionId, RSACryptoServiceProvider clientKey)
		{
			switch (request)
			{
				case VersionInfoRequest versionRequest:
					return new VersionInfo { CurrentVersion = _newestVersion ?? versionRequest.CurrentClientVersion };
				case TrialInfoRequest _:
					return new TrialInfoAnswer { EncryptedTrialInfo = EncryptedPacket.Encrypt(new TrialInfo { IsActive = false, DaysLeft = 0 }, sessionId, clientKey, null) };
				case LicenseInfoRequest _:
					return new LicenseInfoAnswer();
				case PokerMasterLicenseRequest _:
					return new PokerMasterLicenseAnswer();
				case TableTitleDataRequest _:
					return new TableTitleData { IsOutOfLicenseLimits = true };
				default:
					return null;
			}
		}

		/// <summary>
		/// Answers a LastUpdateFileRequest with the file's length and then its bytes, as
		/// UpdateHelper.DownloadUpdateAsync reads them.
		/// </summary>
		private void SendUpdateFile(Stream stream)
		{
			if (!(MessageSenderClient.Read(stream) is LastUpdateFileRequest) || _updateFile == null)
				return;

			var bytes = File.ReadAllBytes(_updateFile);
			stream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
