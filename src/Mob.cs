/*
 * Drives a shootable enemy. Two coroutines started in Start make it wander in discrete steps until
 * a bullet hits it; after that it jumps in a fixed run direction. Bullet triggers subtract the
 * player's attack from its health. Once health is zero or less, it rolls its drop table to die.
 * Killing it adds score, a kill and a dropped item to Game_Manager. Hitting a mob or border while
 * fleeing removes it with no reward. Both outcomes go through custom_destroy, which updates
 * Game_Manager's mob list and checks whether the game has ended.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Mob : MonoBehaviour
{
    [Header("Stats")]
    [SerializeField]
    public int _max_hp;
    [SerializeField]
    public int _score;
    [SerializeField] 
    public float _run_move_speed;
    [SerializeField]
    public float _idle_move_speed;
    [SerializeField]
    public float _run_min_wait;
    [SerializeField]
    public float _run_max_wait;
    [SerializeField]
    public float _idle_min_wait;
    [SerializeField]
    public float _idle_max_wait;
    [SerializeField] 
    public float _idle_moving_wait;
    [SerializeField]
    public GameObject[] _item_drops;
    /// <summary>
    /// _drop_rates[i] is the chance of dropping _item_drops[i], so both arrays must line up by
    /// index.
    /// </summary>
    [SerializeField]
    public float [] _drop_rates;
    [SerializeField] 
    public int _type;
    [SerializeField] 
    public int _lv;

    public int _curr_hp;
    private bool _is_attacked;
    // Set once the mob is killed or escapes: Destroy waits for the frame's end, so Update and
    // other triggers of the same frame must not kill it again.
    private bool _is_dead;
    private BoxCollider2D boxCollider;
    private Vector3 moveDelta;
    private RaycastHit2D hit;
    public float _time_multiplier_for_move = 0.25f;
    
    private Vector3 moved;
    private int _run_x, _run_y, _idle_x, _idle_y;
    // Start is called before the first frame update
    void Start()
    {
        boxCollider = GetComponent<BoxCollider2D>();
        _curr_hp = _max_hp;
        _is_attacked = false;

        // Random.Range with ints excludes the upper bound, so each run component is -1, 0 or 1.
        // The loop rerolls (0,0) so a fleeing mob always moves. The direction stays fixed for the
        // mob's life.
        while (_run_x == 0 && _run_y == 0)
        {
            _run_x = UnityEngine.Random.Range(-1, 2);
            _run_y = UnityEngine.Random.Range(-1, 2);
        }

        StartCoroutine(idle_get_next_pos());
        StartCoroutine(move());
    }
    
    IEnumerator move()
    {
        while(true)
        {
            if (!_is_attacked)
            {
                yield return new WaitForSeconds(UnityEngine.Random.Range(_idle_min_wait, _idle_max_wait));
                random_move();
            }
            else
            {
                yield return new WaitForSeconds(UnityEngine.Random.Range(_run_min_wait, _run_max_wait));
                run();
            }
        }
    }
    
    IEnumerator idle_get_next_pos()
    {
        while(true)
        {
            _idle_x = UnityEngine.Random.Range(-1, 2);
            _idle_y = UnityEngine.Random.Range(-1, 2);
            // The idle direction may be (0,0), which leaves the mob in place. It is redrawn every
            // _idle_moving_wait to 1.01 times that many seconds, independent of the move
            // coroutine's waits.
            yield return new WaitForSeconds(UnityEngine.Random.Range(_idle_moving_wait, _idle_moving_wait * 1.01f));
        }
    }

    private void random_move()
    {
        moveDelta = new Vector3(_idle_x, _idle_y, 0);

        // Y and x are cast and moved separately, so a wall on one axis still lets the mob slide
        // along the other. The box is cast from the transform position at the collider's size,
        // against other mobs and the border.
        hit = Physics2D.BoxCast(transform.position, boxCollider.size, 0, new Vector2(0, moveDelta.y), Mathf.Abs(moveDelta.y * _idle_move_speed * _time_multiplier_for_move), LayerMask.GetMask("Level_Mob", "Level_Border"));
        if (hit.collider == null)
        {
            transform.Translate(0, moveDelta.y * _idle_move_speed * _time_multiplier_for_move, 0);
        }

        hit = Physics2D.BoxCast(transform.position, boxCollider.size, 0, new Vector2(moveDelta.x, 0), Mathf.Abs(moveDelta.x * _idle_move_speed * _time_multiplier_for_move), LayerMask.GetMask("Level_Mob", "Level_Border"));
        if (hit.collider == null)
        {
            transform.Translate(moveDelta.x * _idle_move_speed * _time_multiplier_for_move, 0, 0);
        }
    }

    private void run()
    {
        moveDelta = new Vector3(_run_x, _run_y, 0);

        // Any hit on either axis while running counts as an escape. The return skips the x step
        // because the object is already marked dead and being removed.
        hit = Physics2D.BoxCast(transform.position, boxCollider.size, 0, new Vector2(0, moveDelta.y), Mathf.Abs(moveDelta.y * _run_move_speed * _time_multiplier_for_move), LayerMask.GetMask("Level_Mob", "Level_Border"));
        if (hit.collider == null)
        {
            transform.Translate(0, moveDelta.y * _run_move_speed * _time_multiplier_for_move, 0);
        }
        else
        {
            escaped();
            return;
        }

        hit = Physics2D.BoxCast(transform.position, boxCollider.size, 0, new Vector2(moveDelta.x, 0), Mathf.Abs(moveDelta.x * _run_move_speed * _time_multiplier_for_move), LayerMask.GetMask("Level_Mob", "Level_Border"));
        if (hit.collider == null)
        {
            transform.Translate(moveDelta.x * _run_move_speed * _time_multiplier_for_move, 0, 0);
        }
        else
        {
            escaped();
        }
    }
    
    private void Update()
    {
        // Polled every frame as well as after hits, so a roll that lands on no drop slot is
        // retried next frame.
        check_if_died();
    }
    
    private void check_if_died()
    {
        if (_curr_hp <= 0 && !_is_dead)
        {
            float chance = UnityEngine.Random.Range(0f, 1f);
            float cul_prob = 0;
            float curr_prob = 0;

            for (int i = 0; i < _drop_rates.Count(); i++)
            {
                curr_prob += _drop_rates[i];
                // Picks the first slot whose cumulative range contains chance. With rates 0.5,
                // 0.3, 0.2 and chance 0.65, slot 0 covers 0 to 0.5 and fails, and slot 1 covers
                // 0.5 to 0.8 and drops _item_drops[1]. If the rates sum below chance, nothing
                // happens this frame.
                if (cul_prob <= chance && chance <= curr_prob)
                {
                    killed(_item_drops[i]);
                    return;
                }
                cul_prob += _drop_rates[i];
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.GetComponent<Bullet>()) 
        {
            if (!_is_attacked)
            {
                _is_attacked = true;
            }
            Game_Manager _game_manager = FindFirstObjectByType<Game_Manager>();
            _curr_hp -= _game_manager._player_atk;
            // Without penetration the bullet is taken out of Game_Manager's list before it is
            // destroyed. With penetration it keeps flying and can hit other mobs.
            if (!_game_manager._bullet_pen)
            {
                _game_manager._alive_bullets.Remove(collision.gameObject);
                Destroy(collision.gameObject);
            }
            check_if_died();
        }

        if(collision.GetComponent<Border>() && _is_attacked)
        {
            escaped();
        }
    }

    private void escaped()
    {
        custom_destroy();
    }

    private void killed(GameObject dropped_item)
    {
        Game_Manager _game_manager = FindFirstObjectByType<Game_Manager>();
        _game_manager._score += _score;
        GameObject item_object = Instantiate(dropped_item, gameObject.transform.position, gameObject.transform.rotation);
        _game_manager._alive_items.Add(item_object, true);
        _game_manager._kills[_type] += 1;
        FindFirstObjectByType<Audio_Manager>().play_audio_mob_killed();
        custom_destroy();
    }
    
    private void custom_destroy()
    {
        _is_dead = true;
        Game_Manager _game_manager = FindFirstObjectByType<Game_Manager>();
        // Removed from the list before check_if_game_ended runs, so that check already counts this
        // mob as gone even though Destroy only takes effect at the end of the frame.
        _game_manager._mob_manager._alive_mobs.Remove(gameObject);
        Destroy(gameObject);
        _game_manager.check_if_game_ended();
    }
}
