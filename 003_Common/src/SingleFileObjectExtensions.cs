/*
 * Lets any value be saved through a call on the value itself, forwarding to
 * SingleFileObjectManager; the conditional save requires T to be equatable and to expose a
 * default.
 */
using System;
using System.Runtime.CompilerServices;

namespace Common
{
	public static class SingleFileObjectExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Save<T>(this T obj)
		{
			SingleFileObjectManager.Save(obj);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SaveIfNotDefault<T>(this T obj)
			where T: IEquatable<T>, IHasDefault<T>
		{
			SingleFileObjectManager.SaveIfNotDefault(obj);
		}
	}
}
