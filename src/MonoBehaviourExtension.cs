/*
 * Lets any MonoBehaviour test an object with Unity's overloaded null check, which also reports
 * destroyed objects as null.
 */
using UnityEngine;

public static class MonoBehaviourExtension
{
	public static bool isObjectNull(this MonoBehaviour mb , Object obj)
    {
        if(obj == null)
        {
            return true;
        }
        else
            return false;
    }
}
