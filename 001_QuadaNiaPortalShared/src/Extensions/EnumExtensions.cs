using System;
using System.ComponentModel;
using System.Linq;

namespace QuadaNia.Portal.Shared.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Returns the first DescriptionAttribute text, otherwise the plain name.
        /// </summary>
        public static string GetDescription(this Enum GenericEnum)
        {
            // A value with no single named member (an undefined number or a flag combination)
            // finds no member and falls back to ToString.
            var memberInfo = GenericEnum.GetType().GetMember(GenericEnum.ToString());
            if (memberInfo != null && memberInfo.Length > 0)
            {
                var _Attribs = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (_Attribs != null && _Attribs.Count() > 0)
                {
                    return ((System.ComponentModel.DescriptionAttribute)_Attribs.ElementAt(0)).Description;
                }
            }
            return GenericEnum.ToString();
        }
    }
}
