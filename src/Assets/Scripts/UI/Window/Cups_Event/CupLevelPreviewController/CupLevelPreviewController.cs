/*
 * Shows a holder of cup objects and sets which cups are visible. InitializeView activates the
 * holder, and EnableCurrentCups activates a leading run of cups and deactivates the rest. The
 * constructor copies the given list's elements into a list of its own.
 */
using System.Collections.Generic;
using Assets.Scripts.System.DataBase.Models.Level;
using UnityEngine;

namespace Assets.Scripts.UI.Window.Cups_Event.CupLevelPreviewController
{
    public class CupLevelPreviewController
    {
        private GameObject m_cupsHolder;
        private List<GameObject> m_cupsObjects = new List<GameObject>();

        public CupLevelPreviewController(GameObject cupsHolder, List<GameObject> cupsObjects)
        {
            m_cupsHolder = cupsHolder;
            m_cupsObjects.AddRange(cupsObjects);
        }

        public void InitializeView() =>
            m_cupsHolder.SetActive(true);

        public void EnableCurrentCups(LevelModel levelModel, int levelNumber)
        {
            int currentCupsCount = 0;
            // i is declared outside both loops so the second loop continues where the first
            // stopped: with a count of 2 and 5 cups, cups 0–1 are turned on and cups 2–4 are
            // turned off. With the count at 0, every cup is turned off.
            int i;
            for (i = 0; i < currentCupsCount; i++)
            {
                m_cupsObjects[i].gameObject.SetActive(true);
            }

            for (; i < m_cupsObjects.Count; i++)
            {
                m_cupsObjects[i].gameObject.SetActive(false);
            }
        }
    }
}
