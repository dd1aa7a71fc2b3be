/*
 * Leaves the splash screen: the first Update sets mInit so the coroutine starts only once, then
 * after half a second the scene named Main is loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ResTransfer;
using GarreLor;
using DynamicDepend;
using FrameworkCore;
using UnityEngine.SceneManagement;

namespace FrameworkShell
{
public class FrameworkSplahBehaviour : MonoBehaviour
{
    private bool mInit = false;

    void Update()
    {
        if (mInit)
            return;
        mInit = true;
        StartCoroutine(ExitSplash());
    }

    IEnumerator ExitSplash()
    {
        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene("Main");
    }
}
}
