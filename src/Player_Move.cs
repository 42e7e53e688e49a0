/*
 * Moves the player from the keyboard axes each physics step at Game_Manager's current move speed.
 * It tests y, then x, with separate BoxCasts against the player and border layers, so a blocked
 * axis does not stop the other.
 */
using UnityEngine;

public class Player_Move : MonoBehaviour
{
    [SerializeField]
    private Game_Manager game_manager;
    [SerializeField]
    public GameObject _player_initial_pos;

    private float move_speed => game_manager._player_move_speed;
    private float scale = 0.3f;
    BoxCollider2D boxCollider;
    private Vector3 moveDelta;
    private RaycastHit2D hit;

    void Start()
    {
        boxCollider = GetComponent<BoxCollider2D>();
    }

    void FixedUpdate()
    {
        float x = Input.GetAxisRaw("Horizontal");
        float y = Input.GetAxisRaw("Vertical");

        moveDelta = new Vector3(x, y, 0);

        // The sprite faces right through a negative x scale and keeps its last facing when
        // horizontal input is zero.
        if (moveDelta.x > 0)
        {
            transform.localScale = new Vector3(-scale, scale, scale);
        }
        else if (moveDelta.x < 0)
        { 
            transform.localScale = new Vector3(scale, scale, scale);
        }
        
        // In FixedUpdate, Time.deltaTime is the fixed step, so speed is in units per second.
        hit = Physics2D.BoxCast(transform.position, boxCollider.size, 0, new Vector2(0, moveDelta.y), Mathf.Abs(moveDelta.y * move_speed * Time.deltaTime), LayerMask.GetMask("Level_Player", "Level_Border"));
        if (hit.collider == null)
        {
            transform.Translate(0, moveDelta.y * move_speed * Time.deltaTime, 0);
        }

        hit = Physics2D.BoxCast(transform.position, boxCollider.size, 0, new Vector2(moveDelta.x, 0), Mathf.Abs(moveDelta.x * move_speed * Time.deltaTime), LayerMask.GetMask("Level_Player", "Level_Border"));
        if (hit.collider == null)
        {
            transform.Translate(moveDelta.x * move_speed * Time.deltaTime, 0, 0);
        }
    }

    /// <summary>
    /// Puts the player at the _player_initial_pos marker with no collision check.
    /// </summary>
    public void reset_position()
    {
        gameObject.transform.position = _player_initial_pos.transform.position;
    }

}
