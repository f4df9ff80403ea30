using System;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A named, saved value (font options, border options or cell background) that cells can refer
    /// to by the template's id instead of holding their own copy.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class Template<T> : MultiEntity
    {
        [ProtoMember(1)]
        public T Value;

        public Template()
        {
        }

        public Template(string name, T value)
        {
            Name = name;
            Value = value;
        }
    }
}
