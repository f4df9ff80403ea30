/*
 * Makes a Thickness with 1 on each side flagged true and 0 on the rest.
 */
using System.Windows;

namespace Common
{
    public class ThicknessHelper
    {
        public static Thickness Create(bool left, bool top, bool right, bool bottom)
        {
            return new Thickness(left ? 1 : 0, top ? 1 : 0, right ? 1 : 0, bottom ? 1 : 0);
        }
    }
}
