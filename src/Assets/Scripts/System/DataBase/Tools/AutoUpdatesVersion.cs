/*
 * Compares the installed build number with the build number from the feature config. When the
 * server's build is newer, it raises a warning window whose action opens the store page. When both
 * match, it offers a one-time unlimited-energy reward for each changed build and remembers the
 * last rewarded build under a game-state key. A separate method adds five stars once to each of
 * two hard-coded PlayFab accounts. All state lives in the game state of the data holder, reached
 * through ApplicationContainer.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.System.DataBase.Tools
{
    public class AutoUpdatesVersion
    {
        private const string KEY_VERSION = "build_version";
        /// <summary>
        /// Minutes of unlimited energy granted; the same number is also passed to the confirm
        /// window.
        /// </summary>
        private const int UNLIM_MINETS = 30;

        /// <summary>
        /// PlayFab IDs that AddStarForPlayers rewards, filled once in the constructor.
        /// </summary>
        private List<string> m_playersPlayFabID;

        public AutoUpdatesVersion()
        {
            List<string> playersPlayFabID = new List<string>();
            playersPlayFabID.Add("0123456789ABCDEF");

            playersPlayFabID.Add("FEDCBA9876543210");
            m_playersPlayFabID = playersPlayFabID;
        }

        public void CheckVersion()
        {
            string URL = ApplicationContainer.Instance.GlobalConst.GOOGLESTORE_APP_URL;

            List<int> oldVersion = ParseVersion(UnityEngine.Application.version);
            List<int> serVersion = ParseVersion(ApplicationContainer.Instance.FeatureConfigManager.Config.BuildVersion);

            // Compares major, then minor, then patch. Both versions need at least three
            // dot-separated parts, or the indexing throws. Example: installed 1.2.3 and server
            // 1.3.0 differ first in minor with the server higher, so the update window shows. If
            // the server is lower at the first differing part, nothing happens.
            if (serVersion[0] == oldVersion[0])
            {
                if (serVersion[1] == oldVersion[1])
                {
                    if (serVersion[2] == oldVersion[2])
                    {
                        CheckRevard();
                        return;
                    }

                    if (serVersion[2] > oldVersion[2])
                    {
                        ShowUpdateWindow(URL);
                        return;
                    }
                }
                else if (serVersion[1] > oldVersion[1])
                {
                    ShowUpdateWindow(URL);
                    return;
                }
            }
            else if (serVersion[0] > oldVersion[0])
            {
                ShowUpdateWindow(URL);
                return;
            }
        }

        private void ShowUpdateWindow(string URL)
        {
            ApplicationContainer.Instance.EventHolder.OnShowAutoUpdateWarningWindow(() => UnityEngine.Application.OpenURL(URL));
        }


        public void AddStarForPlayers()
        {
            string playFabID = ApplicationContainer.Instance.DataBaseHolder.PlayFabService.PlayFabId;
            // The playFabID + "_setStar" key marks the grant, so each listed account gets the five
            // stars at most once per game state.
            if (m_playersPlayFabID.Contains(playFabID) && !ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(playFabID + "_setStar"))
            {
                int starCount = ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetStarCount();
                ApplicationContainer.Instance.DataBaseHolder.LevelDataController.SetStarCount(starCount + 5);
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(playFabID + "_setStar", 1);
            }
        }

        private List<int> ParseVersion(string version)
        {
            string[]   versionStings = version.Split('.');
            List<int> outVersion = new List<int>();
            for (int index = 0; index < versionStings.Length; index++)
            {
                // TryParse overwrites the out value, so a part that is not a number ends up as 0,
                // not -1. For example, "1.2.beta" parses to [1, 2, 0].
                int number = -1;
                int.TryParse(versionStings[index], out number);
                outVersion.Add(number);
            }

            return outVersion;
        }

        private void CheckRevard()
        {
            string currentVersion = UnityEngine.Application.version;
            // On a run with no stored version, the current version is stored silently and no
            // reward is offered.
            if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(KEY_VERSION))
            {
                Console.LOG($"[Has Kay] Version");
                string saveVersion = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateStringValue(KEY_VERSION);
                Console.LOG($"[Has Kay] Version = {saveVersion} Current Version = {currentVersion}");
                if (saveVersion != currentVersion)
                {
                    // The stored version is updated only inside the confirm callback. If the
                    // player does not confirm, the offer appears again at the next matching check.
                    ApplicationContainer.Instance.EventHolder.OnShowAutoUpdateConfirmWindow(UNLIM_MINETS, () =>
                    {
                        ApplicationContainer.Instance.EnergyController.EnergyUnlimActivateInMinutes(UNLIM_MINETS);
                        ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(KEY_VERSION, currentVersion);
                    });
                }
            }
            else
            {
                Console.LOG($"[dont Has Kay] set Current Version = {currentVersion}");
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(KEY_VERSION, currentVersion);
            }
        }
    }
}
