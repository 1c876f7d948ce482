/*
 * Static methods return fixed codes: AppTypeLegend gives the two application-type strings, and
 * BaseAppType's DZ and ZJ give project-type strings. Because they are methods rather than
 * constants, their results cannot initialize const fields, so GU and CU store them in static
 * readonly fields.
 */
namespace Ralrorio.Base.Api
{
    /// <summary>
    /// 应用类型（Settings.AppType）的取值
    /// </summary>
    public static class OptionUtil
    {
        public static class AppTypeLegend
        {
            public static string BusinessLogicBase()
            {
                return "liyun";
            }

            public static string Option1()
            {
                return "zjhb";
            }
        }
    }

    /// <summary>
    /// 项目类型（请求中的 ProjectType）
    /// </summary>
    public static class BaseAppType
    {
        public static class DZ
        {
            public static string BusinessLogicBase()
            {
                return "DZ";
            }
        }

        public static class ZJ
        {
            public static string BusinessLogicBase()
            {
                return "ZJ";
            }
        }
    }
}
