/*
 * Extends the match-three markup model, built with base arguments (0, 0), with a replaceable list
 * of integer lists for explosion markup that starts empty.
 */
using Assets.Scripts.System.DataBase.Tools;
using System.Collections.Generic;

namespace Assets.Scripts.System.DataBase.Models.Level
{
    public class MatchThreeBombExplosionMarkUpModel : MatchThreeMarckUpModel
    {
        private List<List<int>> m_exploisonsMarkup = new List<List<int>>();
        public List<List<int>> ExplosionsMarkup
        {
            get { return m_exploisonsMarkup; }
            set { m_exploisonsMarkup = value; }
        }

        public MatchThreeBombExplosionMarkUpModel() : base(0, 0)
        {
        }
    }
}
