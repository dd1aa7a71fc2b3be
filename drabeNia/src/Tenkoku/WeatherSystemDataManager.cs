/*
 * Declares an empty class that holds no state and defines no behaviour.
 */
using UnityEngine;

namespace drabeNia.Tenkoku
{
    public class WeatherSystemDataManager
    {

    }
}
