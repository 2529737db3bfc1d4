// Stand-in for Microsoft.VisualStudio.PlatformUI, Visual Studio's colour theme, which only a
// running Visual Studio provides: ordinary system colours for window background and text.
using System.Drawing;

namespace Microsoft.VisualStudio.PlatformUI
{
    public class ThemeResourceKey
    {
        internal Color color;

        internal ThemeResourceKey(Color color)
        {
            this.color = color;
        }
    }

    public static class EnvironmentColors
    {
        public static readonly ThemeResourceKey ToolWindowBackgroundColorKey = new ThemeResourceKey(SystemColors.Window);
        public static readonly ThemeResourceKey ToolWindowTextColorKey = new ThemeResourceKey(SystemColors.WindowText);
    }

    public static class VSColorTheme
    {
        public static Color GetThemedColor(ThemeResourceKey key)
        {
            return key.color;
        }
    }
}
