/*
 * Reads a named colour of a Windows immersive colour set through uxtheme.dll functions imported by
 * ordinal. An instance keeps only the set id; each indexer read resolves the name to a colour type
 * and queries the set again, with nothing cached.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Media;

namespace BelriDor.Views.Misc
{
    /// <summary>
    /// A Windows (8 and later) immersive colour set, read through the unnamed uxtheme.dll
    /// exports; colours are named without the "Immersive" prefix, e.g. "SystemAccent".
    /// </summary>
    public sealed class AccentColorSet
    {
        private readonly uint _colorSet;

        private AccentColorSet(uint colorSet)
        {
            _colorSet = colorSet;
        }

        /// <summary>
        /// The colour set the user has chosen.
        /// </summary>
        public static AccentColorSet ActiveSet => new AccentColorSet(GetImmersiveUserColorSetPreference(false, false));

        public Color this[string colorName]
        {
            get
            {
                // The name is copied to unmanaged UTF-16 memory for the native call and freed in
                // finally even when the lookup throws.
                var name = Marshal.StringToHGlobalUni("Immersive" + colorName);
                try
                {
                    var colorType = GetImmersiveColorTypeFromName(name);
                    // The code treats all bits set as the result for an unknown name.
                    if (colorType == 0xFFFFFFFF)
                        throw new InvalidOperationException($"Unknown colour {colorName}");

                    // The value is 0xAABBGGRR.
                    var color = GetImmersiveColorFromColorSetEx(_colorSet, colorType, false, 0);
                    // Channels are reordered from the packed value: 0xFF3C78D7 gives A = 0xFF, R =
                    // 0xD7, G = 0x78, B = 0x3C.
                    return Color.FromArgb((byte)(color >> 24), (byte)color, (byte)(color >> 8), (byte)(color >> 16));
                }
                finally
                {
                    Marshal.FreeHGlobal(name);
                }
            }
        }

        #region uxtheme.dll

        [DllImport("uxtheme.dll", EntryPoint = "#95")]
        private static extern uint GetImmersiveColorFromColorSetEx(uint immersiveColorSet, uint immersiveColorType, bool ignoreHighContrast, uint highContrastCacheMode);

        [DllImport("uxtheme.dll", EntryPoint = "#96")]
        private static extern uint GetImmersiveColorTypeFromName(IntPtr name);

        [DllImport("uxtheme.dll", EntryPoint = "#98")]
        private static extern uint GetImmersiveUserColorSetPreference(bool forceCheckRegistry, bool skipCheckOnFail);

        #endregion
    }
}
