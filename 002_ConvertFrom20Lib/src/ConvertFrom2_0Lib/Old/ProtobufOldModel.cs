using Common;
using ProtoBuf.Meta;
using ZenreVex.Common;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// The protobuf layout of the 2.0 files. They were written with ProtoObject at the root and
	/// MultiEntity as its subtype 107, with Filter (10) and FilterGroup (11) under it. The current
	/// ProtoObject names the current MultiEntity there, so this model declares the old tree by hand.
	/// Old files are read through it (new SaveLoadObjectProto(ProtobufOldModel.Model)) and written
	/// in the old layout with ProtobufOldModel.Model.Serialize.
	/// </summary>
	public static class ProtobufOldModel
	{
		public static readonly RuntimeTypeModel Model = CreateModel();

		private static RuntimeTypeModel CreateModel()
		{
			var model = RuntimeTypeModel.Create();

			// ProtoObject goes in first and without its attributes, so that its tag 107 leads to
			// the old MultiEntity instead of the current one.
			model.Add(typeof(ProtoObject), false).AddSubType(107, typeof(MultiEntity));
			model[typeof(MultiEntity)].AddSubType(10, typeof(Filter)).AddSubType(11, typeof(FilterGroup));

			// NestedList has no parameterless constructor: its instances are made without one.
			model[typeof(NestedList<ActionInFilter>)].UseConstructor = false;

			return model;
		}
	}
}
