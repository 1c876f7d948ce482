using System.Windows;
using System.Windows.Controls;
using Ralrorio.Base.Core;

namespace Ralrorio.Theme
{
    /// <summary>
    /// Interaction logic for ThemeManager.xaml
    /// </summary>
    public partial class ThemeManager : ResourceDictionary
    {
        public ThemeManager()
        {
            // Loads the dictionary's XAML-declared content, which must happen before OnChangeTheme
            // indexes MergedDictionaries.
            this.InitializeComponent();
        }

        public void OnChangeTheme(string themeXamlFileName)
        {
            // A null or empty name leaves the current theme in place.
            if (string.IsNullOrEmpty(themeXamlFileName))
                return;

            ResourceDictionary dic = CoreResource.GetResourceDictionary(this, themeXamlFileName);

            // Swaps only slot zero, leaving other merged dictionaries untouched; the slot must
            // already exist or the indexer throws.
            this.MergedDictionaries[0] = dic;
        }
    }
}
