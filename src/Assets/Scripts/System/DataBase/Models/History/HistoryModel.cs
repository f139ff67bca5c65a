/*
 * Story history entry keyed by chapter and by whether it is the beginning part, holding the avatar
 * ids picked by string index. IsBegin defaults to true.
 */
using System.Collections.Generic;

namespace Assets.Scripts.System.DataBase.Models.History
{
    public class HistoryModel
    {
        private int m_chapter;
        private bool m_isBegin = true;
        private List<int> m_avatarIdList = new List<int>();

        public int Chapter
        {
            get => m_chapter;
            set => m_chapter = value;
        }

        public List<int> AvatarIdList
        {
            get => m_avatarIdList;
            set => m_avatarIdList = value;
        }

        public bool IsBegin
        {
            get => m_isBegin;
            set => m_isBegin = value;
        }
    }
}
