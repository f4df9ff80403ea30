using System;

namespace CalsaLia.PokerMasterCore.Services
{
    /// <summary>
    /// One direction of a PokerMaster connection. Two values are equal when both ends match, so
    /// the reverse direction is a different value.
    /// </summary>
    public class SourceDestination : IEquatable<SourceDestination>
    {
        public string IPSource { get; }
        public int PortSource { get; }
        public string IPDestination { get; }
        public int PortDestination { get; }

        public SourceDestination(string ipSource, int portSource, string ipDestination, int portDestination)
        {
            IPSource = ipSource;
            PortSource = portSource;
            IPDestination = ipDestination;
            PortDestination = portDestination;
        }

        public bool Equals(SourceDestination other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return string.Equals(IPSource, other.IPSource) && PortSource == other.PortSource &&
                   string.Equals(IPDestination, other.IPDestination) && PortDestination == other.PortDestination;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SourceDestination);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = IPSource != null ? IPSource.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ PortSource;
                hashCode = (hashCode * 397) ^ (IPDestination != null ? IPDestination.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ PortDestination;
                return hashCode;
            }
        }

        public override string ToString()
        {
            return $"{IPSource}:{PortSource}->{IPDestination}:{PortDestination}";
        }
    }
}
