// Test-only stand-in for WPF's collection view type that tested classes hold in fields (see PresentationFramework.csproj).
namespace System.Windows.Data
{
	public class ListCollectionView
	{
		public ListCollectionView(System.Collections.IList list) { }
	}
}
