/*
 * A click on this object calls the backpack manager's toggle_sell_layout with false.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Backpack_Sell_Button : MonoBehaviour
{
    [SerializeField] private Backpack_Manager backpack_manager;
    void OnMouseDown()
    {
        backpack_manager.toggle_sell_layout(false);
    }
}
