using System;
using System.Collections.Generic;
using Gurock.SmartInspect;
using PacketDotNet;
using SharpPcap;

namespace CalsaLiaLive.Traffic
{
    /// <summary>
    /// Captures TCP traffic on every capture device of the machine and raises PacketReceived
    /// for each segment that carries a payload. Capture needs a packet capture driver
    /// (WinPcap/Npcap on Windows); devices that can't be opened are logged and skipped.
    /// </summary>
    public class TrafficSniffer
    {
        private const string DefaultFilter = "tcp";

        private readonly string _filter;
        private readonly Session _log;
        private readonly List<ICaptureDevice> _devices = new List<ICaptureDevice>();
        private readonly object _lock = new object();

        public event EventHandler<PacketReceivedEventArgs> PacketReceived;

        /// <summary>
        /// filter is a capture filter expression; null captures all TCP traffic.
        /// </summary>
        public TrafficSniffer(string filter, Session log)
        {
            _filter = filter ?? DefaultFilter;
            _log = log;
        }

        public bool IsStarted
        {
            get
            {
                lock (_lock)
                    return _devices.Count > 0;
            }
        }

        /// <summary>
        /// Starts capturing on every device that opens. Returns the number of devices
        /// capturing.
        /// </summary>
        public int Start()
        {
            lock (_lock)
            {
                if (_devices.Count > 0)
                    return _devices.Count;

                foreach (ILiveDevice device in CaptureDeviceList.Instance)
                {
                    try
                    {
                        device.OnPacketArrival += OnPacketArrival;
                        device.Open(DeviceModes.None, 1000);
                        device.Filter = _filter;
                        device.StartCapture();
                        _devices.Add(device);
                        _log?.LogMessage($"Capturing on {device.Name} ({device.Description}) with filter \"{_filter}\"");
                    }
                    catch (Exception ex)
                    {
                        device.OnPacketArrival -= OnPacketArrival;
                        _log?.LogException($"Failed to capture on {device.Name}", ex);
                        try
                        {
                            device.Close();
                        }
                        catch (Exception)
                        {
                            // the device was not opened
                        }
                    }
                }

                return _devices.Count;
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                foreach (ICaptureDevice device in _devices)
                {
                    try
                    {
                        device.OnPacketArrival -= OnPacketArrival;
                        device.StopCapture();
                        device.Close();
                    }
                    catch (Exception ex)
                    {
                        _log?.LogException($"Failed to stop capture on {device.Name}", ex);
                    }
                }
                _devices.Clear();
            }
        }

        private void OnPacketArrival(object sender, PacketCapture capture)
        {
            try
            {
                RawCapture raw = capture.GetPacket();
                Packet packet = Packet.ParsePacket(raw.LinkLayerType, raw.Data);
                IPPacket ip = packet.Extract<IPPacket>();
                TcpPacket tcp = packet.Extract<TcpPacket>();
                if (ip == null || tcp == null || tcp.PayloadData == null || tcp.PayloadData.Length == 0)
                    return;

                PacketReceived?.Invoke(this, new PacketReceivedEventArgs
                {
                    Source = new IpAddressPort(ip.SourceAddress.ToString(), tcp.SourcePort),
                    Destination = new IpAddressPort(ip.DestinationAddress.ToString(), tcp.DestinationPort),
                    Data = tcp.PayloadData,
                    Time = raw.Timeval.Date.ToLocalTime()
                });
            }
            catch (Exception ex)
            {
                _log?.LogException("Failed to handle captured packet", ex);
            }
        }
    }
}
