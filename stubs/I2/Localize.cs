// Stand-in for I2 Localization's Localize component (I2.Loc): puts its term's translation, parameters applied, into the text on its object.
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        [SerializeField] private string mTerm = string.Empty;

        /// <summary>Setting the term localizes the text at once.</summary>
        public string Term
        {
            get => mTerm;
            set
            {
                mTerm = value;
                OnLocalize();
            }
        }

        private void OnEnable()
        {
            OnLocalize();
        }

        public void OnLocalize()
        {
            if (string.IsNullOrEmpty(mTerm)) return;
            string translation = LocalizationManager.GetTranslation(mTerm, applyParameters: true, localParametersRoot: gameObject);
            var tmpText = GetComponent<TMPro.TMP_Text>();
            if (tmpText != null)
            {
                tmpText.text = translation;
                return;
            }
            var uiText = GetComponent<UnityEngine.UI.Text>();
            if (uiText != null) uiText.text = translation;
        }
    }
}
