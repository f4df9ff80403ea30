using System.Collections.Generic;

namespace Common
{
	[ProtoBuf.ProtoContract]
	public class NestedList<T>
	{
		[ProtoBuf.ProtoMember(1)]
		public List<T> List;

		public NestedList(List<T> list)
		{
			List = new List<T>();
			List = list;
		}
	}
}
