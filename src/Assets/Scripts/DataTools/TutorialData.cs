/*
 * Mutable settings for one tutorial step: target objects, Z depth, arrow and OK-button flags,
 * text, index list, finish callback, panel hiding, arrow index and step number.
 */
using Assets.Scripts.System.Application;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.DataTools
{
    public class TutorialData
    {
        public GameObject[] objects { get; set; }
        public float Z { get; set; }
        public bool IsArrow { get; set; }
        public bool NeedOkBtn { get; set; }
        public string Text { get; set; }
        public List<int> Indexes { get; set; }
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public Action Onfinish { get; set; }
        private TutorialWindowType TypeWindow { get; set; }
        public bool IsHidPanel { get; set; }
        public int IndexArrow { get; set; }
        public int Step { get; set; }
    }
}
