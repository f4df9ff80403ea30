/*
 * Base class for named entities saved with protobuf-net. Its ProtoInclude attributes tie each
 * derived type to a fixed field number, so a stored object is read back as its concrete subclass.
 * Id, Name, IsBase, Description and the pack fields are members 1 to 8. PathDirectory has no
 * ProtoMember attribute, and IsLocked is derived from PackId. Sorting orders entities by name with
 * ordinal comparison.
 */
using System;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Model;
using ZenreVex.RangeResearch;
using ProtoBuf;

namespace ZenreVex.Common
{
	/// <summary>
	/// Each ProtoInclude tag must stay unique and unchanged and must not reuse member numbers 1 to
	/// 8. Renumbering makes previously saved streams decode into the wrong subclass or fail.
	/// </summary>
	[Serializable]
	[ProtoInclude(19, typeof(Template<BorderOptions>))]
	[ProtoInclude(20, typeof(Template<FontOptions>))]
	[ProtoInclude(25, typeof(PlayerAlias))]
	[ProtoInclude(18, typeof(TemplatedFont))]
	[ProtoInclude(10, typeof(Filter))]
	[ProtoInclude(23, typeof(Badge))]
	[ProtoInclude(24, typeof(RangeReport))]
	[ProtoInclude(21, typeof(Template<CellBackground>))]
	[ProtoInclude(22, typeof(ExpressionStat))]
	[ProtoInclude(12, typeof(StatPage))]
	[ProtoInclude(15, typeof(PlayerTypeProfile))]
	[ProtoInclude(16, typeof(TemplatedBorder))]
	[ProtoInclude(11, typeof(FilterGroup))]
	[ProtoInclude(13, typeof(HudProfile))]
	[ProtoContract]
	[ProtoInclude(17, typeof(TemplatedBackground))]
	[ProtoInclude(14, typeof(PopupProfile))]
	public class MultiEntity : ProtoObject, IComparable<MultiEntity>, IHasId<int>
	{
		private int id;

		private string name;

		private bool isBase;

		private string description;

		/// <summary>
		/// A non-blank PackId makes IsLocked true.
		/// </summary>
		[ProtoMember(5)]
		public string PackId;

		[ProtoMember(6)]
		public string PackName;

		[ProtoMember(7)]
		public bool IsHiddenInEditor;

		[ProtoMember(8)]
		public bool ShouldBeRemovedIfNotPurchased;

		private string pathDirectory;

		[ProtoMember(1)]
		public int Id
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => id;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => id = value;
		}

		[ProtoMember(2)]
		public string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => name;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => name = value;
		}

		[ProtoMember(3)]
		public bool IsBase
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => isBase;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => isBase = value;
		}

		[ProtoMember(4)]
		public string Description
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => description;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => description = value;
		}

		/// <summary>
		/// A null, empty or whitespace PackId counts as unlocked.
		/// </summary>
		public bool IsLocked
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return !string.IsNullOrWhiteSpace(this.PackId); }
		}

		public string PathDirectory
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => pathDirectory;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => pathDirectory = value;
		}

		/// <summary>
		/// A null other makes this instance sort after it. The ordinal comparison puts uppercase
		/// before lowercase, so "Zeta" precedes "alpha". string.Compare ranks a null Name below any
		/// string.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int CompareTo(MultiEntity other)
		{
			if (other == null)
			{
				return 1;
			}
			return string.Compare(this.Name, other.Name, StringComparison.Ordinal);
		}

		/// <summary>
		/// Lists and combo boxes bound to entities show Name, which may be null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return this.Name;
		}

		/// <summary>
		/// Parameterless constructor that protobuf-net can call when creating instances during
		/// deserialization.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MultiEntity()
		{
		}
	}
}
