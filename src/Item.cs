/*
 * Empty component base that store item classes derive from in Unity.
 */
using UnityEngine;

public class Item : MonoBehaviour 
{
}
