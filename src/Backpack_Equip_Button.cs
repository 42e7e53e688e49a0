/*
 * A click on this object calls the backpack manager's toggle_equip_layout with false.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;

public class Backpack_Equip_Button : MonoBehaviour
{
    [SerializeField] private Backpack_Manager backpack_manager;
    void OnMouseDown()
    {
        backpack_manager.toggle_equip_layout(false);
    }
}
