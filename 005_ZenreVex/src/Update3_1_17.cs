/*
 * On the first run after an update to 3.1.17, copies the old negative "do not display second
 * diagram" settings into the new positive alternative-range settings. The global "not at all" flag
 * overrides each per-place flag.
 */
using ZenreVex.Config;

namespace ZenreVex
{
	public class Update3_1_17 : IUpdateStartupHandler
    {
		public string Version => "3.1.17";

		public void OnUpdatedFirstRun()
		{
			ConfigPreflopDiagram.I.DisplayAlternativeRangeInHUD = !ConfigPreflopDiagram.I.DoNotDisplaySecondDiagramAtAll &&
				!ConfigPreflopDiagram.I.DoNotDisplayDoubleDiagramInHUD;

			ConfigPreflopDiagram.I.DisplayAlternativeRangeInPopups = !ConfigPreflopDiagram.I.DoNotDisplaySecondDiagramAtAll
				&& !ConfigPreflopDiagram.I.DoNotDisplaySecondDiagramInMainPopup;

			ConfigPreflopDiagram.I.DisplayAlternativeRangeInStatInfo = !ConfigPreflopDiagram.I.DoNotDisplaySecondDiagramAtAll;

			ConfigPreflopDiagram.I.SeparateAlternativeRangeInStatInfo = ConfigPreflopDiagram.I.DisplaySecondDiagramSeparateInStatsPopup;
		}
	}
}
