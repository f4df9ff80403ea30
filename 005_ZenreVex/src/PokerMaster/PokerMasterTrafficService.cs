using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalsaLia.PokerMasterCore;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;
using CalsaLiaLive;
using CalsaLiaLive.Traffic;
using ClientServerCommon;
using Common;
using ZenreVex.Common;
using ZenreVex.Hud;
using ZenreVex.Live;
using ZenreVex.PokerMaster.Helpers;

namespace ZenreVex.PokerMaster
{
    /// <summary>
    /// Follows the PokerMaster traffic of the emulators: splits each captured connection into
    /// PokerMaster packets, learns the session key from the login packet, decrypts the game room
    /// states and turns them into live hands for the HUD and for hand history saving, as far as
    /// the PokerMaster licence allows.
    /// </summary>
    /// <remarks>
    /// A PokerMaster packet is a 4-byte big-endian length of the whole packet, a 2-byte
    /// big-endian message id and the 8-byte big-endian uuid of the user the connection belongs
    /// to, followed by the body. The login packet carries the session key as its body; the body
    /// of a game room state is encrypted with that key.
    /// </remarks>
    public class PokerMasterTrafficService
    {
        private const int HeaderLength = 14;
        private const int MaxPacketLength = 1024 * 1024;
        private const short LoginKeyMessageId = 1;
        private const short GameRoomStateChangeMessageId = 2;

        private readonly IPokerMasterSessionRepository _sessionRepository;
        private readonly IPokerMasterBodyDecryptor _decryptor;
        private readonly PokerMasterGameFlowManager _gameFlowManager;
        private readonly PokerMasterDuplicateTableChecker _duplicateTableChecker;
        private readonly ITableHwndByProcessProvider _tableHwndProvider;
        private readonly LiveHhHelper _liveHhHelper;

        private readonly Dictionary<long, TrafficKey> _keys;
        private readonly Dictionary<long, string> _heronames;
        private readonly Dictionary<SourceDestination, Connection> _connections = new Dictionary<SourceDestination, Connection>();
        private readonly object _lock = new object();
        private bool _isDecryptorMissing;

