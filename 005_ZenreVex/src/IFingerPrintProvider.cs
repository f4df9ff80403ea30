namespace ZenreVex
{
	public interface IFingerPrintProvider
	{
		string GetFingerPrint();
	}
}
