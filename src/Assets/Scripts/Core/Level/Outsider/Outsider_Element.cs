/*
 * Board or card item showing one sprite with one tint: Initialize does the base setup as
 * ElementType.HoElement, applies the color and enables the collider only for clickable items, and
 * a click passes the item to the global event holder.
 */
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.Core.Level.Outsider
{
    class Outsider_Element : LevelItem
    {
        public Sprite Sprite { get => SpriteRenderer.sprite; }
        public Color32 Color { get => (Color32)SpriteRenderer.color; }

        public void Initialize(Sprite sprite, Color32 color, bool interactable)
        {
            Initialize(sprite, false, ElementType.HoElement, false, null);
            SpriteRenderer.color = color;
            Collider.enabled = interactable;
        }

        public override void OnMouseDown()
        {
            ApplicationContainer.Instance.EventHolder.OnItemActive(this);
        }
     
        public override string ToString() => $"Shape-{Sprite.name}, Color-{Color.ToString()};";
    }
}
