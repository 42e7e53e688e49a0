/*
 * Shoots toward the mouse while fire is held, at a rate limited by Game_Manager's attack speed.
 * OnFire from the Input System sets the hold flag, and Update checks the cooldown each frame. For
 * example, attack speed 2 gives 0.5 s between shots.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class Player_Shoot : MonoBehaviour
{
    [SerializeField]
    private Game_Manager game_manager;
    [SerializeField]
    private GameObject _bullet_prefab;
    [SerializeField]
    private GameObject _player;

    private bool _continuous_fire = false;   
    private float _bullet_speed;

    private float last_shot_time = 0;
    private float attack_cooldown_sec => 1f / game_manager._player_atk_speed;

    private void Awake()
    {
        _bullet_speed = game_manager._bullet_move_speed;
    }

    private void Update()
    {
        float current_time = Time.time;

        // last_shot_time advances even when fire_bullet returns early because no bullets are left.
        if (_continuous_fire && current_time - last_shot_time > attack_cooldown_sec )
        {
            fire_bullet();
            last_shot_time = current_time;
        }
    }
    
    void OnFire(InputValue input_value)
    {
        _continuous_fire = input_value.isPressed;
    }

    private void fire_bullet()
    {
        Debug.Log("Fire");

        if(game_manager._bullets_count <= 0)
        {
            return;
        }

        Vector3 screen_mouse_pos = Input.mousePosition;
        screen_mouse_pos.z = 0f;
        Vector3 mouse_pos = Camera.main.ScreenToWorldPoint(screen_mouse_pos);
        mouse_pos.z = 0f;
        Vector3 relative_mouse_pos = mouse_pos - Camera.main.transform.position;
        relative_mouse_pos.z = 0f;

        Vector3 player_pos = _player.transform.position;
        player_pos.z = 0f;
        Vector3 relative_player_pos = player_pos - Camera.main.transform.position;
        relative_player_pos.z = 0f;

        // Both points were shifted by the same camera position, so the normalized difference is
        // the world direction from player to mouse.
        Vector3 direction = Vector3.Normalize(relative_mouse_pos - relative_player_pos);
        Quaternion bullet_rotation = Quaternion.FromToRotation(new Vector3(1, 0, 0), direction);

        GameObject bullet_object = Instantiate(_bullet_prefab, player_pos, bullet_rotation);
        FindFirstObjectByType<Audio_Manager>().play_audio_player_shoot();
        bullet_object.GetComponent<Rigidbody2D>().velocity = _bullet_speed * direction;

        // Spending the bullet and registering it lets Mob remove it from _alive_bullets when it
        // hits without penetration.
        game_manager._bullets_count -= 1;
        game_manager._alive_bullets.Add(bullet_object);
    }
}
