/*
 * Provides folder paths. Root starts as the process's current directory, and Config and Images are
 * rebuilt from Root on each read, for example Root\Config\Images, so assigning Root changes both.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.Config
{
public class Directories
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Directories()
    {
    }

    public static string Root;

    public static string Config
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return System.IO.Path.Combine(Root, "Config"); }
    }

    public static string Images
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return System.IO.Path.Combine(Config, "Images"); }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    static Directories()
    {
        Root = System.Environment.CurrentDirectory;
    }

}
}
