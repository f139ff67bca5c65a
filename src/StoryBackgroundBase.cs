/*
 * Serializable container for a list of story background sprites assigned in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StoryBackgroundBase
{
    public List<Sprite> BackgroundSprites => m_backgroundSprites;
    
    [SerializeField] private List<Sprite> m_backgroundSprites;
}
