/*
 * Loads external content files one at a time through CustomWWW and keeps each loaded file in
 * memory under the source object that queued it. The revision number embedded in each source path
 * decides where a file comes from. Files no newer than the build revision are read from streaming
 * assets. Newer ones are read from the on-disk cache or, when the cache lacks them and a
 * connection is allowed, downloaded and written to the cache first. Every finished request returns
 * through HandleFileLoaded, which updates the shared counters, fires the events and starts the
 * next waiting file. Init must run first, because it creates both lookup tables.
 */
namespace Rennelor.Tools
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public static class FileManager
    {
        /// <summary>
        /// The start-up phase differs from normal use in two ways: each file that loads is released
        /// again at once, and a single failure cancels every unfinished file and ends the phase.
        /// </summary>
        private enum FileManagerState
        {
            Waiting,
            AttemptingToUpdateObsatiaExternalFilesOnStartUp,
            ReadyForNormalUse
        }

        private static FileManagerState fileManagerState;

        // Keep track of all loaded/loading files
        private static Dictionary<FilePath, CustomWWW> files;

        /// <summary>
        /// Reverse of files, so a finished CustomWWW can be mapped back to its source; both tables
        /// gain and lose entries together.
        /// </summary>
        private static Dictionary<CustomWWW, FilePath> sources;

        /// <summary>
        /// Files queued, minus those released or cancelled; together with filesLoaded it decides
        /// when loading is finished.
        /// </summary>
        private static int filesSentForLoading;

        /// <summary>
        /// Successful loads still tracked; releasing a completed file lowers it again.
        /// </summary>
        private static int filesLoaded;

        /// <summary>
        /// While this is set TryLoadNextFile starts nothing, which keeps requests strictly one at a
        /// time.
        /// </summary>
        private static bool currentlyLoadingFile;

        /// <summary>
        /// Build revision compared against the revision in each source path.
        /// </summary>
        private static int revision;

        private static MonoBehaviour root;

        // Optionally use the latest local data without connecting to the internet
        private static bool local;

        // Invoked once all files either failed or loaded
        // Even if there's a failed file it should still load the game with the defaults
        public static Action OnFinishedLoadingFilesWithOrWithoutErrors;

        public static Action<CustomWWW, FilePath> OnFileLoaded;

        public static Action OnErrorLoadingFile;

        /// <summary>
        /// Only the tables are created here; the counters and the state keep their values.
        /// </summary>
        public static void Init(int buildRevision, MonoBehaviour rootBehaviour, bool localMode)
        {
            revision = buildRevision;
            root = rootBehaviour;
            local = localMode;

            files = new Dictionary<FilePath, CustomWWW>();

            // A temp extra lookup table as the files contains the path as key
            sources = new Dictionary<CustomWWW, FilePath>();
        }

        /// <summary>
        /// The phase is set before anything is queued, so every file of this pass is released after
        /// loading and a failure cancels the rest.
        /// </summary>
        public static void LoadObsatiaExternalFilesOnStartUp(List<ObsatiaSource> externalFilesToLoad)
        {
            fileManagerState = FileManagerState.AttemptingToUpdateObsatiaExternalFilesOnStartUp;
            LoadObsatiaExternalFiles(externalFilesToLoad);
        }

        /// <summary>
        /// Sources already tracked, whether loaded or still pending, are skipped. While a queued
        /// file is pending, AreAllFilesLoaded is false, so the finish event comes later from
        /// HandleFileLoaded.
        /// </summary>
        public static void LoadObsatiaExternalFiles(IEnumerable<ObsatiaSource> items)
        {
            foreach (var item in items)
            {
                if (GetLoadedFile(item) == null)
                {
                    ProcessLoadingObsatiaExternalFile(item);
                }
            }

            // With nothing queued no file finishes, so the start-up phase ends here.
            if (AreAllFilesLoaded() && fileManagerState == FileManagerState.AttemptingToUpdateObsatiaExternalFilesOnStartUp)
            {
                fileManagerState = FileManagerState.ReadyForNormalUse;
            }

            // This also fires when every source was already tracked and finished.
            if (AreAllFilesLoaded() && OnFinishedLoadingFilesWithOrWithoutErrors != null)
            {
                OnFinishedLoadingFilesWithOrWithoutErrors();
            }
        }

        /// <summary>
        /// An untracked source is queued. A source that already completed while nothing else is
        /// pending gets OnFileLoaded and the finish event replayed at once. A source still loading,
        /// or a completed one while others are pending, gets no callback from here.
        /// </summary>
        public static void LoadObsatiaFile(ObsatiaSource item)
        {
            var loadedFile = GetLoadedFile(item);
            if (loadedFile == null)
            {
                ProcessLoadingObsatiaExternalFile(item);
            }
            else if (loadedFile.GetStatus() == CustomWWW.Status.Completed && AreAllFilesLoaded())
            {
                FilePath itemFilePath = sources.ContainsKey(loadedFile) ? sources[loadedFile] : null;
                if (OnFileLoaded != null)
                {
                    OnFileLoaded(loadedFile, itemFilePath);
                }

                if (OnFinishedLoadingFilesWithOrWithoutErrors != null)
                {
                    OnFinishedLoadingFilesWithOrWithoutErrors();
                }
            }
        }

        /// <summary>
        /// Example: for path /5/:res/8/Unlocker.unity3d with build revision 7, 5 &lt;= 7, so the
        /// file is read from streaming assets as :res/8/Unlocker.unity3d. With build revision 4 it
        /// goes through the cache instead.
        /// </summary>
        private static void ProcessLoadingObsatiaExternalFile(ObsatiaSource item)
        {
            if (IsObsatiaExternalFileUpToDate(item))
            {
                string path = FileManagerUtils.FindObsatiaExternalFilePath(item);
                LoadFileFromStreamingAssets(path, item);
            }
            else
            {
                TryLoadFileFromCache(item);
            }
        }

        /// <summary>
        /// The relative path drops the revision segment, but the source object stays the lookup
        /// key.
        /// </summary>
        private static void LoadFileFromStreamingAssets(string relativePath, FilePath key)
        {
            string path = FileIO.GetStreamingAssetsPath();
            string streamingAssetsPath = FileIO.GetLoadPath(path, true);
            string fullPath = System.IO.Path.Combine(streamingAssetsPath, relativePath);
            CustomWWW cwww = new CustomWWW(HandleFileLoaded, fullPath, root);
            AddNewLoadingFile(cwww, key);
        }

        /// <summary>
        /// The cache path is the source path without its leading slash, the same path
        /// DownloadAndCacheFile writes to, so a file downloaded once is found here later. With no
        /// cached copy and either local mode or no reachable network, only a warning is logged.
        /// Nothing is queued, so the source stays untracked and the GetLoaded methods return null
        /// for it.
        /// </summary>
        private static void TryLoadFileFromCache(ObsatiaSource src)
        {
            if (!FileManagerUtils.DoesFileExistInCache(src.Path.TrimStart('/')))
            {
                if (local || Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Debug.LogWarning("No internet! You must connect to the internet, because the cache is incomplete - " + src.Path);
                }
                else
                {
                    DownloadAndCacheFile(src);
                    return;
                }
            }
            else
            {
                string cachePath = FileIO.GetCachePath(true);
                string fullPath = System.IO.Path.Combine(cachePath, src.Path.TrimStart('/'));
                CustomWWW cwww = new CustomWWW(HandleFileLoaded, fullPath, root);
                AddNewLoadingFile(cwww, src);
            }
        }

        /// <summary>
        /// Dictionary.Add throws if the source or the request is already tracked, which is why
        /// callers check GetLoadedFile first. The new file only starts now if no other request is
        /// running.
        /// </summary>
        private static void AddNewLoadingFile(CustomWWW www, FilePath src)
        {
            files.Add(src, www);
            sources.Add(www, src);
            filesSentForLoading++;
            TryLoadNextFile();
        }

        private static void HandleFileLoaded(CustomWWW customWWW)
        {
            if (customWWW.Failed)
            {
                HandleLoadFileFailed(customWWW);
            }
            else
            {
                // OnFileLoaded fires even for a request that is no longer tracked, with a null
                // path.
                FilePath itemFilePath = sources.ContainsKey(customWWW) ? sources[customWWW] : null;
                if (OnFileLoaded != null)
                {
                    OnFileLoaded(customWWW, itemFilePath);
                }

                // Only tracked requests count, so a request that was cancelled and removed earlier
                // does not raise filesLoaded.
                if (sources.ContainsKey(customWWW))
                {
                    filesLoaded++;
                    currentlyLoadingFile = false;

                    bool isUpdatingOnStartUp = fileManagerState == FileManagerState.AttemptingToUpdateObsatiaExternalFilesOnStartUp;
                    // Releasing here lowers both counters again and starts the next waiting file,
                    // so start-up loads leave nothing in memory.
                    if (isUpdatingOnStartUp)
                    {
                        ClearLoadedFileFromMemory(customWWW);
                    }
                }
            }

            // Start-up example: three files are queued (sent 3). The first loads and is released
            // (sent 2, loaded 0). The second fails, and HandleLoadFileFailed cancels the
            // unfinished ones (sent 0). Now 0 >= 0, so the finish event fires.
            if (AreAllFilesLoaded())
            {
                if (OnFinishedLoadingFilesWithOrWithoutErrors != null)
                {
                    OnFinishedLoadingFilesWithOrWithoutErrors();
                }

                if (fileManagerState == FileManagerState.AttemptingToUpdateObsatiaExternalFilesOnStartUp)
                {
                    fileManagerState = FileManagerState.ReadyForNormalUse;
                }
            }
            else
            {
                // TryLoadNextFile does nothing if a request is still running.
                TryLoadNextFile();
            }
        }

        public static void WriteFileToCache(string relativePath, byte[] bytes)
        {
            string path = FileIO.GetCachePath(false);
            string fullPath = System.IO.Path.Combine(path, relativePath);
            FileIO.WriteFile(fullPath, bytes);
        }

        public static void WriteFileToCache(string relativePath, string text)
        {
            string path = FileIO.GetCachePath(false);
            string fullPath = System.IO.Path.Combine(path, relativePath);
            FileIO.WriteFile(fullPath, text);
        }

        /// <summary>
        /// Base and path are joined with no separator.
        /// </summary>
        private static void DownloadAndCacheFile(ObsatiaSource src)
        {
            string url = src.FileBase + src.Path;
            CustomWWW www = new CustomWWW(OnFileDownloadedAndReadyToBeCached, url, root);
            AddNewLoadingFile(www, src);
        }

        /// <summary>
        /// The bytes are written to the cache before HandleFileLoaded runs, so OnFileLoaded
        /// listeners already find the cached copy. A request that did not complete goes straight to
        /// the normal failure handling.
        /// </summary>
        private static void OnFileDownloadedAndReadyToBeCached(CustomWWW customWWW)
        {
            if (customWWW.GetStatus() != CustomWWW.Status.Completed)
            {
                HandleFileLoaded(customWWW);
            }
            else
            {
                byte[] bytes = customWWW.WWW.bytes;
                WriteFileToCache(sources[customWWW].Path.TrimStart('/'), bytes);
                HandleFileLoaded(customWWW);
            }
        }

        /// <summary>
        /// In the start-up phase one failure cancels every request that has not completed. Entries
        /// are collected first and removed from both tables after the loop, because a Dictionary
        /// cannot change while it is enumerated. Completed files stay. Outside start-up only the
        /// failing request is released.
        /// </summary>
        private static void HandleLoadFileFailed(CustomWWW customWWW)
        {
            currentlyLoadingFile = false;

            if (fileManagerState == FileManagerState.AttemptingToUpdateObsatiaExternalFilesOnStartUp)
            {
                LinkedList<FilePath> keysToRemove = new LinkedList<FilePath>();
                LinkedList<CustomWWW> valuesToRemove = new LinkedList<CustomWWW>();
                foreach (KeyValuePair<FilePath, CustomWWW> item in files)
                {
                    // Cancel every file that hasn't finished loading yet
                    if (item.Value.GetStatus() != CustomWWW.Status.Completed)
                    {
                        item.Value.Cancel();
                        filesSentForLoading--;
                        keysToRemove.AddLast(item.Key);
                        valuesToRemove.AddLast(item.Value);
                    }
                }

                foreach (FilePath key in keysToRemove)
                {
                    files.Remove(key);
                }

                foreach (CustomWWW value in valuesToRemove)
                {
                    sources.Remove(value);
                }

                fileManagerState = FileManagerState.ReadyForNormalUse;
            }
            else
            {
                ClearLoadedFileFromMemory(customWWW);
            }

            if (OnErrorLoadingFile != null)
            {
                OnErrorLoadingFile();
            }
        }

        /// <summary>
        /// Starts at most one WaitingToLoad request per call.
        /// </summary>
        private static void TryLoadNextFile()
        {
            if (!currentlyLoadingFile)
            {
                foreach (KeyValuePair<FilePath, CustomWWW> item in files)
                {
                    if (item.Value.GetStatus() == CustomWWW.Status.WaitingToLoad)
                    {
                        currentlyLoadingFile = true;
                        item.Value.TryLoad();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// True when nothing is pending, e.g. sent 2 and loaded 2, or sent 0 and loaded 0.
        /// </summary>
        public static bool AreAllFilesLoaded()
        {
            return filesLoaded >= filesSentForLoading;
        }

        /// <summary>
        /// The batchClearing flag keeps the tables unchanged during the foreach; both are emptied
        /// afterwards in one step.
        /// </summary>
        public static void ClearLoadedFilesFromMemory()
        {
            foreach (KeyValuePair<CustomWWW, FilePath> item in sources)
            {
                ClearLoadedFileFromMemory(item.Key, true);
            }

            files.Clear();
            sources.Clear();
            currentlyLoadingFile = false;
        }

        public static void ClearLoadedFileFromMemory(CustomWWW customWWW)
        {
            ClearLoadedFileFromMemory(customWWW, false);
        }

        /// <summary>
        /// A completed file lowers both counters, any other file only filesSentForLoading, which
        /// keeps AreAllFilesLoaded balanced. Entries are removed from the tables here only outside
        /// batch clearing.
        /// </summary>
        private static void ClearLoadedFileFromMemory(CustomWWW customWWW, bool batchClearing)
        {
            if (customWWW == null)
            {
                Debug.LogWarning("Tried to unload CustomWWW which was null.");
                return;
            }

            if (!sources.ContainsKey(customWWW))
            {
                Debug.Log("Tried to unload CustomWWW that wasn't loading/loaded");
                return;
            }

            if (customWWW.GetStatus() == CustomWWW.Status.Completed)
            {
                filesLoaded--;
            }

            filesSentForLoading--;

            // A file still loading is cancelled first, so its load stops instead of reading the
            // released WWW, and the next queued file may start.
            if (customWWW.GetStatus() == CustomWWW.Status.Loading)
            {
                currentlyLoadingFile = false;
            }
            customWWW.Cancel();
            customWWW.Dispose();

            if (!batchClearing)
            {
                files.Remove(sources[customWWW]);
                sources.Remove(customWWW);
                TryLoadNextFile();
            }
        }

        public static bool IsObsatiaExternalFileUpToDate(ObsatiaSource src)
        {
            int fileRevisionNumber = FileManagerUtils.FindObsatiaExternalFileRevisionNumber(src);
            return fileRevisionNumber <= revision;
        }

        /// <summary>
        /// Lookup is by object identity, because neither FilePath nor ObsatiaSource overrides
        /// Equals or GetHashCode, so pass the same ObsatiaSource that was queued.
        /// </summary>
        public static CustomWWW GetLoadedFile(ObsatiaSource src)
        {
            if (!IsFileLoaded(src))
            {
                return null;
            }

            return files[src];
        }

        public static AssetBundle GetLoadedAssetBundle(ObsatiaSource src)
        {
            if (!IsFileLoaded(src))
            {
                return null;
            }

            return files[src].WWW.assetBundle;
        }

        public static Texture GetLoadedTexture(ObsatiaSource src)
        {
            if (!IsFileLoaded(src))
            {
                return null;
            }

            return files[src].WWW.texture;
        }

        public static string GetLoadedText(ObsatiaSource src)
        {
            if (!IsFileLoaded(src))
            {
                return null;
            }

            return files[src].WWW.text;
        }

        /// <summary>
        /// True as soon as the source is queued, not only after it finishes.
        /// </summary>
        public static bool IsFileLoaded(ObsatiaSource src)
        {
            return files.ContainsKey(src);
        }
    }
}
