/*
 * Serializable settings that pair a sale color type with a skin name and a font material;
 * read-only properties expose the serialized fields.
 */
using System;
using Assets.Scripts.System.Application;
using TMPro;
using UnityEngine;

namespace UI.Window.Sale
{
    [Serializable]
    public class SaleTimeData
    {
        public SaleColorType SaleColorType => m_SaleColorType;
        [SerializeField] public SaleColorType m_SaleColorType;

        public string SkinName => m_skinName;
        [SerializeField] private string m_skinName;
    
        public Material FontStyleMaterial => m_fontStyleMaterial;

        [SerializeField] private Material m_fontStyleMaterial;
    }
}
