/*
 * Describes one tutorial step: its owning tutorial, position, text and window type, plus callbacks
 * and settings for how its panel looks. The constructor fixes name, index and text, while the
 * other settings start at defaults and can be changed through the public setters. Their display
 * values line up with the arguments of TutorialPanelUI.Initialize.
 */
using System;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.Core.Level.TutorialCore
{
    public class TutorialStepData
    {
        public string TutorialName { get; private set; }
        public int StepIndex { get; private set; }
        public string Text { get; private set; }
        public Action OnExecute { get; set; }
        public Action OnCompleteStep { get; set; } 
        public Action OnOkButtonClick { get; set; }
        public Action OnSkipButtonClick { get; set; }
        public TutorialWindowType WindowType { get; set; }
        public bool IsHidPanel { get; set; }
        public int IndexArrow { get; set; }
        public bool HaveOkButton { get; set; }
        public bool IsDialog { get; set; }
        public int IndexAvatar { get; set; }
        public bool IsSkippable { get; set; }
        public bool IsAutoCompleteStep { get; set; }

        public TutorialStepData(string name, int index, TutorialWindowType type,
            string text, bool isAutoCompleteStep = false)
        {
            TutorialName = name;
            StepIndex = index;
            Text = text;
            WindowType = type;
            IsHidPanel = false;
            // -1 means no arrow, because Initialize skips negative arrow indices.
            IndexArrow = -1;
            HaveOkButton = false;
            IsDialog = false;
            IsSkippable = false;
            // Avatar 0 is the default, so the avatar list the panel uses must hold at least one
            // sprite.
            IndexAvatar = 0;
            IsAutoCompleteStep = isAutoCompleteStep;
        }
    }
}
