/*
 * Extends the UI Toggle so that a set of Text labels change color with the toggle's pointer and
 * enabled state. SetLabelColor stores four colors. Each pointer override lets the base Toggle act
 * first, then picks a color from isOn and interactable and writes it into every non-null label.
 * Init recomputes the resting color on Start, OnEnable and whenever colors are set: pressed when
 * on, normal when off, disabled when not interactable. OnDisable and a Disabled state transition
 * force the disabled color. Nothing changes until labels are assigned through Label; a null array
 * or null entries are skipped.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    internal class LabelChangedToggle : Toggle
    {
        /// <summary>
        /// Texts recolored by every handler below. All loops tolerate a null array and null
        /// entries, so labels may be assigned at any time.
        /// </summary>
        private Text[] _label;

        /// <summary>
        /// Keys for GetColor; the order of their default values matches the integers 0 to 3 that
        /// SetCurrentColor accepts.
        /// </summary>
        private enum LabelStateColor
        {
            NormalColor,
            HoverColor,
            PressedColor,
            DisabledColor,
        }

        /// <summary>
        /// These hold default Color32 values until SetLabelColor assigns them.
        /// </summary>
        private Color32 NormalColor;
        private Color32 HoverColor;
        private Color32 PressedColor;
        private Color32 DisabledColor;

        /// <summary>
        /// Init runs here as well as in OnEnable, because Unity calls OnEnable before Start; this
        /// second call picks up any Label or isOn assigned in between.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            Init();
        }

        public Text[] Label
        {
            get { return this._label; }
            set { this._label = value; }
        }

        //onclick the toggle
        public override void OnPointerClick(PointerEventData eventData)
        {
            // Base handling runs first, so isOn is read after the click has changed it. Whether
            // the click turns the toggle on or off, an interactable toggle shows the pressed
            // color.
            base.OnPointerClick(eventData);
            if (this.isOn)
            {
                OnPointerClickToggleIsOn();
            }
            else
            {
                OnPointerClickToggleIsntOn();
            }
        }

        //onPointerEnter
        public override void OnPointerEnter(PointerEventData eventData)
        {
            // On enter, an interactable toggle shows the hover color whether it is on or off.
            base.OnPointerEnter(eventData);
            if (this.isOn)
            {
                OnPointerEnterToggleIsOn();
            }
            else
            {
                OnPointerEnterToggleIsntOn();
            }
        }

        //onPointerExit
        public override void OnPointerExit(PointerEventData eventData)
        {
            // Exit sends an on toggle back to the pressed color and an off toggle back to normal,
            // which matches the resting colors that Init chooses.
            base.OnPointerExit(eventData);
            if (this.isOn)
            {
                OnPointerExitWhenToggleIsOn();
            }
            else
            {
                OnPointerExitWhenToggleIsntOn();
            }
        }

        //拿起鼠标
        private void OnPointerClickToggleIsOn()
        {
            // A toggle that is not interactable always shows the disabled color, whatever the
            // pointer event; every handler below repeats this check.
            if (!this.interactable)
            {
                if (Label != null)
                {
                    for (int i = 0; i < Label.Length; i++)
                    {
                        if (Label[i] != null)
                        {
                            Label[i].color = GetColor(LabelStateColor.DisabledColor);
                        }
                    }
                }
            }
            else
            {
                if (Label != null)
                {
                    for (int i = 0; i < Label.Length; i++)
                    {
                        if (Label[i] != null)
                        {
                            //status pressed
                            Label[i].color = GetColor(LabelStateColor.PressedColor);
                        }
                    }
                }
            }
        }

        //onclick the toggle
        private void OnPointerClickToggleIsntOn()
        {
            if (!this.interactable)
            {
                if (Label != null)
                {
                    for (int i = 0; i < Label.Length; i++)
                    {
                        if (Label[i] != null)
                        {
                            Label[i].color = GetColor(LabelStateColor.DisabledColor);
                        }
                    }
                }
            }
            else
            {
                if (Label != null)
                {
                    for (int i = 0; i < Label.Length; i++)
                    {
                        if (Label[i] != null)
                        {
                            Label[i].color = GetColor(LabelStateColor.PressedColor);
                        }
                    }
                }
            }
        }


        //Exit
        private void OnPointerExitWhenToggleIsOn()
        {
            // Leaving while on restores pressed rather than normal, so a selected toggle keeps its
            // highlight after hover.
            if (!this.interactable)
            {
                if (Label != null)
                {
                    for (int i = 0; i < Label.Length; i++)
                    {
                        if (Label[i] != null)
                        {
                            Label[i].color = GetColor(LabelStateColor.DisabledColor);
                        }
                    }
                }
            }
            else
            {
                if (Label != null)
                {
                    for (int i = 0; i < Label.Length; i++)
                    {
                        if (Label[i] != null)
                        {
                            Label[i].color = GetColor(LabelStateColor.PressedColor);
                        }
                    }
                }
            }
        }

        private void OnPointerExitWhenToggleIsntOn()
        {
            if (!this.interactable)
            {
                if (Label != null)
                {
                    for (int i = 0; i < Label.Length; i++)
                    {
                        if (Label[i] != null)
                        {
                            Label[i].color = GetColor(LabelStateColor.DisabledColor);
                        }
                    }
                }
            }
            else
            {
                // Leaving while off returns the labels to the normal color.
                if (Label != null)
                {
                    for (int i = 0; i < Label.Length; i++)
                    {
                        if (Label[i] != null)
                        {
                            //status normal
                            Label[i].color = GetColor(LabelStateColor.NormalColor);
                        }
                    }
                }
            }
        }

        //Enter
        private void OnPointerEnterToggleIsOn()
        {
            if (!this.interactable)
            {
                if (Label != null)
                {
                    for (int i = 0; i < Label.Length; i++)
                    {
                        if (Label[i] != null)
                        {
                            Label[i].color = GetColor(LabelStateColor.DisabledColor);
                        }
                    }
                }
            }
            else
            {
                if (Label != null)
                {
                    for (int i = 0; i < Label.Length; i++)
                    {
                        if (Label[i] != null)
                        {
                            Label[i].color = GetColor(LabelStateColor.HoverColor);
                        }
                    }
                }
            }
        }


        private void OnPointerEnterToggleIsntOn()
        {
            if (!this.interactable)
            {
                if (Label != null)
                {
                    for (int i = 0; i < Label.Length; i++)
                    {
                        if (Label[i] != null)
                        {
                            Label[i].color = GetColor(LabelStateColor.DisabledColor);
                        }
                    }
                }
            }
            else
            {
                if (Label != null)
                {
                    for (int i = 0; i < Label.Length; i++)
                    {
                        if (Label[i] != null)
                        {
                            //status hover
                            Label[i].color = GetColor(LabelStateColor.HoverColor);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Only the Disabled state recolors the labels here. Other states leave the labels as they
        /// are, so after a return from Disabled the labels keep the disabled color until a pointer
        /// event, Init or SetCurrentColor runs.
        /// </summary>
        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            base.DoStateTransition(state, instant);
            if (state == SelectionState.Disabled)
            {
                if (Label != null)
                {
                    for (int i = 0; i < Label.Length; i++)
                    {
                        if (Label[i] != null)
                        {
                            Label[i].color = GetColor(LabelStateColor.DisabledColor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Labels take the disabled color when the component is disabled; Init in OnEnable restores
        /// the resting color.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            if (Label != null)
            {
                for (int i = 0; i < Label.Length; i++)
                {
                    if (Label[i] != null)
                    {
                        Label[i].color = GetColor(LabelStateColor.DisabledColor);
                    }
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Init();
        }

        /// <summary>
        /// Stores the four colors and applies the resting one at once through Init, so labels
        /// update without waiting for a pointer event.
        /// </summary>
        public void SetLabelColor(Color32 normalColor, Color32 hoverColor, Color32 pressedColor, Color32 disableColor)
        {
            this.NormalColor = normalColor;
            this.HoverColor = hoverColor;
            this.PressedColor = pressedColor;
            this.DisabledColor = disableColor;
            Init();
        }

        /// <summary>
        /// Sets a color directly, ignoring isOn and interactable: 0 is normal, 1 hover, 2 pressed,
        /// 3 disabled. Any other value leaves every label unchanged, since the switch has no
        /// default.
        /// </summary>
        public void SetCurrentColor(int colorType)
        {
            if (Label != null)
            {
                for (int i = 0; i < Label.Length; i++)
                {
                    if (Label[i] != null)
                    {
                        switch (colorType)
                        {
                            case 0:
                                Label[i].color = GetColor(LabelStateColor.NormalColor);
                                break;
                            case 1:
                                Label[i].color = GetColor(LabelStateColor.HoverColor);
                                break;
                            case 2:
                                Label[i].color = GetColor(LabelStateColor.PressedColor);
                                break;
                            case 3:
                                Label[i].color = GetColor(LabelStateColor.DisabledColor);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps an enum value to its stored field. The trailing return yields normal for a value
        /// outside the four names, such as an integer cast to the enum.
        /// </summary>
        private Color32 GetColor(LabelStateColor labelState)
        {
            switch (labelState)
            {
                case LabelStateColor.NormalColor:
                    return NormalColor;
                case LabelStateColor.HoverColor:
                    return HoverColor;
                case LabelStateColor.PressedColor:
                    return PressedColor;
                case LabelStateColor.DisabledColor:
                    return DisabledColor;
            }

            return NormalColor;
        }

        /// <summary>
        /// Resting color: interactable and on gives pressed, interactable and off gives normal, and
        /// not interactable gives disabled.
        /// </summary>
        private void Init()
        {
            if (this.interactable)
            {
                if (Label != null)
                {
                    for (int i = 0; i < Label.Length; i++)
                    {
                        if (Label[i] != null)
                        {
                            if (this.isOn)
                            {
                                //status pressed
                                Label[i].color = GetColor(LabelStateColor.PressedColor);
                            }
                            else
                            {
                                //status normal
                                Label[i].color = GetColor(LabelStateColor.NormalColor);
                            }
                        }
                    }
                }
            }
            else
            {
                if (Label != null)
                {
                    for (int i = 0; i < Label.Length; i++)
                    {
                        if (Label[i] != null)
                        {
                            Label[i].color = GetColor(LabelStateColor.DisabledColor);
                        }
                    }
                }
            }
        }
    }
}
