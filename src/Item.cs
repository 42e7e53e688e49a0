/*
 * Holds an item's inspector data, namely its description, its sale value, a minimum bullet count,
 * and groups of stat bonuses and multipliers, and handles the two ways the player interacts with
 * the item. When the player walks into it, the item moves from Game_Manager's world list into the
 * level backpack, plays the pickup sound and is parked hidden. Clicking it in a backpack scene
 * sells it, equips it or shows its description, depending on the scene name and Backpack_Manager's
 * mode flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class Item : MonoBehaviour
{
    // direct boost
    [Header("Stats")]
    [SerializeField] public string description = "";
    /// <summary>
    /// Added to Game_Manager._total_score when the item is sold on either backpack screen;
    /// description is the text shown when a click falls through to displaying.
    /// </summary>
    [SerializeField] public int score_worth;
    
    [Header("Restriction")]
    [SerializeField] public int restriction_min_bullet_count;
    
    [Header("Total Bonus")]
    [Header("Atk")]
    [SerializeField] public int atk_bonus;
    /// <summary>
    /// In every group, multipliers default to 1 and bonuses to 0.
    /// </summary>
    [SerializeField] public float atk_multiplier = 1;
    [Header("Atk_Speed")]
    [SerializeField] public float atk_speed_bonus;
    [SerializeField] public float atk_speed_multiplier = 1;
    [Header("Bullet")]
    [SerializeField] public bool bullet_pen;
    [SerializeField] public int bullet_count_bonus;
    /// <summary>
    /// The bullet-count multiplier is an int, matching the int bullet count bonus, while the other
    /// stats use float multipliers.
    /// </summary>
    [SerializeField] public int bullet_count_multiplier = 1;
    [Header("Move_Speed")]
    [SerializeField] public float move_speed_bonus;
    [SerializeField] public float move_speed_multiplier = 1;
    [Header("Score")]
    [SerializeField] public float score_bonus;
    [SerializeField] public float score_multiplier = 1;
    [Header("Kill")]
    [SerializeField] public float kill_bonus;
    [SerializeField] public float kill_multiplier = 1;

    // bul extra boost
    [Header("Bonus per 100 Bullet Extra")]
    [Header("Atk")]
    [SerializeField] public int bul_atk_bonus;
    [SerializeField] public float bul_atk_bonus_multiplier = 1;
    [Header("Atk_Speed")]
    [SerializeField] public float bul_atk_speed_bonus;
    [SerializeField] public float bul_atk_speed_bonus_multiplier = 1;
    [Header("Bullet")]
    [SerializeField] public bool bul_bullet_pen;
    [SerializeField] public int bul_bullet_count_bonus;
    [SerializeField] public int bul_bullet_count_bonus_multiplier = 1;
    [Header("Move_Speed")]
    [SerializeField] public float bul_move_speed_bonus;
    [SerializeField] public float bul_move_speed_bonus_multiplier = 1;
    [Header("Score")]
    [SerializeField] public float bul_score_bonus;
    [SerializeField] public float bul_score_multiplier = 1;
    [Header("Kill")]
    [SerializeField] public float bul_kill_bonus;
    [SerializeField] public float bul_kill_multiplier = 1;

    // type A boost
    [Header("Bonus per type A kill")]
    [Header("Atk")]
    [SerializeField] public int a_atk_bonus;
    [SerializeField] public float a_atk_bonus_multiplier = 1;
    [Header("Atk_Speed")]
    [SerializeField] public float a_atk_speed_bonus;
    [SerializeField] public float a_atk_speed_bonus_multiplier = 1;
    [Header("Bullet")]
    [SerializeField] public bool a_bullet_pen;
    [SerializeField] public int a_bullet_count_bonus;
    [SerializeField] public int a_bullet_count_bonus_multiplier = 1;
    [Header("Move_Speed")]
    [SerializeField] public float a_move_speed_bonus;
    [SerializeField] public float a_move_speed_bonus_multiplier = 1;
    [Header("Score")]
    [SerializeField] public float a_score_bonus;
    [SerializeField] public float a_score_multiplier = 1;
    [Header("Kill")]
    [SerializeField] public float a_kill_bonus;
    [SerializeField] public float a_kill_multiplier = 1;
    
    // type B boost
    [Header("Bonus per type B kill")]
    [Header("Atk")]
    [SerializeField] public int b_atk_bonus;
    [SerializeField] public float b_atk_bonus_multiplier = 1;
    [Header("Atk_Speed")]
    [SerializeField] public float b_atk_speed_bonus;
    [SerializeField] public float b_atk_speed_bonus_multiplier = 1;
    [Header("Bullet")]
    [SerializeField] public bool b_bullet_pen;
    [SerializeField] public int b_bullet_count_bonus;
    [SerializeField] public int b_bullet_count_bonus_multiplier = 1;
    [Header("Move_Speed")]
    [SerializeField] public float b_move_speed_bonus;
    [SerializeField] public float b_move_speed_bonus_multiplier = 1;
    [Header("Score")]
    [SerializeField] public float b_score_bonus;
    [SerializeField] public float b_score_multiplier = 1;
    [Header("Kill")]
    [SerializeField] public float b_kill_bonus;
    [SerializeField] public float b_kill_multiplier = 1;

    // type C boost
    [Header("Bonus per type C kill")]
    [Header("Atk")]
    [SerializeField] public int c_atk_bonus;
    [SerializeField] public float c_atk_bonus_multiplier = 1;
    [Header("Atk_Speed")]
    [SerializeField] public float c_atk_speed_bonus;
    [SerializeField] public float c_atk_speed_bonus_multiplier = 1;
    [Header("Bullet")]
    [SerializeField] public bool c_bullet_pen;
    [SerializeField] public int c_bullet_count_bonus;
    [SerializeField] public int c_bullet_count_bonus_multiplier = 1;
    [Header("Move_Speed")]
    [SerializeField] public float c_move_speed_bonus;
    [SerializeField] public float c_move_speed_bonus_multiplier = 1;
    [Header("Score")]
    [SerializeField] public float c_score_bonus;
    [SerializeField] public float c_score_multiplier = 1;
    [Header("Kill")]
    [SerializeField] public float c_kill_bonus;
    [SerializeField] public float c_kill_multiplier = 1;

    /// <summary>
    /// Only colliders that carry Player_Animation_Move count as a pickup; any other contact is
    /// ignored. The item moves from _alive_items into _player_backpack_level and is then hidden and
    /// parked at the shared relocation position rather than destroyed, so Backpack_Manager can
    /// later lay out the same GameObject.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Player_Animation_Move player = collision.GetComponent<Player_Animation_Move>();
        if (player)
        {
            Game_Manager game_manager = FindFirstObjectByType<Game_Manager>();
            game_manager._alive_items.Remove(this.gameObject);
            game_manager._player_backpack_level.Add(this.gameObject);
            Audio_Manager audio_manager = FindFirstObjectByType<Audio_Manager>();
            audio_manager.play_audio_item_picked_up();
            // Deactivating stops further trigger and mouse callbacks until Backpack_Manager
            // activates the item again in a grid slot.
            this.gameObject.SetActive(false);
            this.gameObject.transform.position = Game_Manager._temp_item_relocation_pos;
        }
    }

    /// <summary>
    /// Dispatches on _curr_scene_name. In Backpack_Level a click sells when sell mode is on and
    /// otherwise shows the description. In Backpack_Equipment equip mode is checked before sell
    /// mode, and with neither on the description is shown. In any other scene the click does
    /// nothing, and both managers are looked up anew on every click.
    /// </summary>
    private void OnMouseDown()
    {
        Backpack_Manager backpack_manager = FindFirstObjectByType<Backpack_Manager>();
        Scene_Manager scene_manager = FindFirstObjectByType<Scene_Manager>();
        if (scene_manager._curr_scene_name == "Backpack_Level")
        {
            if (backpack_manager._is_selling)
            {
                //selling
                backpack_manager.sell_item_level(this.gameObject);
            }
            else
            {
                //displaying
                backpack_manager._backpack_level_display_txt.text = description;
            }
        }
        else if (scene_manager._curr_scene_name == "Backpack_Equipment")
        {
            // Equip is tested first, although the toggles never leave both flags on together.
            if (backpack_manager._is_equiping)
            {
                //equiping
                backpack_manager.equip_item(this.gameObject);
            }
            else if (backpack_manager._is_selling)
            {
                //selling
                backpack_manager.sell_item_equipment(this.gameObject);
            }
            else
            {
                //displaying
                backpack_manager._backpack_equipment_display_txt.text = description;
            }
        }
    }
}
