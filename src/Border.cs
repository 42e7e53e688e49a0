/*
 * A component with no members, so it adds no behaviour by itself.
 */
using UnityEngine;
using static PickUp_Support;

public class Border : MonoBehaviour
{
    
}
