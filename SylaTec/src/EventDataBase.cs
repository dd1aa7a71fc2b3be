/*
 * Empty base type for event payloads passed to ExecuteEvents handler delegates.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SylaTec
{
    public class EventDataBase
    {
    }
}
