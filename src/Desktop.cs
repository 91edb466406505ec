/*
 * Creates or deletes a Windows desktop shortcut through the Windows Script Host shell object. The
 * shortcut launches the running executable from its startup folder. Both methods build the same
 * path from the user's desktop folder plus the file name.
 */
using IWshRuntimeLibrary;
using System;

namespace Common
{
    /// <summary>
    /// 桌面快捷方式
    /// </summary>
    public class Desktop
    {
        /// <summary>
        /// 快捷方式文件名
        /// </summary>
        private readonly string fileName;

        public Desktop()
        {
            // The leading backslash lets this name be appended directly to the desktop folder
            // path.
            fileName = "\\SHORTCUT_NAME.lnk";
        }

        /// <summary>
        /// 创建快捷方式
        /// </summary>
        public void CreateShortCut()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            var shell = new WshShell();
            var lnk = (IWshShortcut)shell.CreateShortcut(path + fileName);
            lnk.TargetPath = System.Windows.Forms.Application.ExecutablePath;
            lnk.Arguments = string.Empty;
            lnk.Description = "SHORTCUT_DESCRIPTION";
            lnk.WorkingDirectory = System.Windows.Forms.Application.StartupPath;
            // A value of 1 opens the program in a normal, activated window.
            lnk.WindowStyle = 1;
            lnk.Save();
        }

        /// <summary>
        /// 删除快捷方式
        /// </summary>
        public void RemoveShortCut()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // File.Delete does nothing when the shortcut is already missing.
            System.IO.File.Delete(path + fileName);
        }
    }
}
