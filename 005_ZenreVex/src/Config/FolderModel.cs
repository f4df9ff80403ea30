/*
 * Serializable folder path record, edited through FolderViewModel.
 */
using Common;
using ProtoBuf;

namespace ZenreVex.Config
{
	[ProtoContract]
	[ViewModel(typeof(FolderViewModel))]
	public class FolderModel
	{
		[ProtoMember(1)]
		public string Path;

		public FolderModel()
		{
		}
	}
}
