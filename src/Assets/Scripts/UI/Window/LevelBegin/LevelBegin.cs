/*
 * Shows a short intro panel at the start of a level. It is either a versus screen with the
 * player's and opponent's avatars, or an image for the level mode with up to three modifier icons.
 * SetData picks the layout from a type string and a list of sub-keys, and stores a callback. Show
 * scales the panel in, waits on a timer, scales it out, runs the callback and reports the window
 * closed. Initialize must run before Show, since Show uses the timer it creates, and GetSprite
 * maps text keys to entries of two serialized sprite lists.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.LevelBegin
{
    public class LevelBegin : ObjectWindow
    {

        [SerializeField] private GameObject m_versusMod;

        [SerializeField] private Image m_playerAvatar;
        [SerializeField] private Image m_enemyAvatar;
        [SerializeField] private Image m_mainImage;
        [SerializeField] private List<Image> m_subMods;
        [SerializeField] private GameObject m_backSubMods;

        [SerializeField] private List<Sprite> m_listMainImage;
        [SerializeField] private List<Sprite> m_subModsImage;

        /// <summary>
        /// Created once in Initialize and reused, so repeated Initialize calls do not add more
        /// timers.
        /// </summary>
        private Timer m_timer;
        /// <summary>
        /// Callback passed to SetData and invoked once the closing scale finishes; each SetData
        /// call replaces it.
        /// </summary>
        private Action OnCloseWindow;

        public override void Initialize()
        {
            base.Initialize();

            if (m_timer == null)
            {
                m_timer = AddTimer();
            }
        }

        public void SetData(string type, List<string> subSprite, Action onFinish)
        {
            OnCloseWindow = onFinish;

            // The "bot" type takes the versus layout and returns early, so the main image and
            // modifier icons keep whatever sprites they had. Here subSprite[0] must exist and
            // holds the opponent's avatar index as text.
            if (type == "bot")
            {
                m_backSubMods.gameObject.SetActive(false);
                m_mainImage.gameObject.SetActive(false);

                m_versusMod.SetActive(true);

                // If the text does not parse, TryParse leaves avatarIndex at 0, so avatar index 0
                // is requested for the opponent.
                int.TryParse(subSprite[0], out int avatarIndex);
                var currentProfile =
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.AvatarIndex;
                m_playerAvatar.sprite = Singleton<ApplicationContainer>.Instance.DataBaseHolder.AvatarContainer
                    .GetAvatarByIndex(currentProfile);
                m_enemyAvatar.sprite = Singleton<ApplicationContainer>.Instance.DataBaseHolder.AvatarContainer
                    .GetAvatarByIndex(avatarIndex);

                return;
            }

            m_mainImage.gameObject.SetActive(true);
            m_versusMod.SetActive(false);

            // An empty list hides the modifier strip, but the main image is still set from type
            // below.
            if (subSprite.Count <= 0)
            {
                m_backSubMods.gameObject.SetActive(false);
            }
            else
            {
                // All three slots are made visible first, and the branches below then hide the
                // unused ones, so icons hidden by an earlier call come back when needed.
                ShowAllSubImages();
                m_backSubMods.gameObject.SetActive(true);

                // One modifier goes in the middle slot 1 with slots 0 and 2 hidden. Two go in the
                // outer slots 0 and 2 with the middle hidden, and three fill the slots in order.
                // For example, ["isBomb", "isFog"] puts the bomb icon in slot 0 and the fog icon
                // in slot 2.
                if (subSprite.Count == 1)
                {
                    m_subMods[1].sprite = GetSprite(subSprite[0]);
                    m_subMods[1].preserveAspect = true;
                    m_subMods[0].gameObject.SetActive(false);
                    m_subMods[2].gameObject.SetActive(false);
                }
                else if (subSprite.Count == 2)
                {
                    m_subMods[0].sprite = GetSprite(subSprite[0]);
                    m_subMods[0].preserveAspect = true;
                    m_subMods[2].sprite = GetSprite(subSprite[1]);
                    m_subMods[2].preserveAspect = true;
                    m_subMods[1].gameObject.SetActive(false);
                }
                else if (subSprite.Count == 3)
                {
                    for (int i = 0; i < m_subMods.Count; i++)
                    {
                        m_subMods[i].sprite = GetSprite(subSprite[i]);
                        m_subMods[i].preserveAspect = true;
                    }
                }
            }

            // The main image uses the same key lookup as the modifiers, so an unknown type gives a
            // null sprite.
            m_mainImage.sprite = GetSprite(type);
            m_mainImage.preserveAspect = true;
        }

        public void OnClickOk()
        {
        }

        public override void Show()
        {
            base.Show();
            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("Level Begin");
            // Starting at zero scale on x and y makes the open animation grow from nothing; z
            // stays 1.
            transform.localScale = new Vector3(0, 0, 1);
            // The steps are chained through callbacks: grow to full size over 0.8, then start the
            // timer with 2, then shrink to 0.01 over 0.8. Only after the shrink completes are the
            // callback and the window-close event fired, in that order.
            ScaleTo(Vector2.one, 0.8f, () =>
            {
                m_timer.Initialize(2, () =>
                {
                    ScaleTo(new Vector3(0.01f, 0.01f, 1), 0.8f, () =>
                    {
                        OnCloseWindow?.Invoke();
                        Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowClose(this, true);
                    });
                });
            });
        }

        private void ShowAllSubImages()
        {
            foreach (var sub in m_subMods)
            {
                sub.gameObject.SetActive(true);
            }
        }

        private Sprite GetSprite(string type)
        {
            // Keys are exact, case-sensitive strings, and several mode variants share one sprite;
            // every outsider key returns main image 11, for example. A few keys cross lists:
            // isHeap returns main image 3, and cardspot returns modifier image 23 like isCard.
            switch (type)
            {
                    case "pairs":
                    return m_listMainImage[0];

                case "tripples":
                    return m_listMainImage[1];

                case "blackwhite":
                    return m_listMainImage[2];

                case "heap":
                    return m_listMainImage[3];

                case "tripplespairs":
                    return m_listMainImage[4];

                case "bigsmall":
                    return m_listMainImage[5];

                case "halves":
                    return m_listMainImage[6];

                case "memory":
                    return m_listMainImage[7];
                case "pepline":
                    return m_listMainImage[8];
                case "outsiderEasy":
                    return m_listMainImage[11];
                case "outsider":
                    return m_listMainImage[11];
                case "outsiderHard":
                    return m_listMainImage[11];

                    // SubMods
                case "isBW":
                    return m_subModsImage[0];
                case "isDouble":
                    return m_subModsImage[1];
                case "isBomb":
                    return m_subModsImage[2];
                case "isLeaves":
                    return m_subModsImage[3];
                case "isColor":
                    return m_subModsImage[4];
                case "isHeap":
                    return m_listMainImage[3];
                case "isMoving":
                    return m_subModsImage[5];
                case "isStaying":
                    return m_subModsImage[6];
                case "associations":
                    return m_listMainImage[10];
                case "associativeSeries":
                    return m_listMainImage[14];
                case "ice":
                    return m_listMainImage[15];
                case "painting":
                    return m_listMainImage[12];
                case "paintingTripples":
                    return m_listMainImage[12];

                case "train":
                    return m_listMainImage[13];
                case "trainHalf":
                    return m_listMainImage[13];

                case "stack":
                    return m_listMainImage[16];
                case "stackTripples":
                    return m_listMainImage[16];
                case "stackTripplespairs":
                    return m_listMainImage[16];
                case "stackHalves":
                    return m_listMainImage[16];

                case "tossing":
                    return m_listMainImage[17];
                case "tossingHalves":
                    return m_listMainImage[17];

                case "transformation":
                    return m_listMainImage[18];
                case "transformationTripples":
                    return m_listMainImage[18];
                case "cardspot":
                    return m_subModsImage[23];
                case "matchthree":
                    return m_listMainImage[9];
                case "M3_Chip_Blue":
                    return m_subModsImage[7];
                case "M3_Chip_Green":
                    return m_subModsImage[8];
                case "M3_Chip_Purple":
                    return m_subModsImage[9];
                case "M3_Chip_Red":
                    return m_subModsImage[10];
                case "M3_Chip_White":
                    return m_subModsImage[11];
                case "M3_Chip_Yellow":
                    return m_subModsImage[12];
                case "M3_Anchor":
                    return m_subModsImage[13];
                case "M3_Grass_1":
                    return m_subModsImage[14];
                case "M3_Gnome":
                    return m_subModsImage[15];
                case "M3_Box_2":
                    return m_subModsImage[16];
                case "M3_Ice_1":
                    return m_subModsImage[17];
                case "M3_Slim":
                    return m_subModsImage[18];
                case "M3_Darkness":
                    return m_subModsImage[19];
                case "M3_Clouds":
                    return m_subModsImage[20];
                case "M3_Freak":
                    return m_subModsImage[21];
                case "M3_Rock_Ore_2":
                    return m_subModsImage[22];
                case "M3_Carton_Box_1":
                    return m_subModsImage[27];
                case "M3_Balloon_Target":
                    return m_subModsImage[28];
                case "isCard":
                    return m_subModsImage[23];
                case "isBoxes":
                    return m_subModsImage[24];
                case "isSiluet":
                    return m_subModsImage[25];
                case "isWord":
                    return m_subModsImage[26];
                case "isFog":
                    return m_subModsImage[29];
                case "isWildcard":
                    return m_subModsImage[30];
            }

            // Any key not matched above yields null. The lists are indexed directly, so the main
            // list needs at least 19 entries and the modifier list at least 31 for every case to
            // resolve.
            return null;
        }

    }
}
