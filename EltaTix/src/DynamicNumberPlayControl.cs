using PriviZo.DynamicNumber;
using SylaTec;
using SylaTec.FSM;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// Plays the item's number when the show starts and puts it back to its start value when the
    /// show ends.
    /// </summary>
    public class DynamicNumberPlayControl : MonoBehaviour
    {
        private void OnEnable()
        {
            PPTStateManager.Instance.OnStateTransitionChanged += OnStateTransition;
        }

        private void OnDisable()
        {
            PPTStateManager.Instance.OnStateTransitionChanged -= OnStateTransition;
        }

        private void OnStateTransition(object sender, StateTransitionEventArgs e)
        {
            DynamicNumber number = GetComponent<DynamicNumber>();
            if (number == null)
            {
                return;
            }
            if (e.CurState == FSMStateEnum.Play)
            {
                number.ShowStartText();
                number.Play();
            }
            else
            {
                number.Stop();
                number.ShowStartText();
            }
        }
    }
}