        public PokerMasterTrafficService(IPokerMasterSessionRepository sessionRepository, IPokerMasterBodyDecryptor decryptor,
            PokerMasterGameFlowManager gameFlowManager, PokerMasterDuplicateTableChecker duplicateTableChecker,
            ITableHwndByProcessProvider tableHwndProvider, LiveHhHelper liveHhHelper)
        {
            _sessionRepository = sessionRepository;
            _decryptor = decryptor;
            _gameFlowManager = gameFlowManager;
            _duplicateTableChecker = duplicateTableChecker;
            _tableHwndProvider = tableHwndProvider;
            _liveHhHelper = liveHhHelper;

            _keys = sessionRepository.LoadKeys().ToDictionary(x => x.Key, x => x.Value);
            _heronames = sessionRepository.LoadHeronames().ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Handler of the captured packets. Each connection direction keeps its own buffer, so a
        /// PokerMaster packet may span several TCP segments.
        /// </summary>
        public void HandlePacket(object sender, PacketReceivedEventArgs e)
        {
            lock (_lock)
            {
                var sourceDestination = new SourceDestination(e.IPSource, e.Source.Port, e.IPDestination, e.Destination.Port);
                if (!_connections.TryGetValue(sourceDestination, out Connection connection))
                {
                    connection = new Connection { ProcessId = e.ProcessId != 0 ? e.ProcessId : FindProcessId(e) };
                    _connections.Add(sourceDestination, connection);
                }

                connection.Buffer.AddRange(e.Data);

                while (connection.Buffer.Count >= HeaderLength)
                {
                    int length = ReadInt32(connection.Buffer, 0);
                    // Not a PokerMaster stream, or out of step with it: the buffer is dropped.
                    if (length < HeaderLength || length > MaxPacketLength)
                    {
                        connection.Buffer.Clear();
                        break;
                    }
                    if (connection.Buffer.Count < length)
                        break;

                    short messageId = (short)((connection.Buffer[4] << 8) | connection.Buffer[5]);
                    long uuid = ((long)ReadInt32(connection.Buffer, 6) << 32) | (uint)ReadInt32(connection.Buffer, 10);
                    byte[] body = connection.Buffer.Skip(HeaderLength).Take(length - HeaderLength).ToArray();
                    connection.Buffer.RemoveRange(0, length);

                    try
                    {
                        HandlePokerMasterPacket(messageId, uuid, body, sourceDestination, connection, e);
                    }
                    catch (Exception ex)
                    {
                        LogSessions.GetPokerMasterSession(e).LogException($"Failed to handle packet {messageId} of {uuid}", ex);
                    }
                }
            }
        }

        private void HandlePokerMasterPacket(short messageId, long uuid, byte[] body, SourceDestination sourceDestination, Connection connection, PacketReceivedEventArgs e)
        {
            if (messageId != LoginKeyMessageId && messageId != GameRoomStateChangeMessageId)
                return;

            SessionAdvanced log = LogSessions.GetPokerMasterSession(e);

            if (messageId == LoginKeyMessageId)
            {
                var key = new TrafficKey { KeyBytes = body };
                _keys[uuid] = key;
                _sessionRepository.SaveKey(uuid, key);
                log.LogMessage($"Login of {uuid}");
                Workflow.EventAggregator.GetEvent<PokerMasterLogin>().Publish(uuid);
                return;
            }

            if (!_keys.TryGetValue(uuid, out TrafficKey trafficKey))
            {
                log.LogWarning($"Key not found for {uuid}");
                Workflow.EventAggregator.GetEvent<PokerMasterKeyNotFound>().Publish(uuid);
                return;
            }

            byte[] decrypted = Decrypt(body, trafficKey, log);
            if (decrypted == null)
                return;

            Workflow.EventAggregator.GetEvent<PokerMasterPacketBodyDecrypted>().Publish(decrypted);

            SCGameRoomStateChange scState = ProtoHelper.Deserialize<SCGameRoomStateChange>(decrypted);
            // The uuid of the connection tells whose view of the table this is.
            scState.Uuid = uuid;

            HandleStateChange(scState, sourceDestination, connection.ProcessId, log);
        }

        /// <summary>
        /// Runs one game room state through the game flow and hands the resulting hands on.
        /// A state of a table that another connection already reports is skipped.
        /// </summary>
        public void HandleStateChange(SCGameRoomStateChange scState, SourceDestination sourceDestination, int processId, SessionAdvanced log)
        {
            if (_duplicateTableChecker.IsDuplicate(scState.HandStateInfo.TableInfo.TableId, sourceDestination))
            {
                log?.LogMessage($"Duplicate table {scState.HandStateInfo.TableInfo.TableId} skipped on {sourceDestination}");
                return;
            }

            RememberHeroname(scState);

            List<PokerMasterGameFlowManager.HandleSCStateResult> results;
            try
            {
                results = _gameFlowManager.HandleSCState(scState).ToList();
            }
            catch (Exception ex)
            {
                PokerMasterLogHelper.LogHandError($"Failed to handle state of hand #{scState.GameNumber}", ex, _gameFlowManager.GetProcessedMessages(scState), log);
                _gameFlowManager.RemoveFromCache(scState.GameNumber);
                return;
            }

            foreach (PokerMasterGameFlowManager.HandleSCStateResult result in results)
            {
                HandleResult(result, processId, log);
            }
        }

        private void HandleResult(PokerMasterGameFlowManager.HandleSCStateResult result, int processId, SessionAdvanced log)
        {
            if (result.Hand == null)
            {
                log?.LogWarning($"No hand built for #{result.HandState.Info.GameNumber}");
                return;
            }

            PokerMasterLicenseAnswer licenseAnswer = PokerMasterLicenseProvider.PokerMasterLicenseAnswer;
            PokerMasterSubscriptionInfo license = licenseAnswer?.PokerMasterSubscriptionInfo(LicenseProvider.Decryptor);
            PokerMasterTrialInfo trial = licenseAnswer?.TrialInfo(LicenseProvider.Decryptor);
            HandInfo handInfo = result.HandState.Info;

            if (PokerMasterLicenseProvider.IsHudAllowed(handInfo, license, trial))
            {
                IntPtr tableHwnd = processId != 0 ? _tableHwndProvider.GetTableHwnd(processId) : IntPtr.Zero;
                if (tableHwnd != IntPtr.Zero)
                {
                    result.Hand.TableHwnd = tableHwnd;
                    Workflow.Get<HudManager>()?.OnLiveHandReceived(result.Hand);
                }
                else
                {
                    log?.LogWarning($"Table window not found for #{handInfo.GameNumber} (process {processId})");
                }
            }
            else
            {
                log?.LogMessage($"HUD is not allowed by the PokerMaster license for #{handInfo.GameNumber}");
            }

            if (result.IsHandCompleted)
            {
                if (PokerMasterLicenseProvider.IsHhSavingAllowed(handInfo, license, trial))
                    _liveHhHelper.AutoImportHh(result.Hand);
                else
                    log?.LogMessage($"Hand history saving is not allowed by the PokerMaster license for #{handInfo.GameNumber}");
            }
        }

        private void RememberHeroname(SCGameRoomStateChange scState)
        {
            string heroname = scState.HandStateInfo.FindHero(scState.Uuid)?.Nickname;
            if (heroname == null)
                return;
            if (_heronames.TryGetValue(scState.Uuid, out string known) && known == heroname)
                return;

            _heronames[scState.Uuid] = heroname;
            _sessionRepository.SaveHeroname(scState.Uuid, heroname);
        }

        /// <summary>
        /// Null when the body can't be decrypted. Without the native decryptor nothing can be
        /// decrypted; that is logged once.
        /// </summary>
        private byte[] Decrypt(byte[] body, TrafficKey trafficKey, SessionAdvanced log)
        {
            if (_isDecryptorMissing)
                return null;
            try
            {
                byte[] result = _decryptor.Decrypt(body, trafficKey.KeyBytes);
                if (result == null)
                    log.LogWarning("Failed to decrypt packet body");
                return result;
            }
            catch (FileNotFoundException ex)
            {
                _isDecryptorMissing = true;
                LogSessions.PokerMaster.LogException("PokerMaster decryptor not found", ex);
                return null;
            }
        }

        /// <summary>
        /// The process that owns the local end of the packet's connection, 0 when not found.
        /// </summary>
        private static int FindProcessId(PacketReceivedEventArgs e)
        {
            try
            {
                LocalIPConnection connection = new LocalConnectionsProvider().GetLocalConnectionsList()
                    .FirstOrDefault(x => x.Connects(e.Destination, e.Source) || x.Connects(e.Source, e.Destination));
                return connection?.ProcessId ?? 0;
            }
            catch (Exception ex)
            {
                LogSessions.PokerMaster.LogException("Failed to read the connections table", ex);
                return 0;
            }
        }

        private static int ReadInt32(List<byte> buffer, int offset)
        {
            return (buffer[offset] << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3];
        }

        private class Connection
        {
            public readonly List<byte> Buffer = new List<byte>();
            public int ProcessId;
        }
    }
}
