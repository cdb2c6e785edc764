using System;
using System.ComponentModel;

namespace EvneVan.Web.CustomEnum
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The member's [Description], or its name where it has none.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attribute == null ? value.ToString() : attribute.Description;
        }
    }
}
