using System;
using System.Runtime.InteropServices;

namespace ZalbeNor.Forms
{
    public static class CustomTreeViewExtensions
    {
        [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
        private static extern int SetWindowTheme(IntPtr hWnd, string pszSubAppName, string pszSubIdList);

        /// <summary>
        /// Gives a tree view the explorer look; uxtheme.dll exists on Windows only, elsewhere the tree keeps its look
        /// </summary>
        public static void SetTreeViewTheme(IntPtr treeHandle)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                SetWindowTheme(treeHandle, "explorer", null);
            }
        }
    }
}
