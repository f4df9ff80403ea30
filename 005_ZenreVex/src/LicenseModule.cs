/*
 * Wires up licence communication at start. It registers a fingerprint provider and opens a message
 * sender to the server from ServersProvider, using the timeout field. It wraps that sender in an
 * encrypted sender whose packet header carries the fingerprint, serial key, machine name, used
 * pack ids and version, then registers the result in Workflow.
 */
using System;
using ClientServerCommon;
using Common;
using ZenreVex.Common;
using ZenreVex.Telemetry;

namespace ZenreVex
{
    public class LicenseModule
    {
        private int timeout = 5000;

        public void Initialize()
        {
            // Registered first because the lines below fetch it back through Workflow.Get, and
            // reading SerialKey below triggers its lazy load from disk.
            Workflow.RegisterInstance<IFingerPrintProvider>(new FingerPrintProvider());
            LogSessions.Main.LogString("FingerPrint", Workflow.Get<IFingerPrintProvider>().GetFingerPrint());
            var messageSender = new MessageSenderClient(ServersProvider.ServerInfo.ServerIp, ServersProvider.ServerInfo.Port, timeout);
            var encryptedMessageSender = new EncryptedMessageSender(messageSender, LogSessions.Network,
                new ClientPacketHeader(Workflow.Get<IFingerPrintProvider>().GetFingerPrint(), SerialKeyProvider.SerialKey, (Guid?)null,
                    Environment.MachineName, PacksProvider.UsedPacksIds, VersionProvider.Version),
                Telemetric.Main);
            LogSessions.Main.LogString("SerialKey", SerialKeyProvider.SerialKey.HasValue ? "present" : null);
            LogSessions.Main.LogString("Environment.MachineName", Environment.MachineName);
            Workflow.RegisterInstance(encryptedMessageSender);
            Workflow.RegisterInstance<IEncryptedMessageSender>(encryptedMessageSender);
        }
    }
}
