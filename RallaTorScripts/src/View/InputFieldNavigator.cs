using UnityEngine;
using UnityEngine.UI;

namespace RallaTor.Scripts.View
{
    /// <summary>
    /// Tab in a focused input field moves the selection to the next input field of the panel, in
    /// hierarchy order, round to the first.
    /// </summary>
    [RequireComponent(typeof(InputField))]
    public class InputFieldNavigator : MonoBehaviour
    {
        private InputField _input;

        private void Awake()
        {
            _input = GetComponent<InputField>();
        }

        private void Update()
        {
            if (_input != null && _input.isFocused && Input.GetKeyDown(KeyCode.Tab))
            {
                InputField[] fields = transform.root.GetComponentsInChildren<InputField>();
                int index = System.Array.IndexOf(fields, _input);
                if (fields.Length > 1)
                {
                    fields[(index + 1) % fields.Length].Select();
                }
            }
        }
    }
}
