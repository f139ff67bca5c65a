/*
 * Runs a memory pair-matching level. It builds stacked layers of face-down cards from the level
 * model, and only the top layer, the last one built, takes clicks. Clicked cards report back
 * through the OnItemActive event, and two open cards with the same Key are matched and removed,
 * while a mismatched pair is flipped back. When the current layer runs out of cards, it is
 * destroyed and the layer below is revealed, with the timer paused during its preview. Clearing
 * the last layer wins the level and computes the time score and stars, and a restart destroys
 * every card and rebuilds through IniteObjects.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.Tools;
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Core.Level.Memory
{
	public class LevelMemory : LevelBase
	{
		[SerializeField]
		private List<Sprite> m_sprites;
		[SerializeField]
		private List<GameObject> m_layersObject;
		[SerializeField]
		private GameObject m_block;
		[SerializeField]
		private GameObject m_hintCirclePrefab;

		/// <summary>
		/// Created once by AddTimer and reused on every restart, so its event handler must be
		/// detached before it is attached again.
		/// </summary>
		protected Timer m_timer;
		private List<MemoryLayer> m_layers;
		/// <summary>
		/// Sprite indices already handed out during the current build, so each sprite is used for
		/// at most one pair across all layers. It is cleared by IniteObjects.
		/// </summary>
		private List<int> m_usedIndexSprits;
		/// <summary>
		/// Maps a layer number to that layer's unmatched items. An empty entry for the current
		/// layer triggers advancing to the next layer, and CalculateCurentItems sums every entry.
		/// </summary>
		private Dictionary<int, List<MemoryItem>> m_pair;

		/// <summary>
		/// Grows by 20 per matched pair. It is stored as BaseScore but is not part of the win
		/// total.
		/// </summary>
		protected int m_baseScore;
		/// <summary>
		/// Key into m_pair for the playable layer. After building, it holds the last layer number
		/// listed in the level model.
		/// </summary>
		private int m_currentLayer;
		private int m_indexLayer = 0;
		private int m_bonuseScore = 500;
		protected bool m_doubleScoreBoostEnabled = false;

		/// <summary>
		/// Set while hint circles are on screen and cleared when a circle's animation finishes, so
		/// a second hint cannot start over the first.
		/// </summary>
		private bool m_isHintInProgress = false;

		private List<AnimationEventHolder> m_hintObjects;


		/// <summary>
		/// The base call runs first because IniteObjects reads m_currentLevelModel, and
		/// m_hintObjects must exist before any hint is shown.
		/// </summary>
		internal override void Initialize(LevelModel levelModel, List<NonConsumableLevelBoostType> boost)
		{
			base.Initialize(levelModel, boost);

			Singleton<ApplicationContainer>.Instance.AudioController.PlayRandomMusic();
			m_hintObjects = new List<AnimationEventHolder>();
			IniteObjects();

			InitializeNonConsumableBoost(boost);
		}
		protected override void InitEvents()
		{
			base.InitEvents();
			ApplicationContainer.Instance.EventHolder.OnItemActiveEvent += OnItemActive;
			ApplicationContainer.Instance.EventHolder.OnReloadButtonClickEvent += OnRestart;
			ApplicationContainer.Instance.EventHolder.OnShowHidBlockEvent += ShowHidBlocker;
			ApplicationContainer.Instance.EventHolder.OnConsumableLevelBoostInvokeEvent += InvokeConsumableBoost;

		}
		protected override void UninitEvents()
		{
			// During application shutdown the container may already be gone, so there is nothing
			// to unsubscribe from.
			if (ApplicationContainer.Instance == null)
			{
				return;
			}

			base.UninitEvents();
			ApplicationContainer.Instance.EventHolder.OnItemActiveEvent -= OnItemActive;
			ApplicationContainer.Instance.EventHolder.OnReloadButtonClickEvent -= OnRestart;
			ApplicationContainer.Instance.EventHolder.OnShowHidBlockEvent -= ShowHidBlocker;
			ApplicationContainer.Instance.EventHolder.OnConsumableLevelBoostInvokeEvent -= InvokeConsumableBoost;
		}
		/// <summary>
		/// Only DoubleScore has an effect; other boost types are ignored, and a null or empty list
		/// leaves the flag false.
		/// </summary>
		protected void InitializeNonConsumableBoost(List<NonConsumableLevelBoostType> boosts)
		{
			if (boosts != null && boosts.Count > 0)
			{
				foreach (var boost in boosts)
				{
					switch (boost)
					{
						case NonConsumableLevelBoostType.DoubleScore:
							EnableDoubleScore();
							break;
						default:
							break;
					}
				}
			}
		}
		protected void EnableDoubleScore()
		{
			m_doubleScoreBoostEnabled = true;
		}
		public override void OnRestart()
		{
			base.OnRestart();
			// Raising OnDestroyItem makes every subscribed MemoryItem destroy itself before the
			// layers are rebuilt.
			ApplicationContainer.Instance.EventHolder.OnDestroyItem();
			ApplicationContainer.Instance.EventHolder.ShowLoadingScreen(null);
			IniteObjects();
		}
		private void IniteObjects()
		{
			//Reset data
			if (m_layers != null && m_layers.Count > 0)
			{
				foreach (var layer in m_layers)
				{
					Destroy(layer);
				}
			}
			// Resets all per-run state, so the same method serves both first load and restart.
			m_layers = new List<MemoryLayer>();
			m_usedIndexSprits = new List<int>();
			m_baseScore = 0;
			m_pair = new Dictionary<int, List<MemoryItem>>();
			m_currentLayer = 0;

			// On restart, the handler is removed here and re-added below, so ChangeLevelTime is
			// never subscribed twice.
			if (m_timer == null)
			{
				m_timer = AddTimer();
			}
			else
			{
				m_timer.OnChangeTimEvent -= ChangeLevelTime;
				m_timer.Pause();
			}
			// Mode 0 runs without a limit, mode 1 uses the level time, and higher modes cut it by
			// the coefficient; for example, Time 120 with coefficient 0.25 gives 90.
			if (ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfile.Mode > 0)
			{
				var levelTime = ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfile.Mode == 1 ? m_currentLevelModel.Time : (m_currentLevelModel.Time - m_currentLevelModel.Time * ApplicationContainer.Instance.GlobalConst.HARD_MOD_COOFICIENT);
				m_timer.Initialize(levelTime, () => { LoseLevel(LocalizationManager.GetTermTranslation("common/ho_time_over")); });
			}
			else
			{
				m_timer.Initialize();
			}
			m_timer.OnChangeTimEvent += ChangeLevelTime;
			// Each entry picks a layer prefab by index. Each new layer disables the colliders of
			// the one built before it, so only the last layer built is clickable.
			foreach (var layerNum in m_currentLevelModel.Layers)
			{
				var layer = Instantiate(m_layersObject[layerNum], transform).GetComponent<MemoryLayer>();
				m_pair.Add(layerNum, new List<MemoryItem>());
				layer.Initialize(GetSprite, m_pair[layerNum]);
				m_currentLayer = layerNum;
				m_layers.Add(layer);
				if (m_layers.Count > 1)
				{
					m_layers[m_layers.Count - 2].SetActiveLayer(false);
				}
				m_indexLayer++;
			}
			// The reveal waits until the loading screen finishes; ShowLevelBegin is its callback.
			BuildLevelComplit();
			ApplicationContainer.Instance.EventHolder.OnAddScore(m_baseScore, false);
			ApplicationContainer.Instance.EventHolder.OnChangePairInIngamePanel(CalculateCurentItems());

		}
		private void LoseLevel(string message)
		{
			ApplicationContainer.Instance.UIController.ShowMessageDialog(message, null, null, OnExitToMap);
		}
		/// <summary>
		/// Draws random indices until one is found that is not in m_usedIndexSprits, then records
		/// it.
		/// </summary>
		private Sprite GetSprite()
		{
			int index = -1;
			if (m_sprites.Count > 0)
			{
				do
				{
					index = Random.Range(0, m_sprites.Count);
				}
				while (m_usedIndexSprits.Contains(index));
			}
			m_usedIndexSprits.Add(index);
			return m_sprites[index];
		}
		/// <summary>
		/// Called after a card finishes opening. If no other card in the current layer is open, the
		/// card stays open and waits for a partner; otherwise the two cards are compared by Key.
		/// </summary>
		private void OnItemActive(LevelItem item)
		{
			var tempObj = m_pair[m_currentLayer].Find(x => x.IsActive && x != item);
			if (tempObj != null)
			{
				if (((MemoryItem)item).Key == tempObj.Key)
				{
					// Shows the blocker for the match animation; MatchItem hides it once the cards
					// are gone.
					ApplicationContainer.Instance.EventHolder.OnShowHidBlock(true);

					ApplicationContainer.Instance.AudioController.PlaySound("ho/pair_find_1");
					tempObj.MatchItem();
					((MemoryItem)item).MatchItem();
					m_pair[m_currentLayer].Remove(tempObj);
					m_pair[m_currentLayer].Remove((MemoryItem)item);
					CalculateScore();
				}
				else
				{
					tempObj.UnActive();
					((MemoryItem)item).UnActive();
				}
			}
		}
		/// <summary>
		/// Each match adds 20, so three matches give 60. Once the current layer's list is empty,
		/// the top layer is destroyed and the next one is revealed with the timer paused.
		/// </summary>
		private void CalculateScore()
		{
			m_baseScore += 20;
			ApplicationContainer.Instance.EventHolder.OnAddScore(m_baseScore, false);
			ApplicationContainer.Instance.EventHolder.OnChangePairInIngamePanel(CalculateCurentItems());
			if (m_pair[m_currentLayer].Count == 0)
			{
				m_layers[m_layers.Count - 1].OnDestroy();
				m_layers.Remove(m_layers[m_layers.Count - 1]);
				m_pair.Remove(m_currentLayer);
				// The next layer is found by decrementing the key, so the level model is expected
				// to list layer numbers ascending and consecutive.
				m_currentLayer--;
				if (m_layers.Count > 0)
				{
					m_timer.Pause();
					m_layers[m_layers.Count - 1].SetActiveLayer(true, () =>
					{
						m_timer.Resume();
					});
				}
				if (m_layers.Count == 0)
				{
					OnComplete();
				}
			}
		}

		public override void OnComplete()
		{
			// The state is set to Win before pausing, so a pending FreezeTime callback sees the
			// changed state and does not resume the timer.
			m_currentState = GameState.Win;
			if (m_timer != null)
			{
				m_timer.Pause();
			}
			WinCalculateScore();

			base.OnComplete();
		}

		/// <summary>
		/// Finishing under the level time gives (Time - FullTime) * BASE_TIME_SCORE_MULTIPLIER +
		/// LEVEL_EXTRA_TIME * EXTRA_TIME_SCORE_MULTIPLIER. Otherwise the score is (Time +
		/// LEVEL_EXTRA_TIME - FullTime) * EXTRA_TIME_SCORE_MULTIPLIER, clamped at 0; for example,
		/// Time 100, FullTime 110, extra 30 and multiplier 5 give 100.
		/// </summary>
		private void WinCalculateScore()
		{
			var timeScore = 0f;
			var stepScore = 0f;
			var bonusScore = 0f;
			//Calculate time score
			if (m_timer.FullTime < m_currentLevelModel.Time)
			{
				timeScore = Mathf.Clamp((m_currentLevelModel.Time - m_timer.FullTime) * ApplicationContainer.Instance.GlobalConst.BASE_TIME_SCORE_MULTIPLIER +
				                        ApplicationContainer.Instance.GlobalConst.LEVEL_EXTRA_TIME * ApplicationContainer.Instance.GlobalConst.EXTRA_TIME_SCORE_MULTIPLIER
				                        , 0, float.PositiveInfinity);
			}
			else
			{
				timeScore = Mathf.Clamp(
					(m_currentLevelModel.Time + ApplicationContainer.Instance.GlobalConst.LEVEL_EXTRA_TIME - m_timer.FullTime) *
					ApplicationContainer.Instance.GlobalConst.EXTRA_TIME_SCORE_MULTIPLIER, 0, float.PositiveInfinity);
			}

			var toatlScore = timeScore + stepScore + bonusScore;

			if (m_doubleScoreBoostEnabled)
			{
				toatlScore *= 2f;
			}

			// Three stars when the total strictly exceeds TotalScore times the three-star factor,
			// two when it exceeds the two-star factor, otherwise one.
			var starCount = m_currentLevelModel.TotalScore * ApplicationContainer.Instance.GlobalConst.NEEDE_SCORE_FOR_THREE_STAR < toatlScore ? 3 :
					m_currentLevelModel.TotalScore * ApplicationContainer.Instance.GlobalConst.NEEDE_SCORE_FOR_TWO_STAR < toatlScore ? 2 : 1;


			// The total holds only the time score (doubled with the boost), since stepScore and
			// bonusScore stay 0.
			m_levelData.Score = Mathf.RoundToInt(toatlScore);
			m_levelData.BaseScore = m_baseScore;
			m_levelData.ComboScore = 0f;
			m_levelData.TimeScore = timeScore;
			m_levelData.ExtraScore = stepScore;
			m_levelData.CristalFound = 0;
			m_levelData.TimeLeft = m_timer.CurrentTime;
			m_levelData.StarCount = starCount;
			m_levelData.LevelNumber = m_currentLevelModel.LevelNumber;
			m_levelData.EnabledNonconsumableBoosts = m_nonConsumableLevelBoosts;
		}

		/// <summary>
		/// Acts only when the profile holds at least one Hint boost and no hint is showing. It
		/// consumes the boost through HaveBoost, then marks the pair.
		/// </summary>
		private void OnHintButtonClick()
		{
			if (ApplicationContainer.Instance.DataBaseHolder.Profiles.GetBoostCount(ConsumableLevelBoostType.Hint) > 0)
			{
				if (m_isHintInProgress)
				{
					if (!m_isHintInProgress)
					{
						ApplicationContainer.Instance.AudioController.PlaySound("no_hint");
					}
					return;
				}
				HaveBoost(ConsumableLevelBoostType.Hint);
				ShowHintCircle();

				ApplicationContainer.Instance.AudioController.PlaySound("hint work");
			}
		}
		/// <summary>
		/// Places one circle on each transform from OnHint, centred on it; the first circle to
		/// finish clears the in-progress flag.
		/// </summary>
		protected virtual void ShowHintCircle()
		{
			var pare = OnHint();
			foreach (var cell in pare)
			{
				m_isHintInProgress = true;
				var HintCircle = Instantiate(m_hintCirclePrefab, cell).GetComponent<AnimationEventHolder>();
				HintCircle.transform.localPosition = Vector3.zero;
				HintCircle.OnFinish += HideHint;
				m_hintObjects.Add(HintCircle);
			}
		}
		/// <summary>
		/// Takes the last unmatched card of the current layer and finds its partner by Key. The
		/// partner is still in the list because cards are removed in pairs.
		/// </summary>
		protected override List<Transform> OnHint()
		{
			var temp = m_pair[m_currentLayer][m_pair[m_currentLayer].Count - 1];
			var result = base.OnHint();
			result.Add(temp.transform);
			temp = m_pair[m_currentLayer].Find(it => it.Key == temp.Key && it != temp);
			result.Add(temp.transform);
			return result;
		}

		private void HideHint()
		{
			m_isHintInProgress = false;
		}
		private void ChangeLevelTime(float currentTime)
		{
			// Formats seconds as minutes and zero-padded seconds; 125.7 shows as "2:05".
			ApplicationContainer.Instance.EventHolder.OnChangeTimInIngamePanel(string.Format("{0}:{1:00}", ((int)currentTime) / 60, ((int)currentTime) % 60));
		}
		private int CalculateCurentItems()
		{
			var count = 0;
			foreach (var item in m_pair)
			{
				count += item.Value.Count;
			}
			// Halved because every pair contributes two items.
			return count / 2;
		}
		private void ShowLevelBegin()
		{
			// ShowAllElements pauses the timer again right away and resumes it after the top
			// layer's preview ends.
			m_timer.Resume();
			ShowAllElements();
		}
		private void ShowAllElements()
		{
			ShowHidBlocker(false);
			m_timer.Pause();
			m_layers[m_layers.Count - 1].SetActiveLayer(true, () =>
			{
				m_timer.Resume();
			});
		}
		private void ShowHidBlocker(bool flag)
		{
			m_block.SetActive(flag);
		}
		private void BuildLevelComplit()
		{
			if (ApplicationContainer.Instance.UIController.Loadingscreen != null)
			{
				ApplicationContainer.Instance.UIController.Loadingscreen.FinalizeLoading(ShowLevelBegin);
			}
		}

		/// <summary>
		/// Only FreezeTime does anything here.
		/// </summary>
		private void InvokeConsumableBoost(ConsumableLevelBoostType type, bool spentFromInventory = true)
		{
			switch (type)
			{
				case ConsumableLevelBoostType.FreezeTime:
					FreezeTime();
					break;
				case ConsumableLevelBoostType.Hint:
					break;

				case ConsumableLevelBoostType.Shuffle:
					break;
				default:
					break;
			}
		}
		/// <summary>
		/// Pauses for FREEZINGTIME_BOOST_DURATION, then resumes only if the level is still in
		/// progress.
		/// </summary>
		private void FreezeTime()
		{
			m_timer.Pause();

			StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.WaitFor
				(
					ApplicationContainer.Instance.GlobalConst.FREEZINGTIME_BOOST_DURATION,
					() =>
					{
						if (m_currentState == GameState.InProgress)
							m_timer.Resume();

					}
				));
		}
	}
}
