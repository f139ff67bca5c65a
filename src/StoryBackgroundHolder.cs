/*
 * Loads the story background asset for a chapter through the resource service and returns its
 * sprites. Begin and end stories use separate name prefixes from the data model resource.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Assets.Scripts.ModelsData.DataModelsResource;
using Assets.Scripts.System.Application;
using UnityEngine;
using UnityEngine.ResourceManagement.ResourceLocations;

public class StoryBackgroundHolder
{
    /// <summary>
    /// Holds the last loaded asset, which is returned again when the story type is neither Begin
    /// nor End.
    /// </summary>
    private StoryBackgroundData m_currentBackgroundData;
    private IResourceService m_resourceService;
    private DataModelsResource.HistoryBandl m_dataModelsResource;

    public StoryBackgroundHolder(IResourceService resourceService, DataModelsResource.HistoryBandl dataModelsResource)
    {
        m_resourceService = resourceService;
        m_dataModelsResource = dataModelsResource;
    }

    private string m_beginStoryPath => ApplicationContainer.Instance.GlobalConst.StoryBeginBackgroundPath;
    private string m_beginFileName => ApplicationContainer.Instance.GlobalConst.HISTORY_BEGIN;
    private string m_endStoryPath => ApplicationContainer.Instance.GlobalConst.StoryEndBackgroundPath;
    private string m_endFileName => ApplicationContainer.Instance.GlobalConst.HISTORY_END;
    
    public async Task<List<Sprite>> GetCurrentSprites(int currentChapterIndex, StoryType storyType)
    {
        if (storyType == StoryType.Begin)
        {
            // Chapter indexes are zero-based but resource names are one-based, so index 0 with
            // prefix "story_begin_" loads "story_begin_1".
            var data = await m_resourceService.GetHistoryResurces(m_dataModelsResource.NameBegin + (currentChapterIndex + 1));
            m_currentBackgroundData = data;
        }
        else if (storyType == StoryType.End)
        {
            var data = await m_resourceService.GetHistoryResurces(m_dataModelsResource.NameEnd + (currentChapterIndex + 1));
            m_currentBackgroundData = data;
        }
        // The returned list belongs to the loaded asset and is not copied.
        return m_currentBackgroundData.SpriteData.BackgroundSprites;
    }
}
