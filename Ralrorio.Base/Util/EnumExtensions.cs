using System;
using System.Linq;
using System.Reflection;
using Ralrorio.Base.Common;

namespace Ralrorio.Base.Util
{
    /// <summary>
    /// 读取枚举成员上的 NameValuePair
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// 枚举成员的协议值
        /// </summary>
        public static string GetValue(this Enum value)
        {
            return Pair(value.GetType().GetField(value.ToString()))?.Value;
        }

        /// <summary>
        /// 协议值对应的显示名；没有成员取这个值时原样返回
        /// </summary>
        public static string ParseName<T>(this string value) where T : struct
        {
            var pair = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static).Select(Pair).FirstOrDefault(p => p != null && p.Value == value);
            return pair == null ? value : pair.Name;
        }

        private static NameValuePairAttribute Pair(FieldInfo field)
        {
            return field?.GetCustomAttribute<NameValuePairAttribute>();
        }
    }
}
