/*
 * Switches between screens that all live in one Unity scene. Each switch deactivates every object
 * in scene_comp, activates one, moves the main camera to the matching scene_camera_pos entry, and
 * records the screen's name. Game_Manager reads that name so level logic runs only in "Level".
 * Indexes 0, 2, 3, 4, 5 and 6 are Start, Level, Backpack_Level, Backpack_Equipment, End_Win and
 * End_Lose.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Scene_Manager : MonoBehaviour
{
    [SerializeField] public Game_Manager game_manager;
    [SerializeField] public GameObject[] scene_comp;
    [SerializeField] public string _curr_scene_name = "Start";
    [SerializeField] public GameObject[] scene_camera_pos;
    /// <summary>
    /// -1 means no level conquered yet; the Map and Backpack_Level switches target one past it.
    /// </summary>
    [SerializeField] public int _last_level_conquered = -1;
    [SerializeField] public int _level_to_go;

    void Start()
    {
        switch_scene_to_Start();
    }
    public void switch_scene_to_Start()
    {
        deactivate_all_scene();
        scene_comp[0].SetActive(true);
        Camera.main.transform.position = scene_camera_pos[0].gameObject.transform.position;
        _curr_scene_name = "Start";
    }

    public void switch_scene_to_Map()
    {
        // After the last table (index 5) is conquered this gives 6, and the run ends in End_Win.
        _level_to_go = _last_level_conquered + 1;
        if (_level_to_go >= Level_Mob_Distribution.Level_Distributions.Count()) {
            switch_scene_to_End_Win();
            return;
        }
        switch_scene_to_Backpack_Equipment(_level_to_go);
    }

    public void switch_scene_to_Level(int level)
    {
        Debug.Log("Entering Level: " + level);

        deactivate_all_scene();
        // The table is loaded before reset_game and spawn_mobs, and reset_game destroys the old
        // mobs before the new ones are added.
        game_manager._mob_manager.load_Distribution(Level_Mob_Distribution.Level_Distributions[level]);
        scene_comp[2].SetActive(true);
        game_manager.reset_game();
        game_manager._mob_manager.spawn_mobs();
        Camera.main.transform.position = scene_camera_pos[2].gameObject.transform.position;
        _curr_scene_name = "Level";
    }

    public void switch_scene_to_Backpack_Level()
    {
        _level_to_go = _last_level_conquered + 1;
        // An out-of-range level hands over to switch_scene_to_Map, which ends the run in End_Win
        // once every level is done.
        if (_level_to_go < 0 || _level_to_go >= Level_Mob_Distribution.Level_Distributions.Count()) {
            switch_scene_to_Map();
            return;
        }
        deactivate_all_scene();
        scene_comp[3].SetActive(true);
        game_manager._backpack_manager.load_backpack_level_items();
        // Both layouts are toggled with true on entry; the buttons toggle them with false.
        game_manager._backpack_manager.toggle_sell_layout(true);
        game_manager._backpack_manager.toggle_equip_layout(true);

        Camera.main.transform.position = scene_camera_pos[3].gameObject.transform.position;
        _curr_scene_name = "Backpack_Level";
    }

    public void switch_scene_to_Backpack_Equipment(int level = -1)
    {
        // With nothing equipped and nothing in the backpack there is nothing to arrange, so the
        // level starts at once.
        if (game_manager._player_equipment.Count == 0 && game_manager._player_backpack.Count == 0) {
            if (level < 0 || level >= Level_Mob_Distribution.Level_Distributions.Count()) {
                switch_scene_to_Map();
                return;
            }
            switch_scene_to_Level(level);
            return;
        }
        deactivate_all_scene();
        scene_comp[4].SetActive(true);
        // Stored for Backpack_Start_Btn, which starts this level on click.
        _level_to_go = level;
        game_manager._backpack_manager.load_backpack_equipment_items();
        game_manager._backpack_manager.toggle_sell_layout(true);
        game_manager._backpack_manager.toggle_equip_layout(true);

        Camera.main.transform.position = scene_camera_pos[4].gameObject.transform.position;
        _curr_scene_name = "Backpack_Equipment";
    }

    public void switch_scene_to_End_Win()
    {
        deactivate_all_scene();
        scene_comp[5].SetActive(true);
        Camera.main.transform.position = scene_camera_pos[5].gameObject.transform.position;
        _curr_scene_name = "End_Win";
    }

    public void switch_scene_to_End_Lose()
    {
        deactivate_all_scene();
        scene_comp[6].SetActive(true);
        Camera.main.transform.position = scene_camera_pos[6].gameObject.transform.position;
        _curr_scene_name = "End_Lose";

    }

    void deactivate_all_scene()
    {
        for (int i = 0; i < scene_comp.Length; i++) {
            scene_comp[i].SetActive(false);
        }
    }

    /// <summary>
    /// Resets progress so the next Map visit leads to level 0.
    /// </summary>
    public void restart_game_scene()
    {
        _curr_scene_name = "Start";
        _level_to_go = 0;
        _last_level_conquered = -1;
        switch_scene_to_Start();
    }

}
