/*
 * Lays out and edits the player's items on two backpack screens by moving the item GameObjects
 * held in Game_Manager lists onto grids of slot Transforms. The level screen shows
 * _player_backpack_level, where items are sold for score. The equipment screen shows
 * _player_backpack and _player_equipment, where items are sold and destroyed or moved between the
 * two lists. Sell and equip modes are flags that Item click handlers read, and Update scales the
 * buttons to show which mode is on. Every list change is followed by unloading all items to the
 * shared parking position and loading them again, so slots stay packed in list order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Backpack_Manager : MonoBehaviour
{
    [Header("Manager")]
    [SerializeField] public Game_Manager _game_manager;

    [Header("Level Backpack Item")]
    [SerializeField] public int _backpack_level_item_rows;
    [SerializeField] public int _backpack_level_item_cols;
    /// <summary>
    /// Slot positions in row-major order; it needs at least rows × cols entries, because slot (i,
    /// j) is read at index i * cols + j.
    /// </summary>
    [SerializeField] public Transform[] _backpack_level_item_pos;
    [SerializeField] public Text _backpack_level_score_txt;
    
    [Header("Equipment Backpack Weapon")]
    [SerializeField] public int _backpack_equipment_weapon_rows;
    [SerializeField] public int _backpack_equipment_weapon_cols;
    [SerializeField] public Transform[] _backpack_equipment_weapon_pos;
    
    [Header("Equipment Backpack Item")]
    [SerializeField] public int _backpack_equipment_item_rows;
    [SerializeField] public int _backpack_equipment_item_cols;
    [SerializeField] public Transform[] _backpack_equipment_item_pos;
    [SerializeField] public Text _backpack_equipment_score_txt;

    [Header("Display Info")]
    [SerializeField] public Text _backpack_level_display_txt;
    [SerializeField] public Text _backpack_equipment_display_txt;

    [Header("Selling")]
    public bool _is_selling;
    [SerializeField] public float _sell_btn_default_scale = 0.8f;
    [SerializeField] public float _sell_btn_in_use_scale = 0.6f;
    [SerializeField] public GameObject[] _sell_btns;

    [Header("Equiping")]
    public bool _is_equiping;
    [SerializeField] public float _equip_btn_default_scale = 0.8f;
    [SerializeField] public float _equip_btn_in_use_scale = 0.6f;
    [SerializeField] public GameObject [] _equip_btns;

    /// <summary>
    /// Clears both modes directly and, unlike the toggle methods, leaves the display texts
    /// untouched.
    /// </summary>
    public void restart_game_backpack()
    {
        _is_selling = false;
        _is_equiping = false;
    }

    /// <summary>
    /// Rewrites every button's scale each frame from the current flags. With the defaults, a button
    /// shrinks from 0.8 to 0.6 while its mode is on and grows back when the mode ends.
    /// </summary>
    void Update()
    {
        for (int i = 0; i < _sell_btns.Count(); i++)
        {
            if (_is_selling)
            {
                _sell_btns[i].transform.localScale =
                new Vector3(_sell_btn_in_use_scale, _sell_btn_in_use_scale, _sell_btn_in_use_scale);
            }
            else
            {
                _sell_btns[i].transform.localScale =
                new Vector3(_sell_btn_default_scale, _sell_btn_default_scale, _sell_btn_default_scale);
            }
        }

        for (int i = 0; i < _equip_btns.Count(); i++)
        {
            if (_is_equiping)
            {
                _equip_btns[i].transform.localScale =
                new Vector3(_equip_btn_in_use_scale, _equip_btn_in_use_scale, _equip_btn_in_use_scale);
            }
            else
            {
                _equip_btns[i].transform.localScale =
                new Vector3(_equip_btn_default_scale, _equip_btn_default_scale, _equip_btn_default_scale);
            }
        }
    }

    /// <summary>
    /// Clears both description texts on every call. With force_set_false the method only turns
    /// selling off and leaves equip mode as it was; otherwise it flips selling and always turns
    /// equipping off, so the two modes never end up on together through these toggles.
    /// </summary>
    public void toggle_sell_layout(bool force_set_false = false)
    {

        _backpack_level_display_txt.text = "";
        _backpack_equipment_display_txt.text = "";
        
        if (force_set_false)
        {
            _is_selling = false;
            return;
        }

        _is_selling = !_is_selling;
        _is_equiping = false;
    }

    public void toggle_equip_layout(bool force_set_false = false)
    {
        _backpack_level_display_txt.text = "";
        _backpack_equipment_display_txt.text = "";

        if (force_set_false)
        {
            _is_equiping = false;
            return;
        }

        _is_equiping = !_is_equiping;
        _is_selling = false;
    }

    // Start is called before the first frame update
    void Start()
    {
        //set is selling for restart game
        toggle_sell_layout(true);
        // Equip mode is forced off too, so a fresh or restarted screen begins with clicks showing
        // descriptions.
        toggle_equip_layout(true);
    }

    /// <summary>
    /// Places items in list order into the grid row by row. With 3 columns, the fifth item (cnt 4)
    /// lands at i=1, j=1, slot index 1*3+1 = 4. The break leaves only the inner loop, so after the
    /// items run out the outer loop still walks the remaining empty rows. Items beyond rows × cols
    /// are neither activated nor moved.
    /// </summary>
    public void load_backpack_level_items()
    {
        
        _backpack_level_score_txt.text = _game_manager._total_score.ToString();
        
        // backpack item
        int cnt = 0;
        for (int i = 0; i < _backpack_level_item_rows; i++)
        {
            for (int j = 0; j < _backpack_level_item_cols; j++)
            {
                if (cnt >= _game_manager._player_backpack_level.Count)
                {
                    break;
                }

                _game_manager._player_backpack_level[cnt].SetActive(true);
                _game_manager._player_backpack_level[cnt].transform.position
                 = _backpack_level_item_pos[i * _backpack_level_item_cols + j].position;
                _game_manager._player_backpack_level[cnt].transform.rotation
                 = Quaternion.identity;
                cnt++;
            }
        }
    }

    /// <summary>
    /// Parks and hides every level item, so the following load starts from a fully hidden list and
    /// no item stays visible in a slot it no longer owns.
    /// </summary>
    public void unload_backpack_level_items()
    {
        for (int i = 0; i < _game_manager._player_backpack_level.Count; i++)
        {
            _game_manager._player_backpack_level[i].transform.position
                 = Game_Manager._temp_item_relocation_pos;
            _game_manager._player_backpack_level[i].SetActive(false);
        }
    }

    /// <summary>
    /// Adds the item's score_worth to the running total, hides and parks the item, and drops it
    /// from the level list. Unlike sell_item_equipment, this method keeps the GameObject alive.
    /// </summary>
    public void sell_item_level(GameObject item_object)
    {
        // add score
        int add_score = item_object.GetComponent<Item>().score_worth;
        _game_manager._total_score += add_score;

        // set inactive and relocate
        item_object.SetActive(false);
        item_object.transform.position = Game_Manager._temp_item_relocation_pos;

        // update score
        _backpack_level_score_txt.text = _game_manager._total_score.ToString();

        // remove from backpack
        _game_manager._player_backpack_level.Remove(item_object);

        // if backpack has 2 or fewer items left, collect them and go back to the map
        if (_game_manager._player_backpack_level.Count <= 2)
        {
            _game_manager.collect_items_and_to_Map();
            // Returning here skips the redraw below, since the screen is being left for the map.
            return;
        }

        // unload and load back since the backpack has been changed due to sell
        unload_backpack_level_items();
        // Reloading repacks the remaining items, so the slot freed by the sold item is filled by
        // the items after it.
        load_backpack_level_items();
    }

    // for equipment:
    // load/update when pressing indicate_sell/equip_btn
    public void load_backpack_equipment_items()
    {
        // score

        _backpack_equipment_score_txt.text = _game_manager._total_score.ToString();

        // backpack item
        int cnt = 0;
        // Backpack items fill the item grid and equipped items fill the separate weapon grid. Both
        // use the same row-major index and the same inner-loop-only break as the level layout.
        for (int i = 0; i < _backpack_equipment_item_rows; i++)
        {
            for (int j = 0; j < _backpack_equipment_item_cols; j++)
            {
                if (cnt >= _game_manager._player_backpack.Count)
                {
                    break;
                }

                _game_manager._player_backpack[cnt].SetActive(true);
                _game_manager._player_backpack[cnt].transform.position
                 = _backpack_equipment_item_pos[i * _backpack_equipment_item_cols + j].position;
                _game_manager._player_backpack[cnt].transform.rotation
                 = Quaternion.identity;
                cnt++;
            }
        }

        // weapon
        cnt = 0;
        for (int i = 0; i < _backpack_equipment_weapon_rows; i++)
        {
            for (int j = 0; j < _backpack_equipment_weapon_cols; j++)
            {
                if (cnt >= _game_manager._player_equipment.Count)
                {
                    break;
                }

                _game_manager._player_equipment[cnt].SetActive(true);
                _game_manager._player_equipment[cnt].transform.position
                 = _backpack_equipment_weapon_pos[i * _backpack_equipment_weapon_cols + j].position;
                _game_manager._player_equipment[cnt].transform.rotation
                 = Quaternion.identity;
                cnt++;
            }
        }
    }

    /// <summary>
    /// Hides both lists, mirroring the two grids that load_backpack_equipment_items fills.
    /// </summary>
    public void unload_backpack_equipment_items()
    {
        for (int i = 0; i < _game_manager._player_backpack.Count; i++)
        {
            _game_manager._player_backpack[i].transform.position
                 = Game_Manager._temp_item_relocation_pos;
            _game_manager._player_backpack[i].SetActive(false);
        }

        for (int i = 0; i < _game_manager._player_equipment.Count; i++)
        {
            _game_manager._player_equipment[i].transform.position
                 = Game_Manager._temp_item_relocation_pos;
            _game_manager._player_equipment[i].SetActive(false);
        }
    }

    /// <summary>
    /// Pays out score_worth like the level sale, but the item is destroyed. It is first removed
    /// from whichever list holds it, so neither list keeps a reference to the destroyed object when
    /// the grids are redrawn.
    /// </summary>
    public void sell_item_equipment(GameObject item_object)
    {
        // add score
        int add_score = item_object.GetComponent<Item>().score_worth;
        _game_manager._total_score += add_score;

        // set inactive and relocate
        item_object.SetActive(false);
        item_object.transform.position = Game_Manager._temp_item_relocation_pos;

        // update score
        _backpack_equipment_score_txt.text = _game_manager._total_score.ToString();

        // remove from backpack or equipment
        if (_game_manager._player_equipment.Contains(item_object))
        {
            _game_manager._player_equipment.Remove(item_object);
        }
        else
        {
            // Anything not equipped is treated as a backpack item; List.Remove on an absent item
            // only returns false.
            _game_manager._player_backpack.Remove(item_object);
        }
        
        // destroy object
        Destroy(item_object);

        // update ui
        unload_backpack_equipment_items();
        load_backpack_equipment_items();
    }

    /// <summary>
    /// Moves the clicked item between the two lists. An equipped item always goes back to the
    /// backpack, while a backpack item is equipped only if fewer than _player_equipment_max items
    /// are equipped. With a max of 3 and 3 equipped, the click logs a message and returns without
    /// changing the lists or redrawing.
    /// </summary>
    public void equip_item(GameObject item_object)
    {
        if (_game_manager._player_equipment.Contains(item_object))
        {
            _game_manager._player_equipment.Remove(item_object);
            _game_manager._player_backpack.Add(item_object);
        }
        else
        {
            if (_game_manager._player_equipment.Count >= _game_manager._player_equipment_max)
            {
                Debug.Log("Equipment slots are full");
                return;
            }

            _game_manager._player_backpack.Remove(item_object);
            _game_manager._player_equipment.Add(item_object);
        }

        // update ui
        unload_backpack_equipment_items();
        load_backpack_equipment_items();
    }
}
