/*
 * Reads history entries from the history XML once, in the constructor, and returns the avatar id
 * for a chapter, a beginning or ending part and a string index. It falls back to a default avatar.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Tools;

namespace Assets.Scripts.System.DataBase.Models.History
{
    public class HistoryProgress
    {
        private List<HistoryModel> m_historyModels;
        private DataBaseHolder m_dataBaseHolder;
        private FileManager m_fileManager;

        [Zenject.Inject]
        public HistoryProgress(DataBaseHolder dataBaseHolder,
            FileManager filManager)
        {
            m_dataBaseHolder = dataBaseHolder;
            m_fileManager = filManager;

            m_historyModels =
                m_fileManager.ReadXMLHistoryModels(Singleton<ApplicationContainer>.Instance.GlobalConst
                    .NAME_XML_HISTORY);
        }

        public int GetAvatarId(int chapter, bool isBegin, int stringIndex)
        {
            {
                // Chapter is shifted by one before the lookup, so a caller passing 0 matches the
                // entry stored with Chapter 1.
                chapter++;
                HistoryModel res = m_historyModels.Find((item) => item.Chapter == chapter && item.IsBegin == isBegin);
                // No matching entry and an index past the list both fall through to the default
                // avatar index.
                if (res != null
                    && stringIndex < res.AvatarIdList.Count)
                    return res.AvatarIdList[stringIndex];
            }
            return Singleton<ApplicationContainer>.Instance.GlobalConst.DEFAULT_AVATAR_INDEX;
        }
    }
}
