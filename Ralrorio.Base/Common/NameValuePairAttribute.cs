/*
 * Attaches a display Name and a protocol Value string to an enum field; either one is null unless
 * set.
 */
using System;

namespace Ralrorio.Base.Common
{
    /// <summary>
    /// 枚举成员的显示名（Name）与协议值（Value）
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class NameValuePairAttribute : Attribute
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
