/*
 * Reports whether the current Windows identity is in the built-in Administrators role. Under UAC,
 * a process that is not elevated usually gets false.
 */
using System.Runtime.CompilerServices;
using System.Security.Principal;

namespace Common
{
    public class WindowsRolesHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsAdministrator()
        {
            return (new WindowsPrincipal(WindowsIdentity.GetCurrent()))
                .IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
