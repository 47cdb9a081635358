/*
 * Gives display text for an enum value: its DescriptionAttribute text when the value's field has
 * one, otherwise its ToString, and "Unknown" for null.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace QuadaNia.Instant.Privilege.Access.Common.IPCCommunication
{
    public static class EnumExtensions
    {
        public static string GetDescription(this Enum enumValue)
        {
            if (enumValue == null)
            {
                return "Unknown";
            }

            // A combined flags value or an undefined number has no field of that name. For
            // example, (ActionType)42 makes GetField("42") return null, so the method returns
            // "42".
            FieldInfo field = enumValue.GetType().GetField(enumValue.ToString());
            if (field == null)
            {
                return enumValue.ToString();
            }

            if (Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute customAttribute)
            {
                return customAttribute.Description;
            }

            return enumValue.ToString();
        }
    }
}
