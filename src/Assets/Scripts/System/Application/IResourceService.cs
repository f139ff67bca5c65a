/*
 * Prepares game resources in stages: Initialize, then general and per-scene preloads, then asset
 * and story background fetches by name. Level sets are tracked by index, so a caller can check
 * whether a level can start and preload the next set, with a completion callback.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Assets.Scripts.System.Application
{
    public interface IResourceService
    {
        void Initialize();
        void PreLoad();
        void PreLoadMap();
        void PreLoadPazzle();
        void PreLoadHistory();
        Task PreLoadStarBulding();
        void Preload(string nameBandle);
        void ClinUpAssets();
        Task<GameObject> GetResorce(string name);
        Task<StoryBackgroundData> GetHistoryResurces(string name);
        bool IsLevelCanBeStarted(int levelNumber);
        void PreloadNextSetIfNeeded(int levelNumber, Action onDone);
        bool DownloadSetsIfNeeded();
        int GetCurrentSetIndex();
        void PreloadSet(int index);
        void LoadSet(int index);
    }
}
