/*
 * Exposes the yes/no dialog's two buttons and its four text labels, all assigned in the inspector,
 * through read-only properties. ThisWindow is the only settable member; the dialog window assigns
 * itself there in Construct before handing the model to its mediator.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.YesNoDialog.Models
{
    [Serializable]
    public class YesNoDialogViewModel : IYesNoDialogViewModel
    {
        [SerializeField] private Button m_yesButton;
        [SerializeField] private Button m_noButton;
        [SerializeField] private TextMeshProUGUI m_textMessage;
        [SerializeField] private TextMeshProUGUI m_textHeader;
        [SerializeField] private TextMeshProUGUI m_textYes;
        [SerializeField] private TextMeshProUGUI m_textNo;

        public BaseWindow ThisWindow { get; set; }
        public Button YesButton => m_yesButton;
        public Button NoButton => m_noButton;
        public TextMeshProUGUI TextMessage => m_textMessage;
        public TextMeshProUGUI TextHeader => m_textHeader;
        public TextMeshProUGUI TextYes => m_textYes;
        public TextMeshProUGUI TextNo => m_textNo;
    }
}
