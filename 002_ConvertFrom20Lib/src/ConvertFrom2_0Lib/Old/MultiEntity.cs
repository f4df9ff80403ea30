using System;
using Common;
using ZenreVex.Common;
using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// Contains data for a specific entity/session to be multi tabled.
	/// </summary>
	[Serializable]
	[ProtoContract]
	public class MultiEntity : ProtoObject, IComparable<MultiEntity>
	{
		private int mID;
		private string mName;
		private bool mIsBase;
		private string mDescription;

		/// <summary>
		/// The id of entity/session for which to run multi tabling.
		/// </summary>
		[ProtoMember(1)]
		public int Id
		{
			get { return this.mID; }
			set { this.mID = value; }
		}

		/// <summary>
		/// Value of session name.
		/// </summary>
		[ProtoMember(2)]
		public string Name
		{
			get { return this.mName; }
			set { this.mName = value; }
		}

		/// <summary>
		/// Flag indicating if is a base or extension.
		/// </summary>
		[ProtoMember(3)]
		public bool IsBase
		{
			get { return this.mIsBase; }
			set { this.mIsBase = value; }
		}

		/// <summary>
		/// Description of assocaited session.
		/// </summary>
		[ProtoMember(4)]
		public string Description
		{
			get { return this.mDescription; }
			set { this.mDescription = value; }
		}

		/// <summary>
		/// Flag to indicate that this object should not be modified.
		/// </summary>
		public bool IsLocked
		{
			// Always true for this type; there is no setter.
			get { return true; }
		}

		/// <summary>
		/// Compares this object to another object.
		/// </summary>
		/// <param name="other">The other object.</param>
		/// <returns></returns>
		public int CompareTo(MultiEntity other)
		{
			// A null other sorts before this instance.
			if (other == null)
				return 1;

			// Uses string.CompareTo, so a null Name on this instance throws, while a null
			// other.Name sorts before any non-null name.
			return Name.CompareTo(other.Name);
		}

		/// <summary>
		/// Returns the name of this object
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return Name;
		}
	}
}
