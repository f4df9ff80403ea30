/*
 * Title check that accepts every title; it is the fallback for rooms without a specific check.
 */
namespace ZenreVex.Hud
{
	public class VerifyTableTitleAlwaysTrue : IVerifyTableTitle
	{
		public bool Verify(string tableTitle)
		{
			return true;
		}
	}
}
