/*
 * Declares an empty internal class with no members.
 */
namespace Common.Extensions
{
    using System.Runtime.CompilerServices;

    internal class StringExtensions
    {
    }
}
