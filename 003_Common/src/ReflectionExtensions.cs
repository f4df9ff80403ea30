/*
 * Reflection helpers: copying onto one object the members of a template that differ from a newly
 * constructed T, listing public instance fields that carry a given attribute, testing for an
 * attribute, and testing whether a type implements an interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Common
{
	public static class ReflectionExtensions
	{
		/// <summary>
		/// Sets on baseObject the values of template that differ from default values and returns baseObject
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static T CopyNonDefaultValuesTo<T>(this T template, T baseObject)
			where T : new()
		{
			var defaultValue = new T();
			var properties = typeof(T).GetProperties(BindingFlags.Instance);
			for (int i = 0; i < properties.Length; i++)
			{
				var property = properties[i];
				var defValueInProperty = property.GetValue(defaultValue, null);
				var valueInTemplateProperty = property.GetValue(template, null);
				// Static Equals treats two nulls as equal and compares boxed value types by value,
				// so only a real difference is copied.
				if (!Equals(defValueInProperty, valueInTemplateProperty))
					property.SetValue(baseObject, valueInTemplateProperty, null);
			}
            var fields = typeof(T).GetFields();
            for (int i = 0; i < fields.Length; i++)
            {
                // GetFields with no flags returns the public fields, static ones included.
                var field = fields[i];
                var defValueInField = field.GetValue(defaultValue);
                var valueInTemplateField = field.GetValue(template);
                if (defValueInField is List<int>)
                {
                    // List<int> fields are compared only by element count, so a template list of
                    // the same length but with other contents is not applied, and a null template
                    // list is skipped.
                    if (valueInTemplateField != null && defValueInField.Cast<List<int>>().Count != valueInTemplateField.Cast<List<int>>().Count)
                    {
                        field.SetValue(baseObject, valueInTemplateField.Cast<List<int>>().ToList());
                    }
                }
                else if (!Equals(defValueInField, valueInTemplateField))
                {
                    field.SetValue(baseObject, valueInTemplateField);
                }
            }
            return baseObject;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IEnumerable<FieldInfo> GetFieldsWithAttribute<T>(this Type type)
			where T : Attribute
		{
			// Only public instance fields are searched; properties and non-public fields are
			// ignored.
			return type.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(x => x.HasCustomAttribute<T>());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool HasCustomAttribute<T>(this MemberInfo memberInfo)
			where T:Attribute
		{
			return memberInfo.GetCustomAttribute<T>() != null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool ImplementsInterface<T>(this Type type)
		{
			// Only an exact match with typeof(T) counts, so passing a class type as T gives false.
			return type.GetInterfaces().Contains(typeof (T));
		}
	}
}
