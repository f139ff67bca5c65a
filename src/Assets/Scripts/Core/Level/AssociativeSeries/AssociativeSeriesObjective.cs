/*
 * Holds one associative-series puzzle: the serialized names of the series, the sprites for them,
 * and the index of the out-of-line entry. The sprite list is not serialized and stays null until
 * SetSerieSprites supplies it, so IsOutOfLine and GetOutOfLineSprite need that call first and an
 * index within the list's range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Core.Level.AssociativeSeries {
    [Serializable]
    internal class AssociativeSeriesObjective {
        [SerializeField]
        private List<string> m_serieNames;
        /// <summary>
        /// Filled only through SetSerieSprites, which stores the list passed in as is rather than
        /// copying it.
        /// </summary>
        private List<Sprite> m_serieSprites;
        [SerializeField]
        private int m_outOfLine;

        public AssociativeSeriesObjective(List<string> serie, int index) {
            this.m_serieNames = serie;
            this.m_outOfLine = index;
        }

        public List<string> SerieNames {
            get {
                return this.m_serieNames;
            }
        }

        public List<Sprite> SerieSprites {
            get {
                return this.m_serieSprites;
            }
        }

        public int OutOfLine {
            get {
                return this.m_outOfLine;
            }
        }

        public bool IsOutOfLine(Sprite sprite) {
            return m_serieSprites[this.m_outOfLine] == sprite;
        }

        public Sprite GetOutOfLineSprite() {
            return this.m_serieSprites[this.OutOfLine];
        }

        public void SetSerieSprites(List<Sprite> serie) {
            this.m_serieSprites = serie;
        }
    }
}
