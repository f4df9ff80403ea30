using System.Windows;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    public static class SerializableThicknessExtensions
    {
        /// <summary>
        /// The stored form of a thickness (the reverse of SerializableThickness.ToThickness).
        /// </summary>
        public static SerializableThickness ToSerializableThickness(this Thickness thickness)
        {
            return new SerializableThickness(thickness.Left, thickness.Top, thickness.Right, thickness.Bottom);
        }
    }
}
