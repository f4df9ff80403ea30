using System;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Operator between the cells and cards of a HandStrengthCard.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class HandStrengthCardOperator : ProtoObject
    {
        [ProtoMember(1, IsRequired = true)]
        public HandStrengthOperators Operator;
    }
}
