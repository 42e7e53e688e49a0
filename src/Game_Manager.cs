/*
 * Holds the run's player, bullet, score, kill and item state, and decides how each level ends.
 * Scene_Manager.switch_scene_to_Level calls reset_game. It restores base stats, destroys leftover
 * mobs, bullets and level pickups, rebuilds the stats from the equipped items, and then refills
 * ammo. While the Level scene is shown, FixedUpdate refreshes the on-screen counters and checks
 * the end rule. game_ends either sends a loss to End_Lose, or banks the level's score and kills
 * and routes the picked items to the backpack or to the Backpack_Level choice. Banked score and
 * kills carry across levels until restart_game wipes them along with the equipment and backpack.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Game_Manager : MonoBehaviour
{
    [Header("Managers")]
    [SerializeField] public Mob_Manager _mob_manager;
    [SerializeField] public Scene_Manager _scene_manager;
    [SerializeField] public Backpack_Manager _backpack_manager;
    [Header("Player")]
    [SerializeField] public Player_Animation_Move _player;
    /// <summary>
    /// Base values that reset_stats restores before calculate_buffed_total_stats applies item
    /// buffs. INITIAL_MAX_BULLETS_COUNT is also the divisor that turns the magazine size into a
    /// ratio, so 200 bullets count as 2.0 for the bul-scaled buffs.
    /// </summary>
    [Header("Initial Stats")]
    public const float INITIAL_PLAYER_MOVE_SPEED = 2.5f;
    public const int INITIAL_PLAYER_ATK = 10;
    public const float INITIAL_PLAYER_ATK_SPEED = 5f;
    public const float INITIAL_BULLET_MOVE_SPEED = 8f;
    public const bool INITIAL_BULLET_PEN = false;
    public const int INITIAL_MAX_BULLETS_COUNT = 100;
    public const int INITIAL_SCORE = 0;

    /// <summary>
    /// Live stats: each level start recomputes them from the INITIAL_ values plus buffs, so a value
    /// set here lasts only until the next reset_game.
    /// </summary>
    [Header("Player Stat")]
    [SerializeField] public float _player_move_speed;
    [SerializeField] public int _player_atk;
    [SerializeField] public float _player_atk_speed;
    [Header("Bullet Stat")]
    [SerializeField] public float _bullet_move_speed;
    [SerializeField] public bool _bullet_pen;
    /// <summary>
    /// _score is what the current level has earned so far. _total_score holds the banked scores of
    /// conquered levels plus the score bonus banked at level start. Both the win check and the
    /// display use their sum.
    /// </summary>
    [Header("Score")]
    [SerializeField] public int _score;
    [SerializeField] public int _total_score;


    /// <summary>
    /// _bullets_count is the number of shots left in this level; the end rule treats zero left,
    /// with none in flight, as the end of the level.
    /// </summary>
    [Header("Ammo")]
    [SerializeField] public int _max_bullets_count;
    [SerializeField] public int _bullets_count;
    [Header("Constants")]
    public static Vector3 _temp_item_relocation_pos = new(0f, 100, 0f);
    /// <summary>
    /// Bullets in flight; an out-of-ammo level only counts as over once this list is empty.
    /// </summary>
    public List<GameObject> _alive_bullets;
    /// <summary>
    /// Used as a set, where only the keys matter.
    /// </summary>
    [Header("Item_Drops")]
    public Dictionary<GameObject, bool> _alive_items;
    /// <summary>
    /// Items picked up in the current level. game_ends moves them to _player_backpack or hands them
    /// to the Backpack_Level choice, and the next reset destroys any still listed.
    /// </summary>
    public List<GameObject> _player_backpack_level;
    [Header("Backpack")]
    [SerializeField] public int _player_equipment_max;
    public List<GameObject> _player_equipment;
    public List<GameObject> _player_backpack;

    /// <summary>
    /// Each list holds three counters, with index 0, 1 and 2 paired with the a, b and c buffs in
    /// calculate_buffed_total_stats. _kills covers the current level and _total_kills the banked
    /// sum.
    /// </summary>
    [Header("Kills")]
    public List<int> _kills;
    public List<int> _total_kills;
    [Header("Display")]
    [SerializeField] public Text bullets_display_num;
    [SerializeField] public Text score_display_num;
    [SerializeField] public Text target_score_display_num;

    /// <summary>
    /// Gives the stats their base values and creates the lists and dictionaries; _score,
    /// _total_score and _bullet_pen keep their default 0 or false.
    /// </summary>
    public Game_Manager()
    {
        _player_move_speed = INITIAL_PLAYER_MOVE_SPEED;
        _player_atk = INITIAL_PLAYER_ATK;
        _player_atk_speed = INITIAL_PLAYER_ATK_SPEED;
        _bullet_move_speed = INITIAL_BULLET_MOVE_SPEED;
        _max_bullets_count = INITIAL_MAX_BULLETS_COUNT;
        _bullets_count = INITIAL_MAX_BULLETS_COUNT;

        _alive_bullets = new List<GameObject>();
        _alive_items = new Dictionary<GameObject, bool>();
        _player_backpack_level = new List<GameObject>();

        _player_equipment_max = 5;
        _player_equipment = new List<GameObject>();
        _player_backpack = new List<GameObject>();

        _kills = new List<int> { 0, 0, 0 };
        _total_kills = new List<int> { 0, 0, 0 };
    }

    void FixedUpdate() {
        // Runs only in the Level scene. The counters show banked plus current score, shots left,
        // and the level's required score.
        if (_scene_manager._curr_scene_name == "Level") {
            check_if_game_ended();
            score_display_num.text = (_total_score + _score).ToString();
            bullets_display_num.text = _bullets_count.ToString();
            target_score_display_num.text = _mob_manager.total_score_required.ToString();
        }
    }
    /// <summary>
    /// Called each fixed step and whenever a mob or bullet is gone. Mobs left over from a level
    /// still move on the screens after it, so only the Level scene can end.
    /// </summary>
    public void check_if_game_ended()
    {
        // Game Ends If 1. Clear all mobs. 2. No bullets in the air, no bullets left.
        if (_scene_manager._curr_scene_name == "Level" && (_mob_manager._alive_mobs.Count <= 0 || (_alive_bullets.Count == 0 && _bullets_count <= 0))) {
            game_ends();
        }
    }

    /// <summary>
    /// The order matters. reset_stats must run before calculate_buffed_total_stats so buffs apply
    /// to the base values rather than stacking on last level's. reset_kills comes after it, so the
    /// score bonus there still reads the previous level's _kills. The ammo refill comes last so it
    /// fills the buffed magazine rather than the base 100.
    /// </summary>
    public void reset_game()
    {
        _player.reset_position();
        reset_stats();
        reset_item_mob_bullet_backpack();
        calculate_buffed_total_stats();
        reset_kills();
        _bullets_count = _max_bullets_count;
    }

    /// <summary>
    /// Destroys each key's GameObject from a copied key list but leaves the entries in place;
    /// reset_item_mob_bullet_backpack swaps in fresh dictionaries right after.
    /// </summary>
    void clear_obj_dict(Dictionary<GameObject, bool> dict)
    {
        List<GameObject> keys = dict.Keys.ToList();
        for (int i = 0; i < keys.Count; i++) {
            Destroy(keys[i]);
        }
    }

    /// <summary>
    /// Destroys every listed GameObject and then empties the list, so the list also drops its
    /// references.
    /// </summary>
    void clear_obj_list(List<GameObject> list)
    {
        for (int i = 0; i < list.Count; i++) {
            Destroy(list[i]);
        }
        list.Clear();
    }
    /// <summary>
    /// Win rule: banked plus current score must reach the level's total_score_required; for
    /// example, 300 banked plus 250 earned against 500 passes. A loss returns at once, so nothing
    /// is banked and the level's pickups stay listed until restart_game destroys them.
    /// </summary>
    void game_ends()
    {
        if (_score + _total_score >= _mob_manager.total_score_required) {
            // Scene_Manager picks the next table as _last_level_conquered + 1, so this step is
            // what advances the run.
            _scene_manager._last_level_conquered++;
            Debug.Log("Game ends - level conquered: " + _scene_manager._last_level_conquered);
        }
        else {
            Debug.Log("Game ends - failed level");
            _scene_manager.switch_scene_to_End_Lose();
            return;
        }
        // Banking happens only on a win; _score itself is cleared by reset_stats when the next
        // level starts.
        _total_score += _score;
        for (int i = 0; i < _total_kills.Count; i++) {
            _total_kills[i] += _kills[i];
        }

        // A level with exactly level_item_cap pickups (2 in every shown distribution) takes the
        // direct route below with no choice screen.
        if (_player_backpack_level.Count > _mob_manager.level_item_cap) {
            // MORE ITEMS PICKED THAN REQUIRED, USER SELECT THE ITEMS
            _scene_manager.switch_scene_to_Backpack_Level();
        }
        else {
            // LESS ITEM PICKED THAN REQUIRED, ALL WILL GO TO BACKPACK
            collect_items_and_to_Map();
        }

    }

    /// <summary>
    /// Moves the level's pickups into the backpack without destroying them, then clears the level
    /// list so that the next reset's clear_obj_list cannot destroy objects the backpack now holds.
    /// </summary>
    public void collect_items_and_to_Map()
    {
        for (int i = 0; i < _player_backpack_level.Count; i++) {
            _player_backpack.Add(_player_backpack_level[i]);
        }
        _player_backpack_level.Clear();
        _scene_manager.switch_scene_to_Map();
    }

    /// <summary>
    /// Destroys all live items, mobs and bullets, plus any unclaimed level pickups. _alive_mobs
    /// belongs to Mob_Manager but is replaced here, because clear_obj_dict only destroys the keys.
    /// </summary>
    public void reset_item_mob_bullet_backpack()
    {
        clear_obj_dict(_alive_items);
        clear_obj_dict(_mob_manager._alive_mobs);
        _alive_items = new Dictionary<GameObject, bool>();
        _mob_manager._alive_mobs = new Dictionary<GameObject, bool>();
        clear_obj_list(_alive_bullets);
        clear_obj_list(_player_backpack_level);
    }

    /// <summary>
    /// Zeroes only the current level's counters; _total_kills is left for restart_game to clear.
    /// </summary>
    public void reset_kills()
    {
        Debug.Log("Resetting Kills");
        for (int i = 0; i < _kills.Count; i++) {
            _kills[i] = 0;
        }
    }
    /// <summary>
    /// Restores base stats and clears the current score, leaving _total_score and the kill lists
    /// untouched. The ammo set here is the unbuffed 100, which reset_game overwrites after the
    /// buffs.
    /// </summary>
    public void reset_stats()
    {
        // Reset Base Stats
        _player_atk = INITIAL_PLAYER_ATK;
        _player_atk_speed = INITIAL_PLAYER_ATK_SPEED;
        _player_move_speed = INITIAL_PLAYER_MOVE_SPEED;

        _bullet_pen = INITIAL_BULLET_PEN;
        _bullet_move_speed = INITIAL_BULLET_MOVE_SPEED;
        _max_bullets_count = INITIAL_MAX_BULLETS_COUNT;
        _bullets_count = _max_bullets_count;

        _score = INITIAL_SCORE;
    }

    /// <summary>
    /// Rebuilds the live stats from the equipped items in three passes: kill modifiers first, then
    /// bullet and penetration modifiers, then the general modifiers. The order matters because each
    /// later pass scales by the results of the earlier ones. Modifiers prefixed a, b and c scale
    /// with the buffed kill count of that type, bul ones with the magazine ratio _max_bullets_count
    /// / 100, and the rest apply flat. It takes the current stat fields as its base, so it expects
    /// reset_stats first; a second call would compound.
    /// </summary>
    public void calculate_buffed_total_stats()
    {
        {
            // Adders start at 0 and multipliers at 1, so with nothing equipped every buff is
            // neutral.
            int _atk_adder = 0; float _atk_multiplier = 1; float _attack_speed_adder = 0; float _attack_speed_multiplier = 1; float _move_speed_adder = 0; float _move_speed_multiplier = 1; float _score_adder = 0; float _score_multiplier = 1; int _bul_atk_adder = 0; float _bul_atk_multiplier = 1; float _bul_attack_speed_adder = 0; float _bul_attack_speed_multiplier = 1; float _bul_move_speed_adder = 0; float _bul_move_speed_multiplier = 1; float _bul_score_adder = 0; float _bul_score_multiplier = 1;
            int _a_atk_adder = 0; float _a_atk_multiplier = 1; float _a_attack_speed_adder = 0; float _a_attack_speed_multiplier = 1; float _a_move_speed_adder = 0; float _a_move_speed_multiplier = 1; float _a_score_adder = 0; float _a_score_multiplier = 1; int _b_atk_adder = 0; float _b_atk_multiplier = 1; float _b_attack_speed_adder = 0; float _b_attack_speed_multiplier = 1; float _b_move_speed_adder = 0; float _b_move_speed_multiplier = 1; float _b_score_adder = 0; float _b_score_multiplier = 1;
            int _c_atk_adder = 0; float _c_atk_multiplier = 1; float _c_attack_speed_adder = 0; float _c_attack_speed_multiplier = 1; float _c_move_speed_adder = 0; float _c_move_speed_multiplier = 1; float _c_score_adder = 0; float _c_score_multiplier = 1;
            {
                // The buffs work on a copy of the kill totals, so the banked totals never take
                // the kill bonuses in and they do not compound level after level.
                List<int> _total_kills = new List<int>(this._total_kills);
                // Every equipped GameObject must carry an Item component. All of its kill
                // modifiers count, since this pass has no restriction check.
                float _kill_bonus = 0; float _kill_multiplier = 1; float _bul_kill_bonus = 0; float _bul_kill_multiplier = 1; float _a_kill_bonus = 0; float _a_kill_multiplier = 1; float _b_kill_bonus = 0; float _b_kill_multiplier = 1; float _c_kill_bonus = 0; float _c_kill_multiplier = 1;
                {
                    // Adding Equipment's KILL Stats
                    for (int i = 0; i < _player_equipment.Count; i++) {
                        Item item = _player_equipment[i].GetComponent<Item>();

                        _kill_bonus += item.kill_bonus;
                        _kill_multiplier *= item.kill_multiplier;
                        _bul_kill_bonus += item.bul_kill_bonus;
                        _bul_kill_multiplier *= item.bul_kill_multiplier;
                        _a_kill_bonus += item.a_kill_bonus;
                        _a_kill_multiplier *= item.a_kill_multiplier;
                        _b_kill_bonus += item.b_kill_bonus;
                        _b_kill_multiplier *= item.b_kill_multiplier;
                        _c_kill_bonus += item.c_kill_bonus;
                        _c_kill_multiplier *= item.c_kill_multiplier;
                    }

                    // Calculating Total Kill Stats
                    _total_kills[0] = Mathf.RoundToInt((_total_kills[0] + _kill_bonus + _a_kill_bonus) * _kill_multiplier * _a_kill_multiplier);
                    // Each type adds both the general and its own kill bonus before both
                    // multipliers apply. For type a, 4 banked kills with kill_bonus 1,
                    // a_kill_bonus 1 and kill_multiplier 1.5 give round((4 + 1 + 1) * 1.5) = 9
                    // counted kills.
                    _total_kills[1] = Mathf.RoundToInt((_total_kills[1] + _kill_bonus + _b_kill_bonus) * _kill_multiplier * _b_kill_multiplier);
                    _total_kills[2] = Mathf.RoundToInt((_total_kills[2] + _kill_bonus + _c_kill_bonus) * _kill_multiplier * _c_kill_multiplier);
                }

                // These counted kills, not the raw totals, drive every a, b and c scaling below.
                bool _bullet_pen = false; int _bullet_count_bonus = 0; int _bullet_count_bonus_multiplier = 1; bool _bul_bullet_pen = false; int _bul_bullet_count_bonus = 0; int _bul_bullet_count_bonus_multiplier = 1; bool _a_bullet_pen = false; int _a_bullet_count_bonus = 0; int _a_bullet_count_bonus_multiplier = 1; bool _b_bullet_pen = false; int _b_bullet_count_bonus = 0; int _b_bullet_count_bonus_multiplier = 1; bool _c_bullet_pen = false; int _c_bullet_count_bonus = 0; int _c_bullet_count_bonus_multiplier = 1;
                {
                    // Adding Equipment's BULLET Stats
                    for (int i = 0; i < _player_equipment.Count; i++) {
                        Item item = _player_equipment[i].GetComponent<Item>();

                        // Penetration is combined with OR, so one item that has it is enough.
                        _bullet_pen |= item.bullet_pen;
                        _bullet_count_bonus += item.bullet_count_bonus;
                        _bullet_count_bonus_multiplier *= item.bullet_count_multiplier;
                        _bul_bullet_pen |= item.bul_bullet_pen;
                        _bul_bullet_count_bonus += item.bul_bullet_count_bonus;
                        _bul_bullet_count_bonus_multiplier *= item.bul_bullet_count_bonus_multiplier;
                        _a_bullet_pen |= item.a_bullet_pen;
                        _a_bullet_count_bonus += item.a_bullet_count_bonus;
                        _a_bullet_count_bonus_multiplier *= item.a_bullet_count_bonus_multiplier;
                        _b_bullet_pen |= item.b_bullet_pen;
                        _b_bullet_count_bonus += item.b_bullet_count_bonus;
                        _b_bullet_count_bonus_multiplier *= item.b_bullet_count_bonus_multiplier;
                        _c_bullet_pen |= item.c_bullet_pen;
                        _c_bullet_count_bonus += item.c_bullet_count_bonus;
                        _c_bullet_count_bonus_multiplier *= item.c_bullet_count_bonus_multiplier;

                    }

                    // Assigning Total Bullet_Stats
                    _bullet_pen |= _a_bullet_pen | _b_bullet_pen | _c_bullet_pen;
                    // Per-type bonuses grow with counted kills: a_bullet_count_bonus 2 with 9
                    // counted type-a kills adds 18 bullets. Per-type multipliers are raised to the
                    // kill count before the product is rounded.
                    _bullet_count_bonus += _a_bullet_count_bonus * _total_kills[0] + _b_bullet_count_bonus * _total_kills[1] + _c_bullet_count_bonus * _total_kills[2];
                    _bullet_count_bonus_multiplier = Mathf.RoundToInt(_bullet_count_bonus_multiplier * Mathf.Pow(_a_bullet_count_bonus_multiplier, _total_kills[0]) * Mathf.Pow(_b_bullet_count_bonus_multiplier, _total_kills[1]) * Mathf.Pow(_c_bullet_count_bonus_multiplier, _total_kills[2]));

                    // ORed into the field that reset_stats set to false, so only equipped items
                    // can turn it on.
                    this._bullet_pen |= _bullet_pen;
                    // Example: base 100, bullet_count_bonus 20 and multiplier 2 give (100 + 20) *
                    // 2 = 240.
                    _max_bullets_count = (_max_bullets_count + _bullet_count_bonus) * _bullet_count_bonus_multiplier;
                    // The bul bonus is divided with integer division, so it adds 1 per full 100.
                    // The bul multiplier is raised to the magazine ratio: 200 bullets with
                    // multiplier 1.1 give round(200 * 1.1^2) = 242.
                    _max_bullets_count = Mathf.RoundToInt((_max_bullets_count + _bul_bullet_count_bonus / INITIAL_MAX_BULLETS_COUNT) * Mathf.Pow(_bul_bullet_count_bonus_multiplier, (_max_bullets_count / (float)INITIAL_MAX_BULLETS_COUNT)));
                }

                {
                    // Adding Equipment's Stats
                    for (int i = 0; i < _player_equipment.Count; i++) {
                        Item item = _player_equipment[i].GetComponent<Item>();

                        // The restriction is checked against the final magazine size. An item that
                        // needs more bullets loses only its general stats here; its kill and
                        // bullet stats were already applied above.
                        if (_max_bullets_count < item.restriction_min_bullet_count) continue;

                        _atk_adder += item.atk_bonus;
                        _atk_multiplier *= item.atk_multiplier;
                        _attack_speed_adder += item.atk_speed_bonus;
                        _attack_speed_multiplier *= item.atk_speed_multiplier;
                        _move_speed_adder += item.move_speed_bonus;
                        _move_speed_multiplier *= item.move_speed_multiplier;
                        _score_adder += item.score_bonus;
                        _score_multiplier *= item.score_multiplier;
                        _bul_atk_adder += item.bul_atk_bonus;
                        _bul_atk_multiplier *= item.bul_atk_bonus_multiplier;
                        _bul_attack_speed_adder += item.bul_atk_speed_bonus;
                        _bul_attack_speed_multiplier *= item.bul_atk_speed_bonus_multiplier;
                        _bul_move_speed_adder += item.bul_move_speed_bonus;
                        _bul_move_speed_multiplier *= item.bul_move_speed_bonus_multiplier;
                        _bul_score_adder += item.bul_score_bonus;
                        _bul_score_multiplier *= item.bul_score_multiplier;
                        _a_atk_adder += item.a_atk_bonus;
                        _a_atk_multiplier *= item.a_atk_bonus_multiplier;
                        _a_attack_speed_adder += item.a_atk_speed_bonus;
                        _a_attack_speed_multiplier *= item.a_atk_speed_bonus_multiplier;
                        _a_move_speed_adder += item.a_move_speed_bonus;
                        _a_move_speed_multiplier *= item.a_move_speed_bonus_multiplier;
                        _a_score_adder += item.a_score_bonus;
                        _a_score_multiplier *= item.a_score_multiplier;
                        _b_atk_adder += item.b_atk_bonus;
                        _b_atk_multiplier *= item.b_atk_bonus_multiplier;
                        _b_attack_speed_adder += item.b_atk_speed_bonus;
                        _b_attack_speed_multiplier *= item.b_atk_speed_bonus_multiplier;
                        _b_move_speed_adder += item.b_move_speed_bonus;
                        _b_move_speed_multiplier *= item.b_move_speed_bonus_multiplier;
                        _b_score_adder += item.b_score_bonus;
                        _b_score_multiplier *= item.b_score_multiplier;
                        _c_atk_adder += item.c_atk_bonus;
                        _c_atk_multiplier *= item.c_atk_bonus_multiplier;
                        _c_attack_speed_adder += item.c_atk_speed_bonus;
                        _c_attack_speed_multiplier *= item.c_atk_speed_bonus_multiplier;
                        _c_move_speed_adder += item.c_move_speed_bonus;
                        _c_move_speed_multiplier *= item.c_move_speed_bonus_multiplier;
                        _c_score_adder += item.c_score_bonus;
                        _c_score_multiplier *= item.c_score_multiplier;
                    }
                }

                // Buff Calculation
                int temp_atk_buff_adder = Mathf.RoundToInt(_atk_adder + _bul_atk_adder * (_max_bullets_count / (float)INITIAL_MAX_BULLETS_COUNT) + _a_atk_adder * _total_kills[0] + _b_atk_adder * _total_kills[1] + _c_atk_adder * _total_kills[2]);
                // The adder above sums the flat, bul-scaled and kill-scaled parts; for example,
                // 200 bullets (ratio 2) with bul_atk_bonus 3, plus a_atk_bonus 1 with 9 counted
                // type-a kills, gives round(6 + 9) = 15. The multiplier multiplies the flat
                // product by bul multipliers raised to the ratio and per-type ones raised to
                // counted kills, so a bul multiplier of 1.1 at ratio 2 gives 1.21.
                float temp_atk_buff_multiplier = _atk_multiplier * Mathf.Pow(_bul_atk_multiplier, (_max_bullets_count / (float)INITIAL_MAX_BULLETS_COUNT)) * Mathf.Pow(_a_atk_multiplier, _total_kills[0]) * Mathf.Pow(_b_atk_multiplier, _total_kills[1]) * Mathf.Pow(_c_atk_multiplier, _total_kills[2]);
                float temp_attack_speed_buff_adder = _attack_speed_adder + _bul_attack_speed_adder * (_max_bullets_count / (float)INITIAL_MAX_BULLETS_COUNT) + _a_attack_speed_adder * _total_kills[0] + _b_attack_speed_adder * _total_kills[1] + _c_attack_speed_adder * _total_kills[2];
                float temp_attack_speed_buff_multiplier = _attack_speed_multiplier * Mathf.Pow(_bul_attack_speed_multiplier, (_max_bullets_count / (float)INITIAL_MAX_BULLETS_COUNT)) * Mathf.Pow(_a_attack_speed_multiplier, _total_kills[0]) * Mathf.Pow(_b_attack_speed_multiplier, _total_kills[1]) * Mathf.Pow(_c_attack_speed_multiplier, _total_kills[2]);
                float temp_move_speed_buff_adder = _move_speed_adder + _bul_move_speed_adder * (_max_bullets_count / (float)INITIAL_MAX_BULLETS_COUNT) + _a_move_speed_adder * _total_kills[0] + _b_move_speed_adder * _total_kills[1] + _c_move_speed_adder * _total_kills[2];
                float temp_move_speed_buff_multiplier = _move_speed_multiplier * Mathf.Pow(_bul_move_speed_multiplier, (_max_bullets_count / (float)INITIAL_MAX_BULLETS_COUNT)) * Mathf.Pow(_a_move_speed_multiplier, _total_kills[0]) * Mathf.Pow(_b_move_speed_multiplier, _total_kills[1]) * Mathf.Pow(_c_move_speed_multiplier, _total_kills[2]);

                // Player Total Stat Calculation (should after buff)
                _player_atk = Mathf.RoundToInt((_player_atk + temp_atk_buff_adder) * temp_atk_buff_multiplier);
                // Like attack, adders apply before multipliers: base atk 10, adder 15 and
                // multiplier 1.2 give round(25 * 1.2) = 30. The two speeds stay unrounded floats.
                _player_atk_speed = (_player_atk_speed + temp_attack_speed_buff_adder) * temp_attack_speed_buff_multiplier;
                _player_move_speed = (_player_move_speed + temp_move_speed_buff_adder) * temp_move_speed_buff_multiplier;

                Debug.Log("calculating scores: " + _total_score + "\n" + _score_adder + "\n" + _bul_score_adder + "\n" + _a_score_adder + "\n" + _a_score_multiplier + "\n" + _b_score_adder + "\n" + _b_score_multiplier + "\n" + _c_score_adder + "\n" + _c_score_multiplier + "\n" + _score_multiplier + "\n" + _bul_score_multiplier + "\n" + _max_bullets_count);
                // Uses this level's _kills, not the totals. The bonus is added to _total_score, so
                // score buffs are banked before the level is played; multipliers scale the bonus
                // alone, not what is already banked.
                _total_score += Mathf.RoundToInt((_score_adder + _bul_score_adder * (_max_bullets_count / (float)INITIAL_MAX_BULLETS_COUNT) + _a_score_adder * _kills[0] * Mathf.Pow(_a_score_multiplier, _kills[0]) + _b_score_adder * _kills[1] * Mathf.Pow(_b_score_multiplier, _kills[1]) + _c_score_adder * _kills[2] * Mathf.Pow(_c_score_multiplier, _kills[2])) * _score_multiplier * Mathf.Pow(_bul_score_multiplier, _max_bullets_count / (float)INITIAL_MAX_BULLETS_COUNT));
            }
        }
    }

    /// <summary>
    /// Full wipe back to the Start scene. Unlike reset_game, it also clears the banked score and
    /// kills and destroys the equipment and backpack. It does not recompute buffs or move the
    /// player; reset_game does that at the next level entry.
    /// </summary>
    public void restart_game()
    {
        // Reset Stats
        reset_stats();
        reset_item_mob_bullet_backpack();
        reset_kills();

        // A fresh list of three zeros, kept the same length as _kills so the banking loop in
        // game_ends stays in range.
        _total_kills = new List<int> { 0, 0, 0 };
        _total_score = 0;
        clear_obj_list(_player_equipment);
        clear_obj_list(_player_backpack);
        // The backpack manager and scene manager reset their own state only after the item lists
        // are destroyed and emptied.
        _backpack_manager.restart_game_backpack();
        _scene_manager.restart_game_scene();
    }

}
