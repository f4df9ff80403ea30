/*
 * A ProgressBar subtype that adds no members of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObteTia.Controls
{
    public class MaterialProgressRing : ProgressBar
    {
    }
}
