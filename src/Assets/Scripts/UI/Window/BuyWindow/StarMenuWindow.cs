/*
 * Drives the star spending menu: it lists up to three upgradeable items with their progress and
 * star price, runs the purchase animation and moves the tutorial along. A buy click starts a
 * counter countdown and a flying star; the star's finish starts FillBar, which ends in
 * OnBarFillingFinish closing the window and upgrading the item. m_buttonIndex carries the chosen
 * slot through that chain, and the buttons stay disabled until it ends. Show and Close pair a
 * temporary camera touch lock, and Initialize and Close pair the tutorial event subscription.
 */
namespace Assets.Scripts.UI.Window.BuyWindow
{
    using Assets.Scripts.System.Application;
    using Assets.Scripts.UI.Window;
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class StarMenuWindow : ObjectWindow
    {
        // Fields
        [SerializeField]
        private GameObject m_tasksItemsParent;
        [SerializeField]
        private GameObject m_controlsItemsParent;
        [SerializeField]
        private List<StarBuildingItem> m_taskItems;
        [SerializeField]
        private Button m_closeButton;
        [SerializeField]
        private TextMeshProUGUI m_starCountText;
        [SerializeField]
        private StarFlyController m_starFlyObject;
        [SerializeField]
        private Button m_starCounterButton;
        /// <summary>
        /// Price text color used when the current star count covers the price; m_disabledColor is
        /// used otherwise.
        /// </summary>
        [SerializeField]
        private Color m_enabledColor = new Color32(0xff, 0xff, 0x63, 0xff);
        [SerializeField]
        private Color m_disabledColor = new Color32(0x9a, 0x9a, 0x9a, 0xff);
        [SerializeField]
        private GameObject m_tutorialPanel;
        [SerializeField]
        private GameObject m_commingSoon;
        /// <summary>
        /// Length in seconds of the progress bar fill loop in FillBar.
        /// </summary>
        [SerializeField]
        private float m_fillTime = 1f;
        /// <summary>
        /// Menu entries from the event holder, loaded in Initialize; slot i of m_taskItems shows
        /// entry i.
        /// </summary>
        private List<Assets.Scripts.System.DataBase.Models.StarBuilding.StarBuildingItemMenuData> m_itemMenuData;
        private GameObject m_starFly;
        private Animator m_starFlyAnimator;
        /// <summary>
        /// Slot index of the purchase in progress, set in OnBuyButtonClick and read by FillBar and
        /// OnBarFillingFinish.
        /// </summary>
        private int m_buttonIndex;
        /// <summary>
        /// Counts the shown number down at two units per second, rounding each frame, then snaps to
        /// end. For start 10 and end 7 it runs for about 1.5 seconds. If start is not above end,
        /// the loop is skipped and end is written at once.
        /// </summary>
        private IEnumerator CounterAnimation(TextMeshProUGUI field, float start, float end)
        {
            float current = start;
            float speed = -2f;
            while (current > end)
            {
                current += Time.deltaTime * speed;
                field.text = Mathf.RoundToInt(current).ToString();
                yield return null;
            }
            field.text = Mathf.RoundToInt(end).ToString();
        }

        public override void Initialize()
        {
            base.Initialize();
            this.m_itemMenuData = ApplicationContainer.Instance.EventHolder.GetStarBuildingMenuData();
            // The placeholder is shown only when there are no entries.
            this.m_commingSoon.gameObject.SetActive(this.m_itemMenuData.Count == 0);
            this.m_starCountText.text = ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetStarCount().ToString();
            // Always walks three slots, so m_taskItems needs at least three entries; slots beyond
            // the data count are hidden.
            for (int i = 0; i < 3; i++)
            {
                if (i < this.m_itemMenuData.Count)
                {
                    this.m_taskItems[i].gameObject.SetActive(true);
                    this.m_taskItems[i].ItemIcon.sprite = ApplicationContainer.Instance.UIController.StarbuildingIconsSpriteAtlas.GetSprite(this.m_itemMenuData[i].PictureName);
                    this.m_taskItems[i].ItemTaskText.text = I2.Loc.LocalizationManager.GetTranslation("Starbuilding/" + this.m_itemMenuData[i].ItemName, true, 0, true, false, null, null);
                    // The fill is the current level divided by the maximum level, so level 1 of 3
                    // gives about 0.33.
                    this.m_taskItems[i].ProgressBarImage.fillAmount = ((float) this.m_itemMenuData[i].CurrentUpgradeLevel) / ((float) this.m_itemMenuData[i].MaximalUpgradeLevel);
                    // Chooses which of three overlay objects to show for maximum levels 1, 2 and
                    // 3: none, only the middle one, or the first and third. Any other maximum
                    // leaves the overlays as they were.
                    switch (this.m_itemMenuData[i].MaximalUpgradeLevel)
                    {
                        case 1:
                            this.m_taskItems[i].ProgressBarOver[0].SetActive(false);
                            this.m_taskItems[i].ProgressBarOver[1].SetActive(false);
                            this.m_taskItems[i].ProgressBarOver[2].SetActive(false);
                            break;

                        case 2:
                            this.m_taskItems[i].ProgressBarOver[0].SetActive(false);
                            this.m_taskItems[i].ProgressBarOver[1].SetActive(true);
                            this.m_taskItems[i].ProgressBarOver[2].SetActive(false);
                            break;

                        case 3:
                            this.m_taskItems[i].ProgressBarOver[0].SetActive(true);
                            this.m_taskItems[i].ProgressBarOver[1].SetActive(false);
                            this.m_taskItems[i].ProgressBarOver[2].SetActive(true);
                            break;
                    }
                    this.m_taskItems[i].TextStarButton.text = this.m_itemMenuData[i].UpgradePrice.ToString();
                    // The color only marks affordability; OnBuyButtonClick checks the star count
                    // again before buying.
                    if (ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetStarCount() >= this.m_itemMenuData[i].UpgradePrice)
                    {
                        this.m_taskItems[i].TextStarButton.color = this.m_enabledColor;
                    }
                    else
                    {
                        this.m_taskItems[i].TextStarButton.color = this.m_disabledColor;
                    }
                }
                else
                {
                    this.m_taskItems[i].gameObject.SetActive(false);
                }
            }
            this.InitEvents();
        }

        private void InitEvents()
        {
            // Lets outside code request the tutorial step again; UnInitEvents removes the handler
            // when the window closes.
            ApplicationContainer.Instance.EventHolder.OnShowStarBuyTutorialEvent += this.ShowTutorial;
        }

        /// <summary>
        /// Waits half a second, animates the chosen slot from its current level fraction to one
        /// level higher, waits another half second and finishes the purchase. The Lerp factor is
        /// the elapsed seconds, which Lerp clamps at 1, so with the default m_fillTime of 1 the bar
        /// reaches the new level as the loop ends. For example, level 1 of 4 fills from 0.25 to
        /// 0.5.
        /// </summary>
        private IEnumerator FillBar()
        {
            yield return new WaitForSeconds(0.5f);
            float startTime = Time.time;
            float startVal = ((float) this.m_itemMenuData[this.m_buttonIndex].CurrentUpgradeLevel) / ((float) this.m_itemMenuData[this.m_buttonIndex].MaximalUpgradeLevel);
            float endVal = ((float) (this.m_itemMenuData[this.m_buttonIndex].CurrentUpgradeLevel + 1)) / ((float) this.m_itemMenuData[this.m_buttonIndex].MaximalUpgradeLevel);
            while ((startTime + this.m_fillTime) > Time.time)
            {
                this.m_taskItems[this.m_buttonIndex].ProgressBarImage.fillAmount = Mathf.Lerp(startVal, endVal, Time.time - startTime);
                yield return null;
            }
            yield return new WaitForSeconds(0.5f);
            this.OnBarFillingFinish();
        }

        public void OnBuyButtonClick(int index)
        {
            ApplicationContainer.Instance.AudioController.PlaySound("starbuild/Star Buy");
            // During the tutorial, the first buy records step 15 and moves the first item under
            // m_tasksItemsParent; a later buy records step 22 if that step is still missing. Each
            // key is the step-number constant followed by the step.
            if (ApplicationContainer.Instance.TutorialController.IsActive)
            {
                if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 15.ToString()))
                {
                    this.m_taskItems[0].transform.parent = this.m_tasksItemsParent.transform;
                    ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 15.ToString(), 1);
                }
                else if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 22.ToString()))
                {
                    ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 22.ToString(), 1);
                }
            }
            // Runs on every buy click, in or out of the tutorial, and makes the close button
            // interactable again.
            ApplicationContainer.Instance.EventHolder.OnCloseStepTutorial();
            this.m_closeButton.interactable = true;
            // With enough stars the purchase starts; otherwise the star core loop window opens
            // with true, whereas the counter click passes false.
            if (ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetStarCount() >= this.m_itemMenuData[index].UpgradePrice)
            {
                // The countdown changes only the shown text.
                base.StartCoroutine(this.CounterAnimation(this.m_starCountText, ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetStarCount(), ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetStarCount() - this.m_itemMenuData[index].UpgradePrice));
                // The flying star goes from the counter text to the slot's StarEndPos and is given
                // OnStarFlyFinish as its finish callback, which starts FillBar.
                Instantiate<StarFlyController>(this.m_starFlyObject, base.transform).Initialize(this.m_starCountText.transform.position, this.m_taskItems[index].StarEndPos.transform.position, () => this.OnStarFlyFinish());
                this.m_buttonIndex = index;
                // Disables every buy button and the close button until OnBarFillingFinish turns
                // them back on.
                this.SetButtonsActivity(false);
            }
            else
            {
                ApplicationContainer.Instance.EventHolder.ShowStarbuildingCoreLoopWindow(true);
            }
        }

        private void OnBarFillingFinish()
        {
            this.SetButtonsActivity(true);
            ApplicationContainer.Instance.EventHolder.OnWindowClose(this, false);
            ApplicationContainer.Instance.EventHolder.UpgradeStarBuildingItem(this.m_itemMenuData[this.m_buttonIndex].ItemName);
        }

        public void OnCloseButtonClick()
        {
            ApplicationContainer.Instance.AudioController.PlaySound("starbuild/Exit StarBuy");
            ApplicationContainer.Instance.EventHolder.OnWindowClose(this, true);
        }

        private void OnStarFlyFinish()
        {
            base.StartCoroutine(this.FillBar());
        }

        /// <summary>
        /// Does nothing while a tutorial is active.
        /// </summary>
        public void OnStarsCounterClick()
        {
            if (!ApplicationContainer.Instance.TutorialController.IsActive)
            {
                ApplicationContainer.Instance.EventHolder.ShowStarbuildingCoreLoopWindow(false);
            }
        }

        public override void Show()
        {
            base.Show();
            // Reset before ShowTutorial, which may lock the close button again for a pending step.
            this.m_closeButton.interactable = true;
            this.ShowTutorial();
            // Camera touch input is paused while the menu is open, and Close turns it back on.
            ApplicationContainer.Instance.EventHolder.CameraTouchHandlerSetActiveTemporary(false);
        }

        public override void Close()
        {
            ApplicationContainer.Instance.EventHolder.CameraTouchHandlerSetActiveTemporary(true);
            // Unsubscribes before base.Close, so tutorial requests raised after closing no longer
            // reach this window.
            this.UnInitEvents();
            base.Close();
        }

        /// <summary>
        /// Toggles the enabled flag of the Button components, which is separate from the
        /// interactable flag the tutorial sets; a disabled component ignores clicks whatever its
        /// interactable flag says.
        /// </summary>
        private void SetButtonsActivity(bool isActive)
        {
            foreach (StarBuildingItem item in this.m_taskItems)
            {
                item.ItemStarButton.enabled = isActive;
            }
            this.m_closeButton.enabled = isActive;
        }

        /// <summary>
        /// Shows at most one tutorial step: the first one not yet recorded among 3, 15 and 22,
        /// where step 22 also needs exactly two completed levels. Step 3 highlights the star
        /// counter and locks both it and the close button. Steps 15 and 22 highlight the first item
        /// slot and lock only the close button.
        /// </summary>
        private void ShowTutorial()
        {
            if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 3.ToString()))
            {
                Assets.Scripts.DataTools.TutorialData tutorialData = new Assets.Scripts.DataTools.TutorialData {
                    objects = null,
                    Indexes = null,
                    Text = I2.Loc.LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 3), true, 0, true, false, null, null),
                    Z = 200f,
                    Step = 3,
                    IsArrow = true
                };
                this.m_closeButton.interactable = false;
                this.m_starCounterButton.interactable = false;
                ApplicationContainer.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform> { this.m_starCounterButton.transform });
                ApplicationContainer.Instance.EventHolder.OnShowTutorial(tutorialData);
            }
            else if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 15.ToString()))
            {
                Assets.Scripts.DataTools.TutorialData tutorialData = new Assets.Scripts.DataTools.TutorialData {
                    objects = null,
                    Indexes = null,
                    Text = I2.Loc.LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 15), true, 0, true, false, null, null),
                    Z = 200f,
                    Step = 15,
                    IsArrow = true
                };
                this.m_closeButton.interactable = false;
                ApplicationContainer.Instance.EventHolder.OnShowTutorial(tutorialData);
                ApplicationContainer.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform> { this.m_taskItems[0].transform });
            }
            else if ((ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() == 2) && !ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 22.ToString()))
            {
                Assets.Scripts.DataTools.TutorialData tutorialData = new Assets.Scripts.DataTools.TutorialData {
                    objects = null,
                    Indexes = null,
                    Text = I2.Loc.LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 22), true, 0, true, false, null, null),
                    Z = 200f,
                    Step = 22,
                    IsArrow = true
                };
                this.m_closeButton.interactable = false;
                ApplicationContainer.Instance.EventHolder.OnShowTutorial(tutorialData);
                ApplicationContainer.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform> { this.m_taskItems[0].transform });
            }
        }

        private void UnInitEvents()
        {
            // Skips unsubscribing when the container instance is null, so it is never
            // dereferenced.
            if (!(ApplicationContainer.Instance == null))
            {
                ApplicationContainer.Instance.EventHolder.OnShowStarBuyTutorialEvent -= this.ShowTutorial;
            }
        }
    }
}
