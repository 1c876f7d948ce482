/*
 * Marks a class with a LifeCycleType, read back through the get-only Type property. AttributeUsage
 * limits it to classes, and ApplicationScope is the one value defined.
 */
using System;

namespace Ralrorio.Base.Common
{
    /// <summary>
    /// 对象的生存期
    /// </summary>
    public enum LifeCycleType
    {
        ApplicationScope
    }

    /// <summary>
    /// 标明视图模型的生存期
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class LifeCycleAttribute : Attribute
    {
        public LifeCycleAttribute(LifeCycleType type)
        {
            Type = type;
        }

        public LifeCycleType Type { get; }
    }
}
