/*
 * Bottom menu bar with four toggles. Each change recolours that toggle's label and raises
 * OnToggleChanged with the new state and the toggle's type, and DlgMain uses this to switch the
 * main view.
 */
using HedgehogTeam.EasyTouch;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ValsaRo
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTMobileEditor/dlgdownmenubar.ab")]
    class DlgDownMenuBar : DlgBase
    {
        public event Action<bool, ToggleType> OnToggleChanged;
        private readonly Color normalColor = new Color32(130, 130, 130, 255);
        private readonly Color activeFontColor = new Color32(36, 179, 238, 255);

        protected override void OnEnter()
        {
            base.OnEnter();

            Transform root = transform;
            Toggle recentTog = root.Find("RecentTog").GetComponent<Toggle>();
            Toggle shareTog = root.Find("ShareTog").GetComponent<Toggle>();
            Toggle effectTog = root.Find("EffectTog").GetComponent<Toggle>();
            Toggle personalTog = root.Find("PersonalTog").GetComponent<Toggle>();

            BindPanel(recentTog, ToggleType.Recent);
            BindPanel(shareTog, ToggleType.Share);
            BindPanel(effectTog, ToggleType.Effect);
            BindPanel(personalTog, ToggleType.Personal);

            // If Recent was off, setting it on fires its listener, so the bar starts with the
            // Recent label in the active colour.
            recentTog.isOn = true;
        }

        /// <summary>
        /// A missing toggle is skipped. The toggle must have a child named Label, and both the on
        /// and the off transitions are reported.
        /// </summary>
        void BindPanel(Toggle toggle, ToggleType toggleType)
        {
            if (!toggle)
                return;
            Text label = toggle.transform.Find("Label").GetComponent<Text>();
            toggle.onValueChanged.AddListener(arg0 =>
            {
                if (arg0)
                {
                    label.color = activeFontColor;
                    OnToggleChanged?.Invoke(true, toggleType);
                }
                else
                {
                    label.color = normalColor;
                    OnToggleChanged?.Invoke(false, toggleType);
                }
            });
        }

        /// <summary>
        /// One value per toggle; DlgMain maps each value to the view it opens.
        /// </summary>
        public enum ToggleType
        {
            Recent,
            Share,
            Effect,
            Personal
        }
    }
}
