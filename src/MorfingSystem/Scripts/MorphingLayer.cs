/*
 * Serializable pair of target meshes that a morph blends toward at its negative or positive
 * extreme.
 */
using System;
using UnityEngine;

namespace MorfingSystem.Scripts
{
    [Serializable]
    public class MorphingLayer
    {
        public Mesh morphNegative;
        public Mesh morphPositive;
    }
}
