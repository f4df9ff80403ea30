/*
 * Accepts a title only if it contains "logged in" in any letter case and also a slash.
 */
namespace ZenreVex.Hud
{
	public class VerifyTableTitlePs : IVerifyTableTitle
	{
		public bool Verify(string tableTitle)
		{
			return tableTitle.ToLower().Contains("logged in") && tableTitle.Contains("/");
		}
	}
}
