/*
 * Supplies the fixed text "(None)" to show in place of a missing value.
 */
using System.Windows;

namespace Common
{
    public class NullHelper
    {
        public static string NullComboStringValue => "(None)";
    }
}
