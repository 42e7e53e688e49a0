/*
 * Fires bullets toward the mouse while the fire input is held. OnFire, sent by the Input System,
 * sets a flag, and Update fires once more than 1 / _player_atk_speed seconds have passed since the
 * last shot (for example, 0.25 s at attack speed 4). Each shot spends one of Game_Manager's
 * bullets and is tracked in its _alive_bullets list.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using Spine.Unity;

public class Player_Animation_Shoot : MonoBehaviour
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
        // Copied once, so later changes to Game_Manager's bullet speed do not affect this shooter.
        _bullet_speed = game_manager._bullet_move_speed;
    }

    private void Update()
    {
        float current_time = Time.time;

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
        // Subtracting the camera position from both points cancels out, so the direction is simply
        // mouse minus player in the plane.
        Vector3 relative_mouse_pos = mouse_pos - Camera.main.transform.position;
        relative_mouse_pos.z = 0f;

        Vector3 player_pos = _player.transform.position;
        player_pos.z = 0f;
        Vector3 relative_player_pos = player_pos - Camera.main.transform.position;
        relative_player_pos.z = 0f;

        Vector3 direction = Vector3.Normalize(relative_mouse_pos - relative_player_pos);
        // Rotates the bullet so its +x axis points along the shot.
        Quaternion bullet_rotation = Quaternion.FromToRotation(new Vector3(1, 0, 0), direction);

        GameObject bullet_object = Instantiate(_bullet_prefab, player_pos, bullet_rotation);
        FindFirstObjectByType<Audio_Manager>().play_audio_player_shoot();
        bullet_object.GetComponent<Rigidbody2D>().velocity = _bullet_speed * direction;

        game_manager._bullets_count -= 1;
        game_manager._alive_bullets.Add(bullet_object);
    }
}
