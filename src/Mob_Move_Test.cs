/*
 * Moves this object from the keyboard axes at Game_Manager's player move speed, read once in
 * Awake. It blocks each axis with a BoxCast against mobs and the border, as Mob does. The sprite
 * faces right through a negative x scale and keeps its last facing when no horizontal key is held.
 */
using UnityEngine;

public class Mob_Move_Test : MonoBehaviour
{
    [SerializeField] 
    private Game_Manager game_manager;

    private float move_speed;
    private float scale = 1.0f;
    BoxCollider2D boxCollider;
    private Vector3 moveDelta;
    private RaycastHit2D hit;

    private void Awake()
    {
        move_speed = game_manager._player_move_speed;
    }

    void Start()
    {
        boxCollider = GetComponent<BoxCollider2D>();
    }

    void FixedUpdate()
    {
        float x = Input.GetAxisRaw("Horizontal");
        float y = Input.GetAxisRaw("Vertical");

        moveDelta = new Vector3(x, y, 0);

        if (moveDelta.x > 0)
        {
            transform.localScale = new Vector3(-scale, scale, scale);
        }
        else if (moveDelta.x < 0)
        { 
            transform.localScale = new Vector3(scale, scale, scale);
        }
        
        // Inside FixedUpdate, Time.deltaTime gives the fixed step, so speed is in units per
        // second. An axis whose cast hits anything does not move that step.
        hit = Physics2D.BoxCast(transform.position, boxCollider.size, 0, new Vector2(0, moveDelta.y), Mathf.Abs(moveDelta.y * move_speed * Time.deltaTime), LayerMask.GetMask("Level_Mob", "Level_Border"));
        if (hit.collider == null)
        {
            transform.Translate(0, moveDelta.y * move_speed * Time.deltaTime, 0);
        }

        hit = Physics2D.BoxCast(transform.position, boxCollider.size, 0, new Vector2(moveDelta.x, 0), Mathf.Abs(moveDelta.x * move_speed * Time.deltaTime), LayerMask.GetMask("Level_Mob", "Level_Border"));
        if (hit.collider == null)
        {
            transform.Translate(moveDelta.x * move_speed * Time.deltaTime, 0, 0);
        }

    }
}
