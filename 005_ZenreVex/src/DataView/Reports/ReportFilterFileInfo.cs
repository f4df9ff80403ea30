using System;

namespace ZenreVex.DataView.Reports
{
    /// <summary>
    /// Pairs a filter with the file path it was saved to or loaded from.
    /// </summary>
    public class ReportFilterFileInfo : IEquatable<ReportFilterFileInfo>
    {
        private ReportFilter filter;
        private string fileName;

        public ReportFilter Filter
        {
            get { return filter; }
            set { filter = value; }
        }

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public override string ToString()
        {
            return FileName ?? "no file name";
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="other">The object to compare with the current object. </param>
        /// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
        public bool Equals(ReportFilterFileInfo other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if ((object) this == other)
                return true;
            // Filter equality defers to ReportFilter.Equals. FileName compares ordinally, so paths
            // differing only in letter case are unequal.
            if (!Equals(Filter, other.Filter))
                return false;
            return string.Equals(FileName, other.FileName);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object. </param>
        /// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if ((object) this == obj)
                return true;
            // An instance of a derived type never equals a base instance.
            if (obj.GetType() != GetType())
                return false;
            return Equals((ReportFilterFileInfo) obj);
        }

        /// <summary>
        /// The hash function.
        /// </summary>
        /// <returns>The <see cref="int" />.</returns>
        public override int GetHashCode()
        {
            // Both members are mutable. Changing either after the info is used as a dictionary key
            // or set item loses the entry. With both members null the hash is 0.
            return ((Filter != null ? Filter.GetHashCode() : 0) * 397) ^ (FileName != null ? FileName.GetHashCode() : 0);
        }
    }
}
