/*
 * Creates every object of the game in code and then hands control to the host loop. build first
 * wires the manager components to each other. It then lays out seven screen roots, makes
 * deactivated templates for the bullet, items and mobs, and fills each root with its texts,
 * buttons, slots and player. The helpers each create one object under a parent, offset from the
 * parent's world position, and return it for further wiring. Fields given by name as strings must
 * match the scripts' field names, since serialize sets them by reflection. build clears the host
 * first, so calling it again starts from an empty scene.
 */
using System;
using System.Linq;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's one scene, built in code as the scene file describes it, and the start: Main builds it and hands it to
/// the stand-in's loop, which reads the typed lines. Art is blank: an object is only its name, position and box.
/// </summary>
public static class Game_Scene
{
    static void Main()
    {
        // build must run before Host.run, because run steps the first frame at once, and that
        // frame wakes and starts whatever objects exist by then.
        build();
        Host.run(Console.In);
    }

    /// <summary>
    /// Fills a serialized field, private ones too, as the scene file does.
    /// </summary>
    public static void serialize(object target, string field, object value)
    {
        // If no field has this name, GetField returns null and the SetValue call throws, so a
        // misspelled field name fails here instead of being skipped.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static GameObject make(string name, GameObject parent, float x, float y, string layer = "Default")
    {
        GameObject obj = new GameObject(name) { layer = LayerMask.NameToLayer(layer) };
        // Root objects pass a null parent, and the null-conditional leaves their transform without
        // a parent.
        obj.transform.parent = parent?.transform;
        // The offset is added to the parent's world position by hand, so a child at (0, -1) under
        // a root at (80, 40) lands at (80, 39).
        obj.transform.position = (parent == null ? Vector3.zero : parent.transform.position) + new Vector3(x, y);
        return obj;
    }

    static GameObject box(string name, GameObject parent, float x, float y, float width, float height, string layer = "Default")
    {
        GameObject obj = make(name, parent, x, y, layer);
        // The box gives the object an extent, so it can be hit by clicks and overlap tests.
        obj.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return obj;
    }

    static GameObject button<T>(string name, GameObject parent, float x, float y, string field, object value) where T : Component, new()
    {
        // Every button is a 2.5 by 1 box, the area a click has to land in.
        GameObject obj = box(name, parent, x, y, 2.5f, 1);
        // The one field set here is the reference the button script works through, such as the
        // scene manager or the backpack manager.
        serialize(obj.AddComponent<T>(), field, value);
        return obj;
    }

    static Text text(string name, GameObject parent, string value = "")
    {
        // Texts sit at their parent's position and carry no box, so they are shown but not
        // clicked.
        Text t = make(name, parent, 0, 0).AddComponent<Text>();
        t.text = value;
        return t;
    }

    /// <summary>
    /// Row-major slots, 1.6 apart, from the top left.
    /// </summary>
    static Transform[] grid(string name, GameObject parent, int rows, int cols, float top) =>
        Enumerable.Range(0, rows * cols).Select(k => make(name + "_" + k, parent, -5 + 1.6f * (k % cols), top - 1.5f * (k / cols)).transform).ToArray();

    static AudioSource sound(Audio_Manager audio, string source, string clip, string source_field, string clip_field)
    {
        // The source is a child of the audio manager's object, and its reference is stored in the
        // manager's source field.
        AudioSource s = make(source, audio.gameObject, 0, 0).AddComponent<AudioSource>();
        serialize(audio, source_field, s);
        // The clip is a bare clip object that carries only a name.
        serialize(audio, clip_field, new AudioClip { name = clip });
        return s;
    }

    static GameObject item(GameObject prefabs, string name, string description, int worth, Action<Item> bonus)
    {
        // Items are 1 by 1 boxes under the prefab root and are used as templates, not placed in
        // the field.
        GameObject obj = box(name, prefabs, 0, 0, 1, 1);
        Item i = obj.AddComponent<Item>();
        i.description = description;
        i.score_worth = worth;
        // The delegate sets the one or two stats that this item changes, leaving the other stats
        // at their defaults.
        bonus(i);
        return obj;
    }

    static GameObject mob(GameObject prefabs, string name, int type, int lv, int hp, int score, GameObject[] drops)
    {
        // Mobs go on the Level_Mob layer, so layer masks built from that name can tell them apart
        // from the player and the walls.
        Mob m = box(name, prefabs, 0, 0, 1, 1, "Level_Mob").AddComponent<Mob>();
        m._type = type;
        m._lv = lv;
        m._max_hp = hp;
        m._score = score;
        // Every mob gets the same movement speeds and wait ranges, so variants differ only in
        // type, level, health, score and drops.
        m._idle_move_speed = 2;
        m._run_move_speed = 4;
        m._idle_min_wait = 0.5f;
        m._idle_max_wait = 1.5f;
        m._run_min_wait = 0.2f;
        m._run_max_wait = 0.4f;
        m._idle_moving_wait = 2;
        m._item_drops = drops;
        // Each drop gets an equal share, so with the eight items below each rate is 1/8 = 0.125
        // and the rates sum to 1.
        m._drop_rates = drops.Select(d => 1f / drops.Length).ToArray();
        return m.gameObject;
    }

    public static Game_Manager build()
    {
        Host.clear();
        GameObject managers = make("Managers", null, 0, 0);
        Game_Manager game = managers.AddComponent<Game_Manager>();
        Scene_Manager scenes = managers.AddComponent<Scene_Manager>();
        Mob_Manager mobs = managers.AddComponent<Mob_Manager>();
        Backpack_Manager backpack = managers.AddComponent<Backpack_Manager>();
        Audio_Manager audio = managers.AddComponent<Audio_Manager>();
        managers.AddComponent<Set_Resolution>();
        game._mob_manager = mobs;
        game._scene_manager = scenes;
        game._backpack_manager = backpack;
        scenes.game_manager = game;
        backpack._game_manager = game;
        sound(audio, "Shot_Audio", "shot", "_player_shooting_audio_source", "_player_shooting_audio_clip");
        sound(audio, "Kill_Audio", "kill", "_mob_killed_audio_source", "_mob_killed_audio_clip");
        sound(audio, "Pick_Up_Audio", "pick_up", "_item_picked_up_audio_source", "_item_picked_up_audio_clip");

        // The roots lie apart, so that one screen shows one of them; the Level's field is centred on the origin,
        // where Camera_Follow's edges are.
        string[] names = { "Start", "Map", "Level", "Backpack_Level", "Backpack_Equipment", "End_Win", "End_Lose" };
        // Only Level, at index 2, sits at the origin; root i is otherwise placed at (40 * i, 40),
        // for example Backpack_Level at (120, 40).
        scenes.scene_comp = names.Select((n, i) => i == 2 ? make(n, null, 0, 0) : make(n, null, 40 * i, 40)).ToArray();
        // One camera marker is made per root, in the same order as scene_comp, so both arrays are
        // read by the same index.
        scenes.scene_camera_pos = scenes.scene_comp.Select(root => make(root.name + "_Camera_Pos", root, 0, 0)).ToArray();
        // Each marker moves to z = -10, which puts the camera in front of its screen at z = 0.
        foreach (GameObject pos in scenes.scene_camera_pos) pos.transform.position += new Vector3(0, 0, -10);
        // These indices follow the order of names above.
        GameObject start = scenes.scene_comp[0], level = scenes.scene_comp[2], backpack_level = scenes.scene_comp[3], equipment = scenes.scene_comp[4];

        // The template root lies at y = -200, away from every screen.
        GameObject prefabs = make("Prefabs", null, 0, -200);
        GameObject bullet = box("Bullet", prefabs, 0, 0, 0.2f, 0.2f);
        bullet.AddComponent<Bullet>();
        // The bullet's body lets its velocity move it each physics step.
        bullet.AddComponent<Rigidbody2D>();
        GameObject[] items =
        {
            item(prefabs, "Sharp_Rounds", "Attack +5", 60, i => i.atk_bonus = 5),
            item(prefabs, "Hair_Trigger", "Attack speed x1.5", 60, i => i.atk_speed_multiplier = 1.5f),
            item(prefabs, "Light_Boots", "Move speed +1.5", 60, i => i.move_speed_bonus = 1.5f),
            item(prefabs, "Ammo_Belt", "Bullets +50", 60, i => i.bullet_count_bonus = 50),
            item(prefabs, "Piercing_Tip", "Bullets pierce", 100, i => i.bullet_pen = true),
            item(prefabs, "Lucky_Coin", "Score +100 at each level's start", 40, i => i.score_bonus = 100),
            item(prefabs, "Hunter_Trophy", "Kills +1 of each type; attack speed +0.1 a type-a kill", 80, i => { i.kill_bonus = 1; i.a_atk_speed_bonus = 0.1f; }),
            item(prefabs, "Heavy_Drum", "Attack +4 per 100 bullets; needs 150 bullets", 80, i => { i.bul_atk_bonus = 4; i.restriction_min_bullet_count = 150; }),
        };
        // Five variants a type, for the five rate slots; killing every mob of a level reaches its target.
        int[] hp = { 10, 20, 40 }, worth = { 1, 2, 5 }, score = { 40, 55, 75, 100, 125 };
        // Health is hp[type] * (lv + 1) and score is worth[type] * score[lv]; for example type b
        // at level 3 has 20 * 4 = 80 health, and type c at level 4 scores 5 * 125 = 625.
        GameObject[][] variants = Enumerable.Range(0, 3).Select(type => Enumerable.Range(0, 5)
            .Select(lv => mob(prefabs, "Mob_" + "abc"[type] + "_" + lv, type, lv, hp[type] * (lv + 1), worth[type] * score[lv], items)).ToArray()).ToArray();
        mobs.regular_a_mobs = variants[0];
        mobs.regular_b_mobs = variants[1];
        mobs.regular_c_mobs = variants[2];
        // The single boss uses type index 2 and level 5, one past the regular levels 0 to 4, with
        // 500 health and 2000 score.
        mobs.boss_mobs = new[] { mob(prefabs, "Boss", 2, 5, 500, 2000, items) };
        // Deactivating the root makes every template under it inactive, so the templates
        // themselves neither run scripts nor collide.
        prefabs.SetActive(false);

        text("Title", start, "Start");
        // The start button holds the scene manager, which it goes through to change screens.
        button<Backpack_Start_Btn>("Start_Btn", start, 0, -1, "scene_manager", scenes);
        box("Link", start, 0, -3, 2.5f, 1).AddComponent<Open_Hyperlink>()._link = "https://example.com/";
        Rotate_Object rotate = start.AddComponent<Rotate_Object>();
        rotate.speed = 45;
        rotate._rotating_objects = Enumerable.Range(0, 3).Select(i =>
        {
            GameObject cube = make("Cube_" + i, start, -4 + 4 * i, 2.5f);
            // The cubes carry 3D boxes rather than 2D ones, so a click reaches them by a 3D ray
            // and not by a 2D box test.
            cube.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 1.5f);
            return cube;
        }).ToList();
        start.AddComponent<Object_Clicker>();

        // This marker records where the player begins, at the Level's origin.
        GameObject player_pos = make("Player_Initial_Pos", level, 0, 0);
        GameObject player = box("Player", level, 0, 0, 2, 2, "Level_Player");
        // The scale shrinks the player's 2 by 2 box to an effective 0.6 by 0.6.
        player.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        Player_Animation_Move move = player.AddComponent<Player_Animation_Move>();
        // The movement script drives this skeleton component's animation state.
        move._skeleton_animation = player.AddComponent<SkeletonAnimation>();
        move._player_initial_pos = player_pos;
        serialize(move, "game_manager", game);
        Player_Animation_Shoot shoot = player.AddComponent<Player_Animation_Shoot>();
        serialize(shoot, "game_manager", game);
        serialize(shoot, "_bullet_prefab", bullet);
        serialize(shoot, "_player", player);
        // Game_Manager reaches the player through the movement script.
        game._player = move;
        // The field: 26 x 20 inside four walls.
        foreach ((float x, float y, float w, float h) in new[] { (0f, 10.5f, 28f, 1f), (0f, -10.5f, 28f, 1f), (-13.5f, 0f, 1f, 22f), (13.5f, 0f, 1f, 22f) })
            box("Border", level, x, y, w, h, "Level_Border").AddComponent<Border>();
        // The 24 spawn points form 6 columns and 4 rows, with x from -10 to 10 in steps of 4 and y
        // from -7.5 to 7.5 in steps of 5; k = 7 gives (-6, -2.5). All of them lie inside the
        // walls.
        mobs.spawn_points = Enumerable.Range(0, 24).Select(k => make("Spawn_Point", level, -10 + 4 * (k % 6), -7.5f + 5 * (k / 6)).transform).ToArray();
        // These three texts have no starting value; Game_Manager fills them in.
        game.score_display_num = text("Score", level);
        game.bullets_display_num = text("Bullets", level);
        game.target_score_display_num = text("Target", level);

        // The camera has no parent and starts at the origin.
        GameObject camera = make("Main Camera", null, 0, 0);
        camera.AddComponent<Camera>();
        Camera_Follow follow = camera.AddComponent<Camera_Follow>();
        follow.target = player.transform;
        follow.damping = 0.2f;
        // Camera_Follow is given the scene manager as well as its target.
        serialize(follow, "scene_manager", scenes);

        text("Title", backpack_level, "Level Backpack");
        // The row and column counts must match the grid below, here 4 x 6 = 24 slots.
        backpack._backpack_level_item_rows = 4;
        backpack._backpack_level_item_cols = 6;
        backpack._backpack_level_item_pos = grid("Level_Slot", backpack_level, 4, 6, 3);
        backpack._backpack_level_score_txt = text("Score", backpack_level);
        backpack._backpack_level_display_txt = text("Description", backpack_level);
        // This button is kept in a variable so it can also be listed in _sell_btns further down.
        GameObject sell_level = button<Backpack_Sell_Button>("Sell_Btn", backpack_level, 5, 3, "backpack_manager", backpack);

        text("Title", equipment, "Equipment");
        backpack._backpack_equipment_item_rows = 3;
        backpack._backpack_equipment_item_cols = 6;
        // The equipment screen has two grids: 18 backpack slots above and 5 equipped slots in one
        // row below.
        backpack._backpack_equipment_item_pos = grid("Backpack_Slot", equipment, 3, 6, 3.5f);
        backpack._backpack_equipment_weapon_rows = 1;
        backpack._backpack_equipment_weapon_cols = 5;
        backpack._backpack_equipment_weapon_pos = grid("Equipped_Slot", equipment, 1, 5, -1.5f);
        backpack._backpack_equipment_score_txt = text("Score", equipment);
        backpack._backpack_equipment_display_txt = text("Description", equipment);
        // Each backpack screen has its own sell button, and both buttons are listed together.
        backpack._sell_btns = new[] { sell_level, button<Backpack_Sell_Button>("Sell_Btn", equipment, 5, 3, "backpack_manager", backpack) };
        backpack._equip_btns = new[] { button<Backpack_Equip_Button>("Equip_Btn", equipment, 5, 1.5f, "backpack_manager", backpack) };
        // The equipment screen has its own start button, which goes through the same scene
        // manager.
        button<Backpack_Start_Btn>("Start_Btn", equipment, 5, -3, "scene_manager", scenes);

        text("Title", scenes.scene_comp[5], "You win");
        // The win and lose screens each get a restart button that holds Game_Manager.
        button<Restart_Btn>("Restart_Btn", scenes.scene_comp[5], 0, -1, "game_manager", game);
        text("Title", scenes.scene_comp[6], "You lose");
        button<Restart_Btn>("Restart_Btn", scenes.scene_comp[6], 0, -1, "game_manager", game);
        // The returned Game_Manager is the root through which the other managers were wired.
        return game;
    }
}
