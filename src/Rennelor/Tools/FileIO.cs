using System.IO;

using UnityEngine;

namespace Rennelor.Tools 
{
    public static class FileIO 
    {
        public static void WriteFile(string path, byte[] bytes) 
        {
            string dirPath = Path.GetDirectoryName(path);
            // CreateDirectory does nothing if the folder already exists, so the write never fails
            // because a folder is missing. A plain file name has no folder to create.
            if (!string.IsNullOrEmpty(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            File.WriteAllBytes(path, bytes);
        }

        public static void WriteFile(string path, string text) 
        {
            string dirPath = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            File.WriteAllText(path, text);
        }

        /// <summary>
        /// Any existing file at the destination is deleted first, because FileInfo.MoveTo does not
        /// overwrite an existing file.
        /// </summary>
        public static void MoveFile(string oldPath, string newPath) 
        {
            DeleteFileIfItExists(newPath);

            FileInfo fileInfo = new FileInfo(oldPath);
            fileInfo.MoveTo(newPath);
        }

        public static void DeleteFileIfItExists(string filePath) 
        {
            if(DoesFileExist(filePath)) 
            {
                FileInfo info = new FileInfo(filePath);
                info.Delete();
            }
        }

        /// <summary>
        /// Afterwards the directory exists and is empty, whether or not it existed before; its old
        /// contents are deleted recursively.
        /// </summary>
        public static void ClearDirectory(string dirPath)
        {
            DirectoryInfo directory = new DirectoryInfo(dirPath);
            
            if ( directory.Exists )
            {
                directory.Delete( true );
            }
            
            directory.Create ();
        }

        public static bool DoesFileExist(string path) 
        {
            FileInfo fileInfo = new FileInfo(path);

            if (null == fileInfo || false == fileInfo.Exists) 
            {
                return false;
            }

            return true;
        }

        public static string GetCachePath(bool unityWwwFormat = false)
        {
            string cachePath = Application.temporaryCachePath;

            if ( unityWwwFormat == true )
            {
                cachePath = FileIO.GetLoadPath(cachePath);
            }

            return cachePath;
        }
        
        public static string GetStreamingAssetsPath()
        {
            return Application.dataPath + "!/assets";
        }

        public static string GetLoadPath(string path, bool insideArchive = false)
        {
            string loadPath;

            if(insideArchive)
            {
                loadPath = "jar:file://" + path;
            }
            else
            {
                loadPath = "file://" + path;
            }

            return loadPath;
        }
    }
}
