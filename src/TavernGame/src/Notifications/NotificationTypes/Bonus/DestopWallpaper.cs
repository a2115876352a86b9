/*
 * Sets the Windows desktop wallpaper from a Unity texture. The texture is encoded to PNG, decoded
 * with System.Drawing and written as a BMP in the temp folder. The chosen layout is then stored in
 * the current user's desktop registry key, and SystemParametersInfo applies the file. Only the
 * static Set is usable, since the constructor is private.
 */
using System;
using Microsoft.Win32;
using UnityEngine;
using System.Runtime.InteropServices;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace TavernGame.src.Notifications.NotificationTypes.Bonus
{
    public sealed class DestopWallpaper
    {
        #region Constants
        private const int SPI_SETDESKWALLPAPER = 20;
        private const int SPIF_UPDATEINIFILE = 0x1;
        private const int SPIF_SENDWININICHANGE = 0x2;
        #endregion

        #region Enumarators
        public enum Style : int
        {
            Tiled,
            Centered,
            Stretched
        }
        #endregion

        private DestopWallpaper()
        {
        }

        #region Methhods

        /// <summary>
        /// Set the Desktop wall paper.
        /// </summary>
        public static void Set(Texture2D texture, Style style)
        {
            byte[] bytes = texture.EncodeToPNG();

            MemoryStream ms = new MemoryStream(bytes);
            ms.Seek(0, SeekOrigin.Begin);

            // The image decoded from the stream needs the stream open until it is saved.
            Image image = Image.FromStream(ms);

            // The same temp file name is reused, so each call overwrites the previous wallpaper
            // image.
            string tempPath = Path.Combine(Path.GetTempPath(), "wallpaper.bmp");

            image.Save(tempPath, ImageFormat.Bmp);
            ms.Close();
            ms = null;

            RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop", true);
            // Layout values are written as strings: Stretched is 2 with no tiling, Centered is 1
            // with no tiling, and Tiled is 1 with tiling on.
            if (style == Style.Stretched)
            {
                key.SetValue(@"WallpaperStyle", 2.ToString());
                key.SetValue(@"TileWallpaper", 0.ToString());
            }

            if (style == Style.Centered)
            {
                key.SetValue(@"WallpaperStyle", 1.ToString());
                key.SetValue(@"TileWallpaper", 0.ToString());
            }

            if (style == Style.Tiled)
            {
                key.SetValue(@"WallpaperStyle", 1.ToString());
                key.SetValue(@"TileWallpaper", 1.ToString());
            }

            // The flags save the change to the user profile and broadcast it so other windows pick
            // up the new wallpaper.
            SystemParametersInfo(SPI_SETDESKWALLPAPER,
                0,
                tempPath,
                SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
        }
        #endregion

        #region Win32
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern int SystemParametersInfo(int uAction, int uParam, String lpvParam, int fuWinIni);
        #endregion
    }
}
