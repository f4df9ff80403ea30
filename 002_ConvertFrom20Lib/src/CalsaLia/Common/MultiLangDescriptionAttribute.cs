/*
 * Holds four optional strings for an attribute: English and Russian descriptions plus English and
 * Russian detailed prefixes, each exposed through a plain get/set property. The NoInlining marks
 * keep the JIT from inlining the accessors and change no values.
 */
using System;
using System.Runtime.CompilerServices;

namespace CalsaLia.Common
{
    public class MultiLangDescriptionAttribute : Attribute
    {
        /// <summary>
        /// All four fields start null until a property setter assigns them, and no getter
        /// substitutes a default.
        /// </summary>
        string eng;
        string rus;
        string engDetailedPrevix;
        string rusDetailedPrevix;

        public string EngDes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return eng; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { eng = value; }
        }

        public string RusDes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return rus; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { rus = value; }
        }

        public string EngDetailedDesPrefix
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return engDetailedPrevix; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { engDetailedPrevix = value; }
        }

        public string RusDetailedDesPrevix
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return rusDetailedPrevix; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { rusDetailedPrevix = value; }
        }
    }
}
