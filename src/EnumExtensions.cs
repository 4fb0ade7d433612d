using System;
using System.ComponentModel;
using System.Reflection;

namespace AddinRibbon
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The member's [Description] text, else its name.
        /// </summary>
        public static string GetDescription(this Enum Value)
        {
            // A value that is no named member, such as a combination or an undefined number, has
            // no field and falls back to its ToString.
            DescriptionAttribute Description = Value.GetType().GetField(Value.ToString())?.GetCustomAttribute<DescriptionAttribute>();
            return Description != null ? Description.Description : Value.ToString();
        }
    }
}
