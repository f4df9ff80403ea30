/*
 * Holds a four-part dotted version number that can be serialized by both protobuf and binary
 * serialization, parses it from text, and compares versions. Parse fills the four fields, Hash
 * packs them into one long through Calculate, and each comparison method packs its arguments the
 * same way before comparing the two numbers.
 */
namespace Common.Entities
{
    using ProtoBuf;
    using System;
    using System.Runtime.CompilerServices;

    [Serializable]
    [ProtoContract]
    public class ClientVersionInfo
    {
        [ProtoMember(1)]
        public int Main;
        [ProtoMember(2)]
        public int Major;
        [ProtoMember(3)]
        public int Minor;
        [ProtoMember(4)]
        public int Fix;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ClientVersionInfo Parse(string str)
        {
            string[] split = str.Split('.');
            return new ClientVersionInfo()
            {
                Main = Convert.ToInt32(split[0]),
                Major = Convert.ToInt32(split[1]),
                Minor = Convert.ToInt32(split[2]),
                Fix = Convert.ToInt32(split[3])
            };
        }

        public long Hash => Calculate(Main, Major, Minor, Fix);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsHigherOrEqual(int first, int second, int third, int forth)
        {
            return this.Hash >= Calculate(first, second, third, forth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsHigher(int first, int second, int third, int forth)
        {
            return this.Hash > Calculate(first, second, third, forth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsLower(int first, int second, int third, int forth)
        {
            return this.Hash < Calculate(first, second, third, forth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static long Calculate(int a, int b, int c, int d)
        {
            return d + c * 10000L + b * 10000L * 10000L + a * 10000L * 10000L * 10000L;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsHigher(ClientVersionInfo other)
        {
            return Hash > Calculate(other.Main, other.Major, other.Minor, other.Fix);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return $"{Main}.{Major}.{Minor}.{Fix}";
        }
    }

}
