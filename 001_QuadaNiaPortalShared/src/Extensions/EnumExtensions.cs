/*
 * Turns an enum value into display text, using its Description attribute when one is present and
 * its name otherwise.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace QuadaNia.Portal.Shared.Extensions
{
    public static class EnumExtensions
    {
        public static string GetDescription(this Enum enumValue)
        {
            // Finds the field named by ToString; a number with no named member finds nothing and
            // falls through to ToString.
            var memberInfo = enumValue.GetType().GetMember(enumValue.ToString());
            if (memberInfo != null && memberInfo.Length > 0)
            {
                // Only the first DescriptionAttribute counts. For example, ElevationMode.OneOff
                // has none, so the result is "OneOff".
                var attributes = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes != null && attributes.Count() > 0)
                {
                    return ((DescriptionAttribute)attributes.ElementAt(0)).Description;
                }
            }
            return enumValue.ToString();
        }
    }
}
