/*
 * Removes a bullet that touches the object named Border: it is dropped from Game_Manager's live
 * list, destroyed, and then the game-end check runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.name == "Border")
        {
            Game_Manager game_manager = FindFirstObjectByType<Game_Manager>();
            game_manager._alive_bullets.Remove(this.gameObject);
            Destroy(this.gameObject);
            game_manager.check_if_game_ended();
        }
    }
}
