using SylaTec;
using UnityEngine;

namespace EltaTix
{
    // A photo wall's part in the edit/play switch. The grid style lays its pictures out the same in
    // both modes, so leaving a mode leaves nothing running and entering one lays the wall out again.
    public class PhotoWallControl : MonoBehaviour, IBaseControl
    {
        public void Quit(FSMStateEnum state)
        {
        }

        public void Enter(FSMStateEnum state)
        {
            var photoWall = GalroRo.FileManager.Instance.GetItem(gameObject) as _3DPPT_IMAGE.PhotoWallComp;
            photoWall?.ReshImgListState(false);
        }
    }
}
