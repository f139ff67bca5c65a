/*
 * Coordinates Addressable bundle loading for chapter "sets": it builds bundle names from prefix
 * fields plus chapter numbers taken from the GlobalConst tables, and it loads single chapters,
 * whole sets or lists of sets. The shared list m_bundlesForDownload holds the bundles of the
 * current batch that are still pending. OnAssetDownloaded shrinks that list as completion events
 * arrive and reports a fraction of the batch. At trigger levels and at the final level of a set,
 * the next set is checked in order: loaded, then cached, then network, then free space. Problem
 * windows and retry callbacks are raised through EventHolder. A download error sets the provider's
 * error flag, and RepeatOperation later replays the operation stored by DownloadSetsIfNeeded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.ModelsData.DataModelsResource;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using Task = System.Threading.Tasks.Task;
using Assets.Scripts.System.Tools;
using Cysharp.Threading.Tasks;
using UnityEngine;
using DataModelsResource = Assets.Scripts.ModelsData.DataModelsResource.DataModelsResource;
using Random = System.Random;

namespace Assets.Scripts.System.Application
{
    /// <summary>
    /// Only the constructor has to run before Initialize. Event-driven progress, neighbour
    /// preloading and error retry work only after Initialize has subscribed the handlers.
    /// </summary>
    public class ResourceService : IResourceService
    {
        /// <summary>
        /// Source of the completed-level count read by CheckMapBandle. Other methods read level
        /// progress through ApplicationContainer instead.
        /// </summary>
        private LevelDataController m_levelDataProgress;
        private IAssets m_assetsProvider;
        /// <summary>
        /// Name, NameBegin and NameEnd on these bundle models are prefixes; a chapter or set number
        /// is appended to them to form a bundle key, e.g. Name + 3.
        /// </summary>
        private DataModelsResource.MapBandle m_mapData;
        private DataModelsResource.SBBandle m_sbData;
        private DataModelsResource.PazzleBundl m_puzzleData;
        private DataModelsResource.HistoryBandl m_historyData;

        private global::System.Tools.CoroutineHandler.CoroutineRunner m_coroutineRunner;

        /// <summary>
        /// Bundles of the current batch that have not yet reported completion. It is null when no
        /// batch is in progress, and each PreloadSet, PreloadListOfSets or LoadSet call replaces
        /// it.
        /// </summary>
        private List<string> m_bundlesForDownload;
        /// <summary>
        /// Batch size captured when the batch starts; OnAssetDownloaded uses it as the denominator
        /// of the progress fraction.
        /// </summary>
        private int m_totalBundlesForDownload;
        private EventHolder m_eventHolder;

        /// <summary>
        /// Set only by DownloadSetsIfNeeded; RepeatOperation invokes it after a download error so
        /// that the whole download decision runs again.
        /// </summary>
        private global::System.Action m_currentPendingOperation;

        /// <summary>
        /// Stores the dependencies, then starts the bundle size queries at once, so they are
        /// already running before Initialize subscribes any events.
        /// </summary>
        public ResourceService(IAssets assetseProvider, DataModelsResource.MapBandle mapDataModels,
            DataModelsResource.SBBandle sbDataModels, DataModelsResource.PazzleBundl puzzleDataModels,
            DataModelsResource.HistoryBandl historyDataModels, LevelDataController levelDataController,
            global::System.Tools.CoroutineHandler.CoroutineRunner coroutineRunner, EventHolder eventHolder)
        {
            m_assetsProvider = assetseProvider;
            m_mapData = mapDataModels;
            m_sbData = sbDataModels;
            m_puzzleData = puzzleDataModels;
            m_historyData = historyDataModels;
            m_levelDataProgress = levelDataController;
            m_coroutineRunner = coroutineRunner;
            m_eventHolder = eventHolder;
            InitializeBundleSizes();
        }

        public void Initialize()
        {
            // Subscriptions are added on every call, so calling Initialize twice would run each
            // handler twice per event.
            InitEvents();
        }

        private void InitEvents()
        {
            m_eventHolder.OnPreloadNeighbourChaptersEvent += PreloadMapData;
            m_eventHolder.OnAssetDownloadCompleteEvent += OnAssetDownloaded;
            m_eventHolder.OnDownloadInternetErrorEvent += HandleInetDownloadError;
        }

        public void InitializeBundleSizes()
        {
            // Starts at set 1, so set 0 is never queried; LoadSet likewise treats set 0 as shipped
            // in the build. One coroutine is started for each name, and names shared between sets
            // are queried more than once.
            for (int i = 1; i < ApplicationContainer.Instance.GlobalConst.ADDRESSABLE_BUNDLE_SETS.Count; i++)
            {
                foreach (string bundleName in GetBundleNamesOfSet(i))
                {
                    m_coroutineRunner.StartCoroutine(m_assetsProvider.GetBundleDownloadSize(bundleName));
                }
            }
        }

        /// <summary>
        /// async void, so callers cannot await it or observe exceptions; CheckMapBandle runs in the
        /// background after the first await.
        /// </summary>
        public async void PreLoad()
        {
            await CheckMapBandle();
        }

        public void PreLoadMap()
        {
            // The map index is zero-based while bundle suffixes start at 1: map index 0 gives Name
            // + "1". The bundle is loaded only when it is already cached; otherwise nothing
            // happens.
            string mapName = m_mapData.Name + (ApplicationContainer.Instance.DataBaseHolder.LevelDataController
                .GetCurrentMapIndex() + 1);
            if (m_assetsProvider.IsBundleInCache(mapName))
            {
                Load(mapName);
            }
        }

        public async void PreLoadPazzle()
        {
        }

        public async void PreLoadHistory()
        {
        }

        public async Task PreLoadStarBulding()
        {
            await CheckSB();
        }

        public void Preload(string nameBandle)
        {
        }

        public void ClinUpAssets()
        {
            // Cleanup is fully delegated to the asset provider; no local state such as the pending
            // list is reset here.
            m_assetsProvider.ClinUp();
        }

        /// <summary>
        /// The name is used directly as the Addressables key, and the loaded prefab is returned to
        /// the caller.
        /// </summary>
        public async Task<GameObject> GetResorce(string name)
        {
            Debug.Log($"[Addressable] Get Resource: {name}");
            return await m_assetsProvider.Load<GameObject>(name);
        }

        /// <summary>
        /// History bundles hold StoryBackgroundData rather than prefabs; LoadBundles routes names
        /// containing the history prefixes through this method.
        /// </summary>
        public async Task<StoryBackgroundData> GetHistoryResurces(string name)
        {
            Debug.Log($"[Addressable] Get History Resource: {name}");
            return await m_assetsProvider.Load<StoryBackgroundData>(name);
        }

        /// <summary>
        /// Loads only to warm the provider and discards the result. Callers in this class mostly do
        /// not await it, so loads overlap.
        /// </summary>
        private async Task Load(string name)
        {
            await m_assetsProvider.Load<GameObject>(name);
        }

        private async Task CheckSB()
        {
        }

        /// <summary>
        /// Loads the maps of the previous chapter and the next chapter, plus the next chapter's
        /// puzzle. The bounds are the first number of the first set and the last number of the last
        /// set. With sets [[1,2,3],[4,5]], chapter 1 loads no previous map and chapter 5 loads no
        /// next map or puzzle.
        /// </summary>
        public void PreloadMapData(int currentChapter)
        {
            Debug.Log($"[Addressable] Preload Map Data for chapter {currentChapter}");
            if (currentChapter > ApplicationContainer.Instance.GlobalConst.ADDRESSABLE_BUNDLE_SETS.First().First())
            {
                string previousMap = m_mapData.Name + (currentChapter - 1);

                Debug.Log($"[Addressable] Preload Map Data: try to load previous chapter {previousMap}");
                Load(previousMap);
            }


            if (currentChapter < ApplicationContainer.Instance.GlobalConst.ADDRESSABLE_BUNDLE_SETS.Last().Last())
            {
                string nextMapName = m_mapData.Name + (currentChapter + 1);
                string nextPuzzleName = m_puzzleData.Name + (currentChapter + 1);

                Debug.Log($"[Addressable] Preload Map Data: try to load next chapter {nextMapName} and puzzle {nextPuzzleName}");
                // && binds tighter than ||, so loading goes ahead without a network check when
                // both next bundles have a known size of zero, or when neither has a known size.
                // Sizes {map5: 0, puzzle5: 1200} match neither case and take the network path.
                Dictionary<string, long> downloadSizes = m_assetsProvider.GetBundleSizes();

                if (downloadSizes.ContainsKey(nextMapName) && downloadSizes[nextMapName] == 0 &&
                    downloadSizes.ContainsKey(nextPuzzleName) && downloadSizes[nextPuzzleName] == 0 ||
                    !downloadSizes.ContainsKey(nextMapName) && !downloadSizes.ContainsKey(nextPuzzleName))
                {
                    Debug.Log($"[Addressable] Preload Map Data: load map {nextMapName} and puzzle {nextPuzzleName} from cache");
                    Load(nextMapName);
                    Load(nextPuzzleName);
                }
                else
                {
                    // TestNetwork takes a callback. The two loads start only if the network then
                    // reports internet available; otherwise nothing is loaded and no window is
                    // shown.
                    ApplicationContainer.Instance.ApplicationController.TestNetwork(() =>
                    {
                        if (ApplicationContainer.Instance.ApplicationController.IsInternetAvailable())
                        {
                            Debug.Log($"[Addressable] Preload Map Data: load map {nextMapName} and puzzle {nextPuzzleName} from server");
                            Load(nextMapName);
                            Load(nextPuzzleName);
                        }
                    });
                    Debug.Log($"[Addressable] Preload Map Data: map {nextMapName} and puzzle {nextPuzzleName}: not in cache and no connection to server");
                }
            }
        }

        /// <summary>
        /// Thresholds on completed levels. From 0 to 24, map 1 is loaded; from 10 on, map 2 is
        /// loaded. So 15 completed loads both, 30 loads only map 2, and a negative count loads
        /// neither.
        /// </summary>
        private async Task CheckMapBandle()
        {
            if (m_levelDataProgress.GetLevelCountComplete() >= 0 &&
                m_levelDataProgress.GetLevelCountComplete() <= 24)
            {
                string nameMapBandle = m_mapData.Name + 1;
                await Load(nameMapBandle);
            }

            if (m_levelDataProgress.GetLevelCountComplete() >= 10)
            {
                string nameMapBandle = m_mapData.Name + 2;
                await Load(nameMapBandle);
            }
        }


        /// <summary>
        /// Turns the current map index into a set index through ADDRESSABLE_CHAPTERS_FOR_SETS. The
        /// index is clamped to the last entry, so with 3 entries a map index of 7 reads entry 2. A
        /// negative index would throw on the list access.
        /// </summary>
        public int GetCurrentSetIndex()
        {
            int mapIndex = ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetCurrentMapIndex();
            int numberOfSets = ApplicationContainer.Instance.GlobalConst.ADDRESSABLE_CHAPTERS_FOR_SETS.Count;

            mapIndex = Mathf.Min(mapIndex, numberOfSets - 1);
            Debug.Log($"[Addressable] Current map index: {mapIndex}. Current set: {ApplicationContainer.Instance.GlobalConst.ADDRESSABLE_CHAPTERS_FOR_SETS[mapIndex]}");

            return ApplicationContainer.Instance.GlobalConst.ADDRESSABLE_CHAPTERS_FOR_SETS[mapIndex];
        }

        /// <summary>
        /// True only if every bundle of the set is loaded. GetBundleNamesOfSet always adds at least
        /// the SB bundle, so the list is never empty.
        /// </summary>
        private bool IsSetLoaded(int index)
        {
            return GetBundleNamesOfSet(index).All(bundleName => m_assetsProvider.IsBundleLoaded(bundleName));
        }

        /// <summary>
        /// Same all-bundles rule as IsSetLoaded, but against the provider's cache instead of loaded
        /// bundles.
        /// </summary>
        private bool IsSetCached(int index)
        {
            return GetBundleNamesOfSet(index).All(bundleName => m_assetsProvider.IsBundleInCache(bundleName));
        }

        /// <summary>
        /// Replaces any batch in progress, so completion events for bundles of the earlier batch
        /// are ignored from then on.
        /// </summary>
        public void PreloadSet(int index)
        {
            Debug.Log($"[Addressable] Preload set: {index}");
            m_bundlesForDownload = GetBundleNamesOfSet(index);
            LoadBundles();
        }

        /// <summary>
        /// Merges the names of several sets into one batch, which gives one progress bar and one
        /// completion event.
        /// </summary>
        public void PreloadListOfSets(List<int> setsList)
        {
            Debug.Log($"[Addressable] Preload set list");
            m_bundlesForDownload = new List<string>();
            foreach (int setNumber in setsList)
            {
                Debug.Log($"[Addressable] Preload set from list: {setNumber}");
                m_bundlesForDownload.AddRange(GetBundleNamesOfSet(setNumber));
            }
            // A set adds the map and puzzle of the chapter after its last one, and those names can
            // also belong to another set in the list. Distinct keeps each bundle counted once in
            // the progress total.
            m_bundlesForDownload = m_bundlesForDownload.Distinct().ToList();
            LoadBundles();
        }

        private void LoadBundles()
        {
            List<string> foundAssets = new List<string>();
            // Bundles already loaded are dropped and the total is set before the loads start, so
            // the list holds only the bundles still expected to report a download (a cached one
            // can report during the loop) and the percent goes from zero to exactly one.
            m_bundlesForDownload.RemoveAll(bundleName => m_assetsProvider.IsBundleLoaded(bundleName));
            m_totalBundlesForDownload = m_bundlesForDownload.Count;
            // Iterates a copy, because OnAssetDownloaded can remove entries while this loop is
            // still issuing loads.
            foreach (var bundleName in m_bundlesForDownload.ToList())
            {
                // Stops issuing loads while the provider is in error. The unstarted names stay
                // pending, and RepeatOperation clears the flag before replaying.
                if (m_assetsProvider.IsError())
                {
                    Debug.Log($"[Addressable] Asset provider is in error state");
                    return;
                }
                if (!m_assetsProvider.IsBundleLoaded(bundleName))
                {
                    // History bundles are recognised by their prefix substring. They are loaded as
                    // StoryBackgroundData and skip the cache check below.
                    if (bundleName.Contains(m_historyData.NameBegin) ||
                        bundleName.Contains(m_historyData.NameEnd))
                    {
                        GetHistoryResurces(bundleName);
                        continue;
                    }
                    if (m_assetsProvider.IsBundleInCache(bundleName))
                    {
                        Load(bundleName);
                    }
                    else
                    {
                        Load(bundleName);
                    }
                }
                else
                {
                    // Bundles that became loaded during the loop are collected here and removed
                    // afterwards, so they are not awaited.
                    foundAssets.Add(bundleName);
                }
            }

            foreach (var bundleName in foundAssets)
            {
                // Null-conditional because OnAssetDownloaded sets the list to null once it
                // empties, and that can happen while this method is still running.
                m_bundlesForDownload?.Remove(bundleName);
            }
            
        }

        /// <summary>
        /// Handles a completion event. Names that are not pending, or that arrive when no batch is
        /// active, are ignored, so duplicate events do not move the progress.
        /// </summary>
        private void OnAssetDownloaded(string asset)
        {
            if (m_bundlesForDownload == null || !m_bundlesForDownload.Contains(asset))
            {
                Debug.Log($"[Addressable] Can't find asset in bundle list, return");
                return;
            }

            m_bundlesForDownload.Remove(asset);
            // Fraction of the batch done: with a total of 10 and 3 bundles left, (10 − 3) / 10 =
            // 0.7.
            float percent = (m_totalBundlesForDownload - m_bundlesForDownload.Count) / (float)m_totalBundlesForDownload;
            m_eventHolder.UpdateSetDownloadPercent(percent);

            // When the last pending bundle reports, the batch state is cleared before
            // SetDownloadComplete. Later events are then ignored and a new batch can start.
            if (m_bundlesForDownload.Count == 0)
            {
                Debug.Log($"[Addressable] All bundles downloaded");
                m_bundlesForDownload = null;
                m_totalBundlesForDownload = 0;
                m_eventHolder.SetDownloadComplete();
            }
        }

        /// <summary>
        /// Starts loads for every bundle of the set without filtering already-loaded ones, so the
        /// total is the full count of names in the set.
        /// </summary>
        public void LoadSet(int index)
        {
            Debug.Log($"[Addressable] Load set {index}");
            
            // First set is loaded directly from in-build bundles
            if (index == 0)
            {
                Debug.Log($"[Addressable] First set is already in build. Return.");
                return;
            }
            
            m_bundlesForDownload = GetBundleNamesOfSet(index);
            m_totalBundlesForDownload = m_bundlesForDownload.Count;

            foreach (var bundleName in m_bundlesForDownload)
            {
                // History bundles are matched by prefix and loaded as StoryBackgroundData, as in
                // LoadBundles. Everything else loads as GameObject, and none of these loads is
                // awaited.
                if (bundleName.Contains(m_historyData.NameBegin) ||
                    bundleName.Contains(m_historyData.NameEnd))
                {
                    m_assetsProvider.Load<StoryBackgroundData>(bundleName);
                }
                else
                {
                    m_assetsProvider.Load<GameObject>(bundleName);
                }
            }
        }

        /// <summary>
        /// Builds the names for one set. Each chapter number gives four bundles: map, puzzle,
        /// history begin and history end. Unless the set is last, the map and puzzle of the chapter
        /// after the set's last are added, then one SB bundle. Chapters [4,5,6] in a non-last set
        /// give 12 + 2 + 1 = 15 names.
        /// </summary>
        private List<string> GetBundleNamesOfSet(int index)
        {
            List<string> bundleNames = new List<string>();
            // The index must be valid for ADDRESSABLE_BUNDLE_SETS and for
            // ADDRESSABLE_STARBUILDING_SETS below; otherwise the list access throws.
            List<int> bundlesOfSet = ApplicationContainer.Instance.GlobalConst.ADDRESSABLE_BUNDLE_SETS[index];

            foreach (int number in bundlesOfSet)
            {
                bundleNames.Add(m_mapData.Name + number);
                bundleNames.Add(m_puzzleData.Name + number);
                bundleNames.Add(m_historyData.NameBegin + number);
                bundleNames.Add(m_historyData.NameEnd + number);
            }

            if (!IsLastSet(index))
            {
                bundleNames.Add(m_mapData.Name + (bundlesOfSet.Last() + 1));
                bundleNames.Add(m_puzzleData.Name + (bundlesOfSet.Last() + 1));
            }

            bundleNames.Add(m_sbData.Name + ApplicationContainer.Instance.GlobalConst.ADDRESSABLE_STARBUILDING_SETS[index]);
            
            return bundleNames;
        }

        /// <summary>
        /// Levels at which preloading the next set is attempted. For set 1 the last level is 71,
        /// which gives 62, 65, 68, 69 and 70.
        /// </summary>
        private List<int> GetTriggerLevelNumberForSet(int index)
        {
            var result = new List<int>();
            int lastLevel = GetLastLevelOfSet(index);
            result.Add(lastLevel - 9);
            result.Add(lastLevel - 6);
            result.Add(lastLevel - 3);
            result.Add(lastLevel - 2);
            result.Add(lastLevel - 1);
            return result;
        }

        private int GetLastLevelOfSet(int index)
        {
            // Computed as (index + 1) * 36 − 1: index 0 gives 35 and index 2 gives 107. It does
            // not read the chapter tables.
            return (index + 1) * 36 - 1;
        }

        private bool IsTriggerLevel(int levelNumber)
        {
            // The set comes from the current map index, not from levelNumber, so a level only
            // counts as a trigger relative to the current set.
            return GetTriggerLevelNumberForSet(GetCurrentSetIndex()).Contains(levelNumber);
        }

        private bool IsLastSet(int index)
        {
            // Uses >=, so any index past the end of the table also counts as last, and callers
            // never ask for a set beyond the table.
            return index >= ApplicationContainer.Instance.GlobalConst.ADDRESSABLE_BUNDLE_SETS.Count - 1;
        }

        private bool IsEnoughFreeSpaceForSet(int index)
        {
            var setList = GetBundleNamesOfSet(index);
            var downloadSize = GetDownloadSizes(setList);
            // Compares the summed remote size with the free space reported by Unity's current
            // writable cache.
            bool isEnough = Caching.currentCacheForWriting.spaceFree >= downloadSize;
            Debug.Log($"[Addressable] Set, download size: {downloadSize}. Free space: {Caching.currentCacheForWriting.spaceFree}");
            return isEnough;
        }

        private bool IsEnoughFreeSpaceForSetList(List<int> setList)
        {
            List<string> allBundles = new List<string>();
            foreach (var setNumber in setList)
            {
                allBundles.AddRange(GetBundleNamesOfSet(setNumber));
            }
            var downloadSize = GetDownloadSizes(allBundles);
            
            bool isEnough = Caching.currentCacheForWriting.spaceFree >= downloadSize;
            Debug.Log($"[Addressable] SetList, download size: {downloadSize}. Free space: {Caching.currentCacheForWriting.spaceFree}");
            return isEnough;
        }

        private long GetDownloadSizes(List<string> bundleNames)
        {
            Dictionary<string, long> downloadSizes = m_assetsProvider.GetBundleSizes();
            
            // A bundle missing from the size table counts as 0 bytes.
            return bundleNames.Sum(bundleName => downloadSizes.ContainsKey(bundleName) ? downloadSizes[bundleName] : 0);
        }

        /// <summary>
        /// Runs the checks in order: trigger level, last set, next set loaded, next set cached,
        /// then network and space. Each early return invokes onDone. When a problem window is
        /// shown, onDone is handed to the window instead.
        /// </summary>
        public void PreloadNextSetIfNeeded(int levelNumber, global::System.Action onDone)
        {
            Debug.Log($"[Addressable] Start preload if needed");
            if (!IsTriggerLevel(levelNumber))
            {
                Debug.Log($"[Addressable] Level {ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete()} is not a trigger. Return");
                onDone?.Invoke();
                return;
            }

            int currentSet = GetCurrentSetIndex();
            if (IsLastSet(currentSet))
            {
                Debug.Log($"[Addressable] Set # {currentSet} is last. Return");
                onDone?.Invoke();
                return;
            }
            
            int nextSet = currentSet + 1;

            if (IsSetLoaded(nextSet))
            {
                Debug.Log($"[Addressable] Next Set # {nextSet} is loaded. Return");
                onDone?.Invoke();
                return;
            }

            if (IsSetCached(nextSet))
            {
                Debug.Log($"[Addressable] Next set ({nextSet}) is in cache. Preload and return.");
                PreloadSet(nextSet);
                onDone?.Invoke();
                return;
            }
            
            ApplicationContainer.Instance.ApplicationController.TestNetwork(() =>
            {
                if (ApplicationContainer.Instance.ApplicationController.IsInternetAvailable())
                {
                    if (IsEnoughFreeSpaceForSet(nextSet))
                    {
                        Debug.Log($"[Addressable] Inet ok, space ok. Run preload and return");
                        PreloadSet(nextSet);
                        onDone?.Invoke();
                    }
                    else
                    {
                        // The GameState key is the window constant with the level number appended,
                        // e.g. constant + 62. This way each problem window is shown at most once
                        // per level, and the flag is stored before the window opens.
                        if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst
                            .ADDRESSABLE_PROBLEM_WINDOW_NO_SPACE_TRIGGERED + levelNumber))
                        {
                            Debug.Log($"[Addressable] Show no space window");
                            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst
                                .ADDRESSABLE_PROBLEM_WINDOW_NO_SPACE_TRIGGERED + levelNumber, 1);
                            m_eventHolder.ShowAdressableProblemWindow(AdressableProblemType.NoSpace,
                                () => { PreloadNextSetIfNeeded(levelNumber, onDone); },
                                onDone
                            );
                        }
                        else
                        {
                            Debug.Log($"[Addressable] No space window for level {levelNumber} already triggered");
                            onDone?.Invoke();
                        }
                    }

                }
                else
                {
                    if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst
                        .ADDRESSABLE_PROBLEM_WINDOW_NO_INTERNET_TRIGGERED + levelNumber))
                    {
                        Debug.Log($"[Addressable] Show no inet window");
                        ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst
                            .ADDRESSABLE_PROBLEM_WINDOW_NO_INTERNET_TRIGGERED + levelNumber, 1);
                        // Only the second callback is given. It re-tests the network once,
                        // preloads if internet and space allow, and calls onDone in every outcome
                        // of that retest.
                        m_eventHolder.ShowAdressableProblemWindow(AdressableProblemType.NoInternet,
                            null,
                            () =>
                            {
                                ApplicationContainer.Instance.ApplicationController.TestNetwork(() =>
                                {
                                    if (ApplicationContainer.Instance.ApplicationController.IsInternetAvailable())
                                    {
                                        if (IsEnoughFreeSpaceForSet(nextSet))
                                        {
                                            Debug.Log($"[Addressable] Inet ok, space ok. Run preload and return");
                                            PreloadSet(nextSet);
                                            onDone?.Invoke();
                                        }
                                        else
                                        {
                                            onDone?.Invoke();
                                        }
                                    }
                                    else
                                    {
                                        onDone?.Invoke();
                                    }
                                });
                            }
                            );
                    }
                    else
                    {
                        Debug.Log($"[Addressable] No internet window for level {levelNumber} already triggered");
                        onDone?.Invoke();
                    }
                }
            });
        }

        /// <summary>
        /// Blocks only the last level of the current set when the next set exists but is neither
        /// loaded nor cached. Example: in set 0, level 35 with set 1 missing returns false.
        /// </summary>
        public bool IsLevelCanBeStarted(int levelNumber)
        {
            Debug.Log($"[Addressable] Check Is level Can be Started for level {levelNumber}");
            
            int currentSet = GetCurrentSetIndex();
            Debug.Log($"[Addressable] Current set {currentSet}");

            if (GetLastLevelOfSet(currentSet) != levelNumber)
            {
                Debug.Log($"[Addressable] Level {levelNumber} is not the last level of current set ({GetLastLevelOfSet(currentSet)}). Level can be started");
                return true;
            }
            
            if (IsLastSet(currentSet))
            {
                Debug.Log($"[Addressable] Set is last. Level can be started.");
                return true;
            }
            
            int nextSet = currentSet + 1;
            if (IsSetLoaded(nextSet))
            {
                Debug.Log($"[Addressable] Next set ({nextSet}) is loaded. Level can be started.");
                return true;
            }
            
            if (IsSetCached(nextSet))
            {
                Debug.Log($"[Addressable] Next set ({nextSet}) is in cache. Preload. Level can be started.");
                PreloadSet(nextSet);
                return true;
            }
            
            // The network test finishes after this method has already returned false. The callback
            // only starts the preload and shows the matching window.
            ApplicationContainer.Instance.ApplicationController.TestNetwork(() =>
            {
                if (ApplicationContainer.Instance.ApplicationController.IsInternetAvailable())
                {
                    if (IsEnoughFreeSpaceForSet(nextSet))
                    {
                        Debug.Log($"[Addressable] Try to preload set {nextSet}. And show no data window. Level CAN'T be started.");
                        PreloadSet(nextSet);
                        // Updating is shown even while PreloadSet runs; no callbacks are passed,
                        // so closing it triggers nothing here.
                        m_eventHolder.ShowAdressableProblemWindow(AdressableProblemType.Updating, null, null);
                    }
                    else
                    {
                        Debug.Log($"[Addressable] Show no space window. Level CAN'T be started.");
                        m_eventHolder.ShowAdressableProblemWindow(AdressableProblemType.NoSpace,
                            () => { IsLevelCanBeStarted(levelNumber); }, null);
                    }
                }
                else
                {
                    Debug.Log($"[Addressable] Show no inet window. Level CAN'T be started.");
                    m_eventHolder.ShowAdressableProblemWindow(AdressableProblemType.NoInternetLast, null, null);
                }
            });
            return false;
        }

        /// <summary>
        /// Ensures the current set, and the ones around it, are present. It returns true only when
        /// the current set was found in the cache and is being preloaded. Otherwise it returns
        /// false, and the network and space checks finish later.
        /// </summary>
        public bool DownloadSetsIfNeeded()
        {
            // Stored first so that an error during any download started below can replay this
            // exact call through RepeatOperation.
            m_currentPendingOperation = () =>
            {
                DownloadSetsIfNeeded();
            };
            int currentSet = GetCurrentSetIndex();

            bool hasDownloadedInCache = false;
            
            if (IsSetCached(currentSet))
            {
                Debug.Log($"[Addressable] Current set cached. Preload from cache");
                hasDownloadedInCache = true;
                PreloadSet(currentSet);
            }
            else
            {
                Debug.Log($"[Addressable] Current set not loaded. Need to fully preload.");
                hasDownloadedInCache = false;
                List<int> setList = new List<int>();

                // Counts down to 1, leaving out set 0. Current set 2 of 4 gives [2, 1], and the
                // next line adds 3, giving [2, 1, 3]. Current set 0 gives only [1] unless set 0 is
                // last.
                for (int i = currentSet; i >= 1; i--)
                {
                    setList.Add(i);
                }

                if (!IsLastSet(currentSet))
                {
                    setList.Add(currentSet + 1);
                }

                ApplicationContainer.Instance.ApplicationController.TestNetwork(() =>
                {
                    if (ApplicationContainer.Instance.ApplicationController.IsInternetAvailable())
                    {
                        if (IsEnoughFreeSpaceForSetList(setList))
                        {
                            Debug.Log($"[Addressable] Inet ok, space or. Run preload and return");
                            // The progress display is started before the batch, so the percent
                            // updates from PreloadListOfSets arrive after it exists.
                            m_eventHolder.StartProgressLoading();
                            PreloadListOfSets(setList);
                        }
                        else
                        {
                            Debug.Log($"[Addressable] Show no space window");
                            // Both window callbacks rerun the full check, so closing or retrying
                            // ends up in the same cache, network and space logic.
                            m_eventHolder.ShowAdressableProblemWindow(AdressableProblemType.NoSpace,
                                () => { DownloadSetsIfNeeded(); },
                                () => { DownloadSetsIfNeeded(); }
                            );
                        }
                    }
                    else
                    {
                        Debug.Log($"[Addressable] Show no inet window");
                        m_eventHolder.ShowAdressableProblemWindow(AdressableProblemType.NoInternet,
                            null,
                            () => { DownloadSetsIfNeeded(); }
                        );
                    }
                });
            }

            return hasDownloadedInCache;
        }

        /// <summary>
        /// Only the first error acts: further error events are dropped until RepeatOperation clears
        /// the flag. Setting the flag also makes LoadBundles stop issuing loads.
        /// </summary>
        private void HandleInetDownloadError()
        {
            if (m_assetsProvider.IsError())
            {
                Debug.Log($"[Addressable] Asset provider already in error state");
                return;
            }

            m_assetsProvider.SetError(true);
            m_eventHolder.SetDownloadFailed();
            // With internet available the operation is replayed at once; otherwise both window
            // callbacks replay it.
            ApplicationContainer.Instance.ApplicationController.TestNetwork(() =>
            {
                if (ApplicationContainer.Instance.ApplicationController.IsInternetAvailable())
                {
                    RepeatOperation();
                }
                else
                {
                    Debug.Log($"[Addressable] Show no inet window");
                    m_eventHolder.ShowAdressableProblemWindow(AdressableProblemType.NoInternet,
                        RepeatOperation,
                        RepeatOperation
                    );
                }
            });
        }

        /// <summary>
        /// Clears the error flag before replaying, because LoadBundles returns early while the flag
        /// is set. Does nothing beyond the reset if no pending operation was stored.
        /// </summary>
        private void RepeatOperation()
        {
            Debug.Log($"[Addressable] Reset error state.");
            m_assetsProvider.SetError(false);
            m_currentPendingOperation?.Invoke();
            m_eventHolder.UpdateSetDownloadPercent(0);
        }
    }
}
