/*
 * Wraps a message client so packets travel encrypted and signed under a session set up by an RSA
 * key exchange. RequestKey must succeed first: it makes a fresh local key pair, sends its public
 * key, and stores the server's public key and the session id, which Request and Post then use. The
 * UntilConnected variants loop, redoing the key exchange whenever a request yields no answer, and
 * tell an optional observer when the link is lost and regained.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Gurock.SmartInspect;
using Microsoft.ApplicationInsights;

namespace ClientServerCommon
{
	public class EncryptedMessageSender : IEncryptedMessageSender
	{
		public ClientPacketHeader Header { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		private readonly MessageSenderClient _client;
		private readonly Session _session;
		private readonly TelemetryClient _telemetry;
		/// <summary>
		/// Local key pair, replaced on every key request; it decrypts answers and signs outgoing
		/// packets.
		/// </summary>
		private RSACryptoServiceProvider _decryptor;
		/// <summary>
		/// Built from the public key in the last key answer; encrypts outgoing packets and verifies
		/// answer signatures.
		/// </summary>
		private RSACryptoServiceProvider _encryptor;
		/// <summary>
		/// Taken from the last verified key answer and also copied into Header, so later packets
		/// carry it.
		/// </summary>
		private Guid _sessionId;
		private byte[] _key;

		public EncryptedMessageSender(MessageSenderClient client, Session session, ClientPacketHeader header, TelemetryClient telemetry)
		{
			_client = client;
			_session = session;
			Header = header;
			_telemetry = telemetry;
		}

		public RSACryptoServiceProvider Decryptor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _decryptor;
		}

		public RSACryptoServiceProvider Encryptor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _encryptor;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public async Task RequestKeyUntilConnectedAsync(IConnectionObserver observer)
		{
			// A first success returns with no observer calls; otherwise attempts repeat, with no
			// delay or limit, until one succeeds.
			if (await RequestKeyAsync())
			{
				return;
			}

			observer?.OnConnectionLost();

			while (!await RequestKeyAsync())
			{
			}

			observer?.OnReconnected();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RequestKeyUntilConnected(IConnectionObserver observer)
		{
			if (RequestKey())
			{
				return;
			}

			observer?.OnConnectionLost();

			while (!RequestKey())
			{
			}

			observer?.OnReconnected();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<bool> RequestKeyAsync()
		{
			return await Task.Factory.StartNew(RequestKey);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool RequestKey()
		{
			var sw = Stopwatch.StartNew();
			// Every path through the body returns, so the loop runs once; a null answer or a
			// caught exception falls through to the failure record and returns false.
			while (true)
			{
				try
				{
					// A new pair per attempt, so a retry never reuses the pair from a failed
					// exchange.
					_decryptor = new RSACryptoServiceProvider();
					var key = AssymetricCryptHelper.ExportPublicKey(_decryptor);
					var answer = _client.Request<AssymetricOpenedKeyAnswer>(new AssymetricOpenedKeyRequest { Header = Header, Key = key }.Sign(_decryptor));
					if (answer != null)
					{
						_encryptor = AssymetricCryptHelper.GetPublicCryptor(answer.Key);

						// An answer whose signature fails against its own key returns false at
						// once.
						if (answer.Verify(_encryptor))
						{
							_sessionId = answer.SessionId;
							Header.SessionId = _sessionId;
							_session.WatchString("SessionId", _sessionId.ToString());
							_telemetry?.TrackRequest("AssymetricOpenedKeyRequest", DateTime.Now, sw.Elapsed, null, true);
							return true;
						}

						_telemetry?.TrackEvent("Failed to decrypt received public key", null, null);
						_telemetry?.TrackRequest("AssymetricOpenedKeyRequest", DateTime.Now, sw.Elapsed, null, false);
						return false;
					}
				}
				catch (IOException e)
				{
					_session.LogException("Can't get public key due to timeout", e);
				}
				catch (Exception exception)
				{
					_session.LogException("can't get public key", exception);
				}

				_telemetry?.TrackRequest("AssymetricOpenedKeyRequest", DateTime.Now, sw.Elapsed, null, false);
				return false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<TAnswer> RequestUntilConnectedAsync<TAnswer>(IRequestClientPacket<TAnswer> packet, IConnectionObserver observer)
		{
			var result = default(TAnswer);
			while (true)
			{
				try
				{
					// Exceptions are logged and treated like a null answer.
					result = await RequestAsync(packet);
				}
				catch (Exception e)
				{
					_session?.LogException($"in RequestUntilConnectedAsync<{typeof(TAnswer)}", e);
				}

				if (result != null)
				{
					return result;
				}

				// The same packet is resent after a full key exchange; the observer may get loss
				// and reconnect calls both here and from the key loop.
				observer?.OnConnectionLost();
				await RequestKeyUntilConnectedAsync(observer);
				observer?.OnReconnected();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TAnswer RequestUntilConnected<TAnswer>(IRequestClientPacket<TAnswer> packet, IConnectionObserver observer)
		{
			var result = default(TAnswer);
			while (true)
			{
				try
				{
					result = Request(packet);
				}
				catch (Exception e)
				{
					_session?.LogException($"in RequestUntilConnected<{typeof(TAnswer)}", e);
				}

				if (result != null)
				{
					return result;
				}

				observer?.OnConnectionLost();
				RequestKeyUntilConnected(observer);
				observer?.OnReconnected();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<TAnswer> RequestAsync<TAnswer>(IRequestClientPacket<TAnswer> packet)
		{
			return await Task.Factory.StartNew(() => Request(packet));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TAnswer Request<TAnswer>(IRequestClientPacket<TAnswer> packet)
		{
			// Packets without a header take the shared one, which carries the current session id.
			if (packet.Header == null)
			{
				packet.Header = Header;
			}

			var sw = Stopwatch.StartNew();
			try
			{
				_session.IncCounter("R." + packet.GetType().Name);
				_session.LogObject(Level.Verbose, "R." + packet.GetType(), packet);
				// Outgoing data is encrypted with the server key and signed with the local one;
				// the answer is verified with the server key and decrypted with the local one.
				var packet2 = EncryptedPacket.Encrypt(packet, _sessionId, _encryptor, _key).Sign(_decryptor);
				var answer = (EncryptedPacket)_client.Request(packet2);
				if (answer.Verify(_encryptor))
				{
					var data = (TAnswer)answer?.DecryptData(_decryptor, _key);
					sw.Stop();
					if (data != null)
					{
						_session.IncCounter("A." + data.GetType().Name);
						_session.LogObject(Level.Verbose, "A." + data.GetType().Name, data);
						_session.WatchInt(Level.Verbose, "Request Time (ms)", (int)sw.Elapsed.TotalMilliseconds);
					}

					return data;
				}

				// The default value here is what the UntilConnected callers read as a lost
				// connection.
				return default(TAnswer);
			}
			catch (IOException e)
			{
				_session.LogException("Timeout reached in EncryptedMessageSender.Request", e);
				// Only IO errors are logged before rethrowing.
				throw;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Post(IClientPacket packet)
		{
			// Same header defaulting and encryption as Request, but no answer is awaited or
			// verified.
			if (packet.Header == null)
			{
				packet.Header = Header;
			}

			_session.IncCounter("Post." + packet.GetType().Name);
			_session.LogObject(Level.Verbose, "Post." + packet.GetType(), packet);
			var packet2 = EncryptedPacket.Encrypt(packet, _sessionId, _encryptor, _key).Sign(_decryptor);
			_client.Post(packet2);
		}
	}
}
