/*
 * Serializable data for one difficulty decor entry: a type key plus the header sprites, a flag for
 * the extra header texture, and the body sprite.
 */
using System;
using UI.Utility.LevelDifficultyDecor.Data;
using UnityEngine;

namespace UI.Utility.LevelDifficultyDecor.Model
{
    [Serializable]
    public sealed class LevelDifficultyDecorModel
    {
        /// <summary>
        /// Used as the dictionary key in LevelDifficultyDecorService, so each type should appear
        /// once per config.
        /// </summary>
        [SerializeField] private LevelDifficultyDecorType m_type;
        
        [Header("Header")]
        [SerializeField] private Sprite m_headerImage;
        [SerializeField] private Sprite m_headerTextureImage;
        [SerializeField] private bool   m_needExtraTexture;
        
        [Header("Body")]
        [SerializeField] private Sprite m_bodyImage;

        public LevelDifficultyDecorType Type             => m_type;
        public Sprite                   HeaderImage      => m_headerImage;
        public Sprite                   HeaderTextureImage => m_headerTextureImage;
        public bool                     NeedExtraTexture => m_needExtraTexture;
        public Sprite                   BodyImage        => m_bodyImage;
    }
}
