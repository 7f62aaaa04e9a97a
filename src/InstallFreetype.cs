/*
 * Builds the list of font files offered for 3D text: TrueType fonts bundled under
 * StreamingAssets/FreetypeFont come first, followed by the TrueType and OpenType fonts in the
 * Windows font folder. Bundled fonts, and the first font of the Specific subfolder, are copied
 * into that system folder when it exists, and the list then holds the copied paths. The font
 * chosen by GetSpecificFontPath is taken out of the combined list, and two out counts split the
 * rest into bundled and system parts. Off Windows the system folder path is empty, so nothing is
 * copied and only bundled fonts are listed.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PriviZo.FlyingText3D
{
    public class InstallFreetype
    {
        /// <summary>
        /// Kept apart from the bundled fonts: GetFontPath searches only the top level of
        /// StreamingAssets/FreetypeFont, so fonts in this subfolder are never listed among the
        /// bundled ones.
        /// </summary>
        public static string ProjectSpecificFontFolder
        {
            get
            {
                return UnityEngine.Application.streamingAssetsPath + "/FreetypeFont/Specific";
            }
        }

        /// <summary>
        /// Gets the font path.
        /// </summary>
        /// <param name="ppt3DFontCount">The ppt3 d font count.</param>
        /// <param name="systemFontCount">The system font count.</param>
        /// <returns>List&lt;System.String&gt;.</returns>
        public static List<string> GetFontPath(out int ppt3DFontCount, out int systemFontCount)
        {
            List<string> fontPathList = new List<string>();
            ppt3DFontCount = 0;
            systemFontCount = 0;
            try
            {
                string folderPath = UnityEngine.Application.streamingAssetsPath + "/FreetypeFont";
                if (Directory.Exists(folderPath))
                {
                    fontPathList.AddRange(Directory.GetFiles(folderPath, "*.ttf"));

                    // Each bundled font is copied into the system font folder. When the copy
                    // succeeds, or a file of that name is already there, the entry becomes the
                    // system-folder path; otherwise the StreamingAssets path stays.
                    for (int i = 0; i < fontPathList.Count; i++)
                    {
                        string toPath = null;
                        if (CopyFileToFolder(fontPathList[i], SystemFontFolder, out toPath))
                        {
                            fontPathList[i] = toPath;
                        }
                    }
                }

                // Counted before any system fonts are appended, so the first ppt3DFontCount
                // entries are the bundled fonts.
                ppt3DFontCount = fontPathList.Count;

                // On platforms other than Windows this is an empty string, Directory.Exists
                // returns false, and the system-font step is skipped.
                folderPath = SystemFontFolder;
                folderPath = folderPath.Replace("\\", "/");
                if (Directory.Exists(folderPath))
                {
                    fontPathList.AddRange(Directory.GetFiles(folderPath, "*.ttf"));
                    fontPathList.AddRange(Directory.GetFiles(folderPath, "*.otf"));
                }

                // GetSpecificFontPath also copies its font. Only the first matching entry is
                // removed; a null result or a path that is not in the list gives -1, and nothing
                // is removed.
                int findIndex = fontPathList.IndexOf(GetSpecificFontPath());
                if (findIndex >= 0)
                {
                    fontPathList.RemoveAt(findIndex);
                }
                // The system count is whatever follows the bundled entries once that removal has
                // been made.
                systemFontCount = fontPathList.Count - ppt3DFontCount;
            }
            catch (Exception e)
            {
                // On any exception the error is logged and the list built so far is returned. Each
                // count keeps the value it had when the failure happened, so systemFontCount stays
                // 0 if the failure came before its assignment.
                Log.LogError(e);
            }

            return fontPathList;
        }

        /// <summary>
        /// Returns the first .ttf path that Directory.GetFiles reports in the Specific folder,
        /// preferring its copy in the system font folder. The source path is returned when no copy
        /// can be made, and null when the folder is missing or holds no .ttf file.
        /// </summary>
        public static string GetSpecificFontPath()
        {
            string folderPath = ProjectSpecificFontFolder;
            if (System.IO.Directory.Exists(folderPath))
            {
                string[] fonts = Directory.GetFiles(folderPath, "*.ttf");
                if (fonts.Length > 0)
                {
                    string toPath = null;
                    if (CopyFileToFolder(fonts[0], SystemFontFolder, out toPath) == false)
                    {
                        return fonts[0];
                    }

                    return toPath;
                }
            }

            return null;
        }

        /// <summary>
        /// Copies the file into toFolder unless a same-named file already exists there, and never
        /// overwrites. Without the folder (off Windows there is no system font folder) or on
        /// failure it returns false; toFilePath may then hold the target path, so callers use the
        /// source path instead.
        /// </summary>
        private static bool CopyFileToFolder(string filePath, string toFolder, out string toFilePath)
        {
            // Assigned before anything can fail, so the out parameter has a value on every return
            // path.
            toFilePath = filePath;
            FileInfo fileInfo = new FileInfo(filePath);
            try
            {
                if (!Directory.Exists(toFolder))
                {
                    return false;
                }
                toFilePath = System.IO.Path.Combine(toFolder, fileInfo.Name);
                if (File.Exists(toFilePath) == false)
                {
                    File.Copy(filePath, toFilePath, true);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        private static string SystemFontFolder
        {
            get
            {
                if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsEditor
                    || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsPlayer)
                {
                    // The parent of the System directory is the Windows folder
                    // (C:\Windows\System32 gives C:\Windows). Its Fonts subfolder is returned with
                    // forward slashes.
                    DirectoryInfo info = Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.System));
                    return info.FullName.Replace("\\", "/") + "/Fonts";
                }

                // Empty on every other platform; callers test it with Directory.Exists, which
                // treats an empty path as a folder that does not exist.
                return string.Empty;
            }
        }
    }
}
