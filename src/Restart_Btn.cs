/*
 * Clicking this object's collider restarts the game through Game_Manager.
 */
using UnityEngine;

public class Restart_Btn : MonoBehaviour
{
    [SerializeField]
    private Game_Manager game_manager;

    private void OnMouseDown()
    {
        game_manager.restart_game();
    }


}
