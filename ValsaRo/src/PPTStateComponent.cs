/*
 * Registers the Edit and Play states with the PPT state manager and enters Edit at once, so the
 * first state is always Edit.
 */
using System.Collections.Generic;
using PRIRAVEXCommon;
using GalroRo;
using SylaTec;

namespace ValsaRo
{
    /// <summary>
    /// PPT状态
    /// </summary>
    class PPTStateComponent : IComponent
    {
        public string ComponentName
        {
            get
            {
                return "PPT状态";
            }
        }

        public void Init(string tempDirctory)
        {
            var states = new Dictionary<FSMStateEnum, FSMState>();
            states[FSMStateEnum.Edit] = new EditState();
            states[FSMStateEnum.Play] = new PlayState();
            PPTStateManager.Instance.Initialize(states);
            PPTStateManager.Instance.Transite(FSMStateEnum.Edit);
        }

        public void Release()
        {

        }
    }
}
