using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public interface IBigPotPolicy
    {
        bool IsBigWin(ReportHandData reportHandData);

        bool IsBigLoss(ReportHandData reportHandData);
    }
}
