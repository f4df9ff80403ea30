using System;
using ZenreVex.Common;
using ZenreVex.Config;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A badge shown on players whose stats meet StatisticalExpression (a formula giving a bool):
    /// either a text with font, border and background, or an image from Config\Images.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class Badge : MultiEntity
    {
        [ProtoMember(1)]
        public StatisticalExpression StatisticalExpression = new StatisticalExpression();

        [ProtoMember(2)]
        public bool IsText;

        [ProtoMember(3)]
        public string Text;

        [ProtoMember(4)]
        public string ImageFileName;

        [ProtoMember(5)]
        public FontOptions FontOptions;

        [ProtoMember(6)]
        public BorderOptions Border;

        [ProtoMember(7)]
        public string Background;

        public string ImageFilePath => Directories.Images + "\\" + ImageFileName;
    }
}
