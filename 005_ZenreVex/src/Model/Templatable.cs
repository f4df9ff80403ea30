using System;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A value that is either custom (held here) or taken from a saved Template by its id. A
    /// TemplateId of 0 means the custom value is used.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class Templatable<T> where T : class
    {
        [ProtoMember(1)]
        public int TemplateId;

        [ProtoMember(2)]
        public T CustomValue;

        public Templatable()
        {
        }

        public Templatable(T customValue)
        {
            CustomValue = customValue;
        }

        public Templatable(int templateId)
        {
            TemplateId = templateId;
        }

        /// <summary>
        /// The template's value when a template is set and still exists; otherwise the custom
        /// value.
        /// </summary>
        public T Value
        {
            get
            {
                if (TemplateId == 0)
                    return CustomValue;

                return TemplateId.GetEntity<Template<T>>()?.Value ?? CustomValue;
            }
        }

        /// <summary>
        /// Stores the value as custom and drops the link to any template.
        /// </summary>
        public void SetCustomValue(T value)
        {
            CustomValue = value;
            TemplateId = 0;
        }

        /// <summary>
        /// True when Value gives something: a custom value, or a template that still exists.
        /// </summary>
        public bool IsValid()
        {
            return TemplateId == 0 ? CustomValue != null : TemplateId.IsValidEntityId<Template<T>>();
        }
    }
}
