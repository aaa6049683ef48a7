// Stand-in for the Elysium theme library's theme manager: applies a light theme with one accent
// colour to the running application through Application.Current.Resources.
using System.Windows;
using System.Windows.Media;

namespace Elysium.Theme
{
    public class ThemeManager
    {
        public const string BackgroundBrushKey = "BackgroundBrush";
        public const string ForegroundBrushKey = "ForegroundBrush";
        public const string AccentBrushKey = "AccentBrush";

        public static readonly ThemeManager Instance = new ThemeManager();

        public void Light(Color accent)
        {
            var resources = Application.Current.Resources;
            resources[BackgroundBrushKey] = Brushes.White;
            resources[ForegroundBrushKey] = Brushes.Black;
            resources[AccentBrushKey] = new SolidColorBrush(accent);
        }
    }
}
