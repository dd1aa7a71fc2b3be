using UnityEngine;

namespace EltaTix
{
    public partial class AppManager : MonoBehaviour
    {
        /// <summary>
        /// Shows a message of the 3D text module (such as a missing font) as a toast.
        /// </summary>
        private void Show3DTextMessage(string message)
        {
            DlgToast.ShowToast(message);
        }
    }
}
