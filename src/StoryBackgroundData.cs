/*
 * Asset that wraps one StoryBackgroundBase so a set of story backgrounds can be loaded as a single
 * resource.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "history_", menuName = "Story Sprite Background/Story Data", order = 53)]
public class StoryBackgroundData : ScriptableObject
{
    public StoryBackgroundBase SpriteData => m_spriteData;
    
    [SerializeField] private StoryBackgroundBase m_spriteData;
}
