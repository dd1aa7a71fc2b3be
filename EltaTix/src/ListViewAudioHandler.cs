using EltaTix.ResourcesCenterData.DataModel;
using UnityEngine;

namespace EltaTix
{
    // A resource list's audio rows as AudioPreview reports to them: a row's sound is ready and playing,
    // paused or ended, and its "current/total" time.
    public abstract class ListViewAudioHandler : MonoBehaviour
    {
        public abstract void setAudioReady(ResourceEntity entity);

        public abstract void setAudioPause(ResourceEntity entity);

        public abstract void ChangAudioTime(ResourceEntity entity, string time);
    }
}
