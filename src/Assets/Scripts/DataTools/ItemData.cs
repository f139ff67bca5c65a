/*
 * Plain mutable holder for one placed sprite's position, Z rotation, scale, gnome flag and scene
 * object.
 */
using UnityEngine;

namespace Assets.Scripts.DataTools
{
    public class ItemData
    {
        public Sprite Texture { get; set; }
        public Vector3 Position { get; set; }
        public float RotationZ { get; set; }
        public Vector3 Scale { get; set; }
        public bool IsGnome { get; set; }
        public GameObject tempGO { get; set; }
    }
}
