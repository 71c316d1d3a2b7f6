namespace Rennelor.Tools
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Path helpers over the cache folder and over the path format of Obsatia sources.
    /// </summary>
    public static class FileManagerUtils
    {
        public static void RenameFileInCache(string oldRelativePath, string newRelativePath)
        {
            string path = FileIO.GetCachePath(false);
            string oldFullPath = System.IO.Path.Combine(path, oldRelativePath);
            string newFullPath = System.IO.Path.Combine(path, newRelativePath);
            FileIO.MoveFile(oldFullPath, newFullPath);
        }

        public static void DeleteFileFromCacheIfItExists(string relativePath)
        {
            string path = FileIO.GetCachePath(false);
            string fullPath = System.IO.Path.Combine(path, relativePath);
            FileIO.DeleteFileIfItExists(fullPath);
        }

        public static void DeleteAllFilesFromCache(string relativeDirPath)
        {
            // Uses temporaryCachePath directly rather than FileIO.GetCachePath, unlike the rename
            // and delete helpers above.
            string path = Application.temporaryCachePath;
            string fullDirPath = System.IO.Path.Combine(path, relativeDirPath);
            FileIO.ClearDirectory(fullDirPath);
        }

        public static bool DoesFileExistInCache(string relativePath)
        {
            string path = Application.temporaryCachePath;
            string fullFilePath = System.IO.Path.Combine(path, relativePath);
            return FileIO.DoesFileExist(fullFilePath);
        }

        public static string FindObsatiaExternalFilePath(ObsatiaSource src)
        {
            // path str will look like /5/:res/8/Unlocker.unity3d
            int startIndex = 1; // skip "/"
            // Finds the second slash. Paths without one make IndexOf return -1, and the Substring
            // calls below then throw.
            int prefixLength = src.Path.IndexOf('/', startIndex); // skip the "/"

            // return :res/8/Unlocker.unity3d
            return src.Path.Substring(prefixLength + 1);
        }

        public static int FindObsatiaExternalFileRevisionNumber(ObsatiaSource src)
        {
            // path str will look like /5/:res/8/Unlocker.unity3d
            int startIndex = 1; // skip "/"
            int prefixLength = src.Path.IndexOf('/', startIndex); // skip the "/"

            // Start of revision number always after the leading '/'
            // return 5
            string startRevisionString = src.Path.Substring(startIndex, prefixLength - startIndex);
            // Throws FormatException if the segment between the first two slashes is not an
            // integer.
            return Convert.ToInt32(startRevisionString);
        }
    }
}
