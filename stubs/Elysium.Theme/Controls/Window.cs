// Stand-in for the Elysium theme library's window: a plain WPF window that takes its colours
// from the theme that ThemeManager lays into the application's resources.
namespace Elysium.Theme.Controls
{
    public class Window : System.Windows.Window
    {
        public Window()
        {
            SetResourceReference(BackgroundProperty, ThemeManager.BackgroundBrushKey);
            SetResourceReference(ForegroundProperty, ThemeManager.ForegroundBrushKey);
            SetResourceReference(BorderBrushProperty, ThemeManager.AccentBrushKey);
            BorderThickness = new System.Windows.Thickness(1);
        }
    }
}
