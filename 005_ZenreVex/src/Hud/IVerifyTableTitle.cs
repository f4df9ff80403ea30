/*
 * Declares two table-title helpers: one accepts or rejects a title, and the other extracts
 * TableTitleData from it.
 */
namespace ZenreVex.Hud
{
    public interface IVerifyTableTitle
    {
        bool Verify(string tableTitle);
    }

    public interface ITableTitleDataHelper
    {
        ClientServerCommon.TableTitleData GetData(string tableTitle);
    }
}
