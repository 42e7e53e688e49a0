/*
 * Moves the player from the keyboard axes each physics step. Each axis is blocked separately by a
 * BoxCast against the player and border layers. The Spine run loop plays while any axis input is
 * held. Speed is read from Game_Manager on every use, so changes to it apply at once.
 */
using UnityEngine;
using Spine.Unity;

public class Player_Animation_Move : MonoBehaviour
{
    [Header("Animation")]
    [SerializeField]
    public SkeletonAnimation _skeleton_animation;
    [Header("Managers")]
    [SerializeField]
    private Game_Manager game_manager;
    [Header("Stats")]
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
        if (moveDelta.x > 0)
        {
            // A negative x scale mirrors the sprite to face right. With no horizontal input the
            // last facing stays.
            transform.localScale = new Vector3(-scale, scale, scale);
        }
        else if (moveDelta.x < 0)
        { 
            transform.localScale = new Vector3(scale, scale, scale);
        }

        if (Mathf.Abs(moveDelta.x) > 0f || Mathf.Abs(moveDelta.y) > 0f)
        {
            _skeleton_animation.AnimationName = "run";
            _skeleton_animation.loop = true;

        }
        else
        {
            // An empty animation name stops the looping run once input stops.
            _skeleton_animation.AnimationName = "";
            _skeleton_animation.loop = false;
        }
        
        // With no input on an axis, the cast distance is zero and the translate moves nothing.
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
    /// Snaps the player to the _player_initial_pos marker's current position without any collision
    /// check.
    /// </summary>
    public void reset_position()
    {
        gameObject.transform.position = _player_initial_pos.transform.position;
    }

}
