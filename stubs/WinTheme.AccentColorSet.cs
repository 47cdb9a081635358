// Stand-in for the outside accent-colour library that App.SetTheme calls (WinTheme.AccentColorSet),
// which no package source serves. It is compiled into the tray and reads the user's active
// immersive colour set from uxtheme.dll (Windows only).
using System.Runtime.InteropServices;
using System.Windows.Media;

namespace WinTheme
{
    public class AccentColorSet
    {
        private readonly uint _colorSet;

        private AccentColorSet(uint colorSet)
        {
            _colorSet = colorSet;
        }

        /// <summary>
        /// The user's active immersive colour set.
        /// </summary>
        public static AccentColorSet ActiveSet => new AccentColorSet(GetImmersiveUserColorSetPreference(false, false));

        /// <summary>
        /// The set's colour of the given name, e.g. "SystemAccentDark1"; uxtheme returns it as ABGR.
        /// </summary>
        public Color this[string colorName]
        {
            get
            {
                uint colorType = GetImmersiveColorTypeFromName("Immersive" + colorName);
                uint abgr = GetImmersiveColorFromColorSetEx(_colorSet, colorType, false, 0);
                return Color.FromArgb((byte)(abgr >> 24), (byte)abgr, (byte)(abgr >> 8), (byte)(abgr >> 16));
            }
        }

        [DllImport("uxtheme.dll", EntryPoint = "#98")]
        private static extern uint GetImmersiveUserColorSetPreference(bool forceCheckRegistry, bool skipCheckOnFail);

        [DllImport("uxtheme.dll", EntryPoint = "#96", CharSet = CharSet.Unicode)]
        private static extern uint GetImmersiveColorTypeFromName(string name);

        [DllImport("uxtheme.dll", EntryPoint = "#95")]
        private static extern uint GetImmersiveColorFromColorSetEx(uint colorSet, uint colorType, bool ignoreHighContrast, uint highContrastCacheMode);
    }
}
