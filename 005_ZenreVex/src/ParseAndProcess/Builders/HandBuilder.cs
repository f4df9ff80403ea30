/*
 * Declares an empty HandBuilder class with no members or behavior.
 */
namespace ZenreVex.ParseAndProcess.Builders
{
  public class HandBuilder
  {
  }
}
