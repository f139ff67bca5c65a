/*
 * Base booster model: IsEnable is backed by a protected field, while IsOpened and NameUnlimBoost
 * are virtual so subclasses can compute them.
 */
using UnityEngine;

namespace Assets.Scripts.System.DataBase.Models.UnlimBoosters
{
    public class UnlimBoostModel : IUnlimBoostModel
    {
        protected bool m_isEnable;

        public virtual bool IsEnable { get => m_isEnable; set => m_isEnable = value; }
        public virtual bool IsOpened { get; set; }
        public virtual string NameUnlimBoost { get; }
    }
}
