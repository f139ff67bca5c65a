/*
 * Serializable bundle of scene references for the get-reward window, assigned in the Unity
 * inspector and exposed through read-only properties, so other code can read them but not replace
 * them. It groups the fade canvas group and title label, three reward holder transforms plus a
 * horizontal layout for the third group, a tap-to-close button with a tap-to-continue animator,
 * and the prefab used for each reward element.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.GetRewardWindow.ViewModel
{
    [global::System.Serializable]
    public class GetRewardViewModel : IGetRewardViewModel
    {
        [Header("Window Components")]
        [SerializeField] private CanvasGroup m_canvasAlpha;
        [SerializeField] private TextMeshProUGUI m_windowLabel;
        
        [Header("Reward Holder Presets")]
        [SerializeField] private Transform m_firstGroupRewardsHolder;
        [SerializeField] private Transform m_secondGroupRewardsHolder;
        [SerializeField] private Transform m_thirdGroupUpperHolder;
        [SerializeField] private HorizontalLayoutGroup m_thirdHorizontalLayout;
        [SerializeField] private Button m_tapToCloseButton;
        /// <summary>
        /// Explicitly defaults to null, so it may be left unassigned in the inspector and readers
        /// should expect null.
        /// </summary>
        [SerializeField] private TapToContinueAnimatorController m_tapToContinueAnimator = null;

        [Header("Reward Element Prefab")]
        [SerializeField] private GetRewardObject m_layoutElement;
        /// <summary>
        /// The only member assignable from code; every other property mirrors an inspector field.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }
        public CanvasGroup CanvasAlpha => m_canvasAlpha;

        public TextMeshProUGUI WindowLabel => m_windowLabel;

        public Transform FirstGroupRewardsHolder => m_firstGroupRewardsHolder;

        public Transform SecondGroupRewardsHolder => m_secondGroupRewardsHolder;

        public Transform ThirdGroupUpperHolder => m_thirdGroupUpperHolder;

        public HorizontalLayoutGroup ThirdHorizontalLayout => m_thirdHorizontalLayout;

        public Button TapToCloseButton => m_tapToCloseButton;
        public TapToContinueAnimatorController TapToContinueAnimator {get { return m_tapToContinueAnimator; } }
        public GetRewardObject LayoutElement => m_layoutElement;
    }
}
