/*
 * Looks up UI strings in the Strings resource, using the culture named in
 * Settings.Default.Language, and manages themes. For themes it loads the ThemeManager type by
 * name, merges it into Application.Current.Resources and switches its theme file through
 * reflection. String lookups are static and need only the static constructor, which the runtime
 * runs before the first use of a static member. Theme work goes through the lazily created
 * Instance, whose first access needs a running WPF Application. FindRsource sees theme entries
 * only after Instance has merged the manager.
 */
using System;
using System.Globalization;
using System.Windows;
using Ralrorio.Base.Properties;
using Ralrorio.Globalization;

namespace Ralrorio.Base.Core
{
    /// <summary>
    /// 资源管理：界面字符串取自 Ralrorio.Globalization 的 Strings，主题经 Ralrorio.Theme 的 ThemeManager 载入应用程序资源
    /// </summary>
    public class CoreResource
    {
        #region 字符串键（键即文本，Strings 中没有时原样返回）
        public const string SHOW_INFO = "提示信息";
        public const string ERROR_INFO = "错误信息";
        public const string Tip = "提示";
        public const string INFO_PROCESSFINISH = "处理完成";
        public const string INFO_BANKSIGN_SUCC = "银行签约成功";
        public const string ConnectTip = "备用行情已连接";
        public const string DisConnectTip = "备用行情已断开";
        public const string TradeConnectTip = "交易已连接";
        public const string TradeDisConnectTip = "交易已断开";
        public const string CommonConnectTip = "公共服务已连接";
        public const string CommonDisConnectTip = "公共服务已断开";
        #endregion

        /// <summary>
        /// 主题管理器的类型（002 主题程序集，Base 不引用它，运行时按名载入）
        /// </summary>
        private const string ThemeManagerType = "Ralrorio.Theme.ThemeManager, Ralrorio.Theme";

        /// <summary>
        /// 缺省主题文件名（未保存主题时使用）
        /// </summary>
        public const string DefaultTheme = "Default.xaml";

        /// <summary>
        /// Guards the lazy creation in Instance, so only one theme manager is created and merged
        /// even when several threads ask at once.
        /// </summary>
        private static readonly object Locker = new object();

        private static CoreResource _instance;

        /// <summary>
        /// 已并入应用程序资源的主题管理器（字段不用 WPF 类型，字符串查找在没有 WPF 的环境中也可用）
        /// </summary>
        private readonly object _themeManager;

        static CoreResource()
        {
            // 语言设置在启动时生效
            Strings.Culture = new CultureInfo(Settings.Default.Language);
            // The client looks up one key in several cases (error, Error, ERROR); the resx holds it once
            Strings.ResourceManager.IgnoreCase = true;
        }

        private CoreResource()
        {
            // Type.GetType with true throws if the type cannot be loaded. The created object must
            // derive from ResourceDictionary for the cast below and must expose a public
            // OnChangeTheme method that takes the file name.
            _themeManager = Activator.CreateInstance(Type.GetType(ThemeManagerType, true));
            Application.Current.Resources.MergedDictionaries.Add((ResourceDictionary)_themeManager);
            // The application has the default theme as soon as Instance exists.
            ChangeTheme(DefaultTheme);
        }

        /// <summary>
        /// 单例：首次取用时把主题管理器并入应用程序资源，并载入缺省主题
        /// </summary>
        public static CoreResource Instance
        {
            get
            {
                lock (Locker)
                {
                    if (_instance == null)
                    {
                        _instance = new CoreResource();
                    }
                    return _instance;
                }
            }
        }

        /// <summary>
        /// 按键取字符串，键可以是文本、代码或数字，不分大小写；Strings 中没有此键时返回键本身
        /// </summary>
        public static string GetString(object key)
        {
            // A null key throws here; a numeric key such as 3001 is looked up as the text "3001".
            string name = key.ToString();
            // Because IgnoreCase is set in the static constructor, "Error" and "ERROR" find the
            // same entry. A missing key returns the key text itself, so GetString("提示") gives "提示"
            // if Strings lacks that entry.
            return Strings.ResourceManager.GetString(name, Strings.Culture) ?? name;
        }

        /// <summary>
        /// 取券商设置中的字符串（按键查找，规则同 GetString）
        /// </summary>
        public static string GetStringBrokerInSetting(object key)
        {
            return GetString(key);
        }

        /// <summary>
        /// 在应用程序资源（含主题）中查找资源，找不到时返回 null
        /// </summary>
        public static object FindRsource(object key)
        {
            return Application.Current.TryFindResource(key);
        }

        /// <summary>
        /// 切换主题
        /// </summary>
        /// <param name="themeXamlFileName">主题文件名，如 Default.xaml</param>
        public static void SetTheme(string themeXamlFileName)
        {
            // Going through Instance means the first SetTheme("X.xaml") also merges the manager
            // and loads Default.xaml before it switches to X.xaml.
            Instance.ChangeTheme(themeXamlFileName);
        }

        /// <summary>
        /// 载入主题所在程序集中 Themes 目录下的主题文件
        /// </summary>
        /// <param name="owner">主题管理器，主题文件与它同在一个程序集</param>
        /// <param name="themeXamlFileName">主题文件名</param>
        public static ResourceDictionary GetResourceDictionary(object owner, string themeXamlFileName)
        {
            string assemblyName = owner.GetType().Assembly.GetName().Name;
            // An owner in assembly Ralrorio.Theme with "Default.xaml" gives the pack path
            // "/Ralrorio.Theme;component/Themes/Default.xaml".
            Uri uri = new Uri(string.Format("/{0};component/Themes/{1}", assemblyName, themeXamlFileName), UriKind.Relative);
            return new ResourceDictionary { Source = uri };
        }

        private void ChangeTheme(string themeXamlFileName)
        {
            _themeManager.GetType().GetMethod("OnChangeTheme").Invoke(_themeManager, new object[] { themeXamlFileName });
        }
    }
}
