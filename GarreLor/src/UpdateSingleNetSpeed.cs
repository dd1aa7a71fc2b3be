/*
 * Declares a delegate type for callbacks that take no arguments and return nothing.
 */
using UnityEngine;
namespace GarreLor
{
    public delegate void UpdateSingleNetSpeed();
}
