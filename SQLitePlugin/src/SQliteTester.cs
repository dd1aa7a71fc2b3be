/*
 * A Unity component that holds an ImageDB field and has empty Start and Destroy methods.
 */
using UnityEngine;

namespace SQLitePlugin
{
    public class SQliteTester : MonoBehaviour
    {
        ImageDB _imgDB;
        // Use this for initialization
        void Start()
        {


        }

        void Destroy()
        {
        }
    }
}
