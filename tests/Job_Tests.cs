/*
 * Drives a full run through typed input lines and checks what each screen does: entering a level,
 * moving, firing, killing and picking up, clearing, the two backpack screens, equipment buffs,
 * losing and restarting, the start screen and sounds. Each test gets a newly built game from its
 * base class, and log and sound lines are read back from the captured console text. Positions are
 * in world units, with the player starting at the origin, and many checks time a one-second hold.
 * For example, about 2.5 units after one second means a speed of about 2.5 per second.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of the game, played from the Start screen.
/// </summary>
public class Job_Tests : Play
{
    [Fact]
    public void start_button_enters_the_first_level()
    {
        Assert.Equal("Start", scenes._curr_scene_name);
        // Going by which roots turn on and off here, index 2 is the level's root and index 0 the
        // start screen's.
        Assert.False(scenes.scene_comp[2].activeSelf);
        click<Backpack_Start_Btn>();
        Assert.Equal("Level", scenes._curr_scene_name);
        Assert.True(scenes.scene_comp[2].activeSelf);
        Assert.False(scenes.scene_comp[0].activeSelf);
        Assert.Contains("Entering Level: 0", output.ToString());
    }

    [Fact]
    public void level_places_its_mobs_on_distinct_spawn_points_and_shows_the_hud()
    {
        click<Backpack_Start_Btn>();
        // Groups the mobs by type 0, 1 and 2: a first level holds 12, 5 and 2, nineteen in all,
        // each at level 0.
        Assert.Equal(new[] { 12, 5, 2 }, Enumerable.Range(0, 3).Select(t => mobs.Count(m => m._type == t)));
        Assert.All(mobs, m => Assert.Equal(0, m._lv));
        var spawn_points = game._mob_manager.spawn_points.Select(p => p.position).ToList();
        Assert.All(mobs, m => Assert.Contains(m.transform.position, spawn_points));
        // Nineteen distinct positions for nineteen mobs means no two share a spawn point.
        Assert.Equal(19, mobs.Select(m => m.transform.position).Distinct().Count());
        Assert.Equal(Vector3.zero, player.position);
        // The short wait lets the HUD refresh before its texts are read: score 0, 100 bullets,
        // target 500.
        play("wait 0.1");
        Assert.Equal(new[] { "0", "100", "500" }, new[] { game.score_display_num.text, game.bullets_display_num.text, game.target_score_display_num.text });
    }

    [Fact]
    public void arrow_keys_move_and_turn_the_player_and_the_camera_follows()
    {
        enter_level();
        // Holding right for one second puts the player near x = 2.5, and a negative x scale is the
        // facing for right.
        play("keys 1 0", "wait 1");
        Assert.InRange(player.position.x, 2.4f, 2.6f);
        Assert.True(player.localScale.x < 0);
        Assert.Equal("run", game._player._skeleton_animation.AnimationName);
        // The camera's allowed range starts below the player's, so it may trail a little while
        // following.
        Assert.InRange(Camera.main.transform.position.x, 1.5f, 2.6f);
        // Turning left flips the scale back positive, and with no keys held the animation name is
        // empty.
        play("keys -1 0", "wait 0.1", "keys 0 0", "wait 0.1");
        Assert.True(player.localScale.x > 0);
        Assert.Equal("", game._player._skeleton_animation.AnimationName);
    }

    [Fact]
    public void holding_the_button_fires_toward_the_pointer_at_the_attack_speed()
    {
        enter_level();
        // Aiming straight below the player at the origin makes every bullet's velocity purely
        // downward.
        aim(new Vector3(0, -5));
        play("down", "wait 1", "up", "wait 0.1");
        int shots = count("[sound] shot");
        // One second held gives four or five shots, about five per second, and each shot spends
        // one of the 100 bullets.
        Assert.InRange(shots, 4, 5);
        Assert.Equal(100 - shots, game._bullets_count);
        // A velocity y of -8 to three decimals means bullets fly at 8 units per second toward the
        // pointer.
        Assert.All(game._alive_bullets, b => Assert.Equal(-8, b.GetComponent<Rigidbody2D>().velocity.y, 3));
    }

    [Fact]
    public void a_bullet_kills_a_mob_which_scores_and_drops_an_item()
    {
        enter_level();
        Mob mob = mobs.First(m => m._type == 0);
        // The mob is moved three units to the right, onto the firing line, so that one shot
        // reaches it.
        mob.transform.position = new Vector3(3, 0);
        shoot_once(mob.transform.position);
        // Unity's destroyed-object check makes a removed mob compare false.
        Assert.False(mob);
        Assert.Empty(game._alive_bullets);
        // A type 0 kill is worth 40 and counts in the first slot of the per-type kills.
        Assert.Equal(40, game._score);
        Assert.Equal(new[] { 1, 0, 0 }, game._kills);
        Assert.Single(game._alive_items);
        Assert.Equal(18, mobs.Count);
    }

    [Fact]
    public void mobs_wander_and_a_hit_mob_flees_until_it_escapes_without_score()
    {
        enter_level();
        var spawned = mobs.ToDictionary(m => m, m => m.transform.position);
        Mob mob = mobs.First(m => m._type == 1);
        // At 1.2 units the shot lands, and a type 1 mob keeps 10 hit points after one base hit, so
        // it flees instead of dying.
        mob.transform.position = new Vector3(1.2f, 0);
        shoot_once(mob.transform.position);
        Assert.Equal(10, mob._curr_hp);
        // Twelve seconds lets the others wander off their spawn points and the hit mob run out of
        // the level, which removes it and adds no score.
        play("wait 12");
        Assert.True(mobs.Count(m => !m.transform.position.Equals(spawned[m])) > 10);
        Assert.False(mob);
        Assert.DoesNotContain(mob.gameObject, game._mob_manager._alive_mobs.Keys);
        Assert.Equal(0, game._score);
    }

    [Fact]
    public void the_player_picks_up_a_dropped_item()
    {
        enter_level();
        mobs[0].transform.position = new Vector3(3, 0);
        shoot_once(mobs[0].transform.position);
        GameObject drop = game._alive_items.Keys.Single();
        // Walking right for 1.5 seconds carries the player over the drop three units away, so it
        // goes into the level backpack and is hidden.
        play("keys 1 0", "wait 1.5");
        Assert.Equal(new[] { drop }, game._player_backpack_level);
        Assert.Empty(game._alive_items);
        Assert.False(drop.activeSelf);
    }

    [Fact]
    public void clearing_a_level_banks_its_score_and_kills_and_goes_on_to_the_next()
    {
        enter_level();
        // With no picks every mob is zeroed and dies, and the first level's kills are banked.
        clear_level();
        Assert.Equal(0, scenes._last_level_conquered);
        // 12 × 40 + 5 × 80 + 2 × 200 = 1280 banked, above the 500 target, so the next level starts
        // at once with a new set of 19 mobs.
        Assert.Equal(12 * 40 + 5 * 80 + 2 * 200, game._total_score);
        Assert.Equal(new[] { 12, 5, 2 }, game._total_kills);
        Assert.Equal("Level", scenes._curr_scene_name);
        Assert.Equal(19, mobs.Count);
        play("wait 0.1");
        // The second level's target shows 1600, checked against the banked total rather than that
        // level's score alone.
        Assert.Equal("1600", game.target_score_display_num.text);
    }

    [Fact]
    public void level_backpack_shows_and_sells_picks_until_two_are_left()
    {
        enter_level();
        // Four mobs die where the player stands, so their four drops are picked up and shown on
        // the level backpack screen.
        clear_level(picks: 4);
        Assert.Equal("Backpack_Level", scenes._curr_scene_name);
        var picks = game._player_backpack_level.ToList();
        // Picks are laid out in the order they were taken, on the first four display slots.
        Assert.Equal(backpack._backpack_level_item_pos.Take(4).Select(p => p.position), picks.Select(p => p.transform.position));
        click(picks[0].transform);
        Assert.Equal(picks[0].GetComponent<Item>().description, backpack._backpack_level_display_txt.text);
        // The first sell button turns on selling, so the next click on a pick sells it for its
        // worth instead of showing it.
        click(backpack._sell_btns[0].transform);
        Assert.True(backpack._is_selling);
        int banked = game._total_score;
        click(picks[0].transform);
        Assert.Equal(banked + picks[0].GetComponent<Item>().score_worth, game._total_score);
        Assert.Equal(3, game._player_backpack_level.Count);
        // Still selling, this click removes a second pick, and with two left the run moves to the
        // equipment screen with those two as the backpack.
        click(picks[1].transform);
        Assert.Equal("Backpack_Equipment", scenes._curr_scene_name);
        Assert.Equal(picks.Skip(2), game._player_backpack);
    }

    [Fact]
    public void equipment_screen_equips_unequips_sells_shows_and_starts_the_next_level()
    {
        enter_level();
        // With only two picks the level backpack screen is passed and the equipment screen opens
        // at once.
        clear_level(picks: 2);
        Assert.Equal("Backpack_Equipment", scenes._curr_scene_name);
        GameObject first = game._player_backpack[0], second = game._player_backpack[1];
        click(first.transform);
        Assert.Equal(first.GetComponent<Item>().description, backpack._backpack_equipment_display_txt.text);
        // The equip button arms equipping, and the next click on the item puts it in the first
        // weapon slot.
        click(backpack._equip_btns[0].transform);
        click(first.transform);
        Assert.Equal(new[] { first }, game._player_equipment);
        Assert.Equal(backpack._backpack_equipment_weapon_pos[0].position, first.transform.position);
        // Clicking an equipped item takes it off again.
        click(first.transform);
        Assert.Empty(game._player_equipment);
        // The second sell button arms selling on this screen, and the sold item is destroyed and
        // its worth added to the banked score.
        click(backpack._sell_btns[1].transform);
        int worth = game._total_score + second.GetComponent<Item>().score_worth;
        click(second.transform);
        Assert.False(second);
        Assert.Equal(worth, game._total_score);
        click<Backpack_Start_Btn>();
        Assert.Equal("Level", scenes._curr_scene_name);
        Assert.Contains("Entering Level: 1", output.ToString());
    }

    [Fact]
    public void equipped_items_buff_damage_piercing_ammo_movement_and_firing()
    {
        // Equipment is added before entering, since the stats are worked out when a level is
        // entered.
        equip("Sharp_Rounds", "Piercing_Tip", "Ammo_Belt", "Light_Boots", "Hair_Trigger");
        enter_level();
        // Five items raise attack from 10 to 15 and bullets from 100 to 150.
        Assert.Equal(15, game._player_atk);
        Assert.Equal(150, game._bullets_count);
        play("keys 1 0", "wait 1", "keys 0 0");
        // One second of walking now reaches about x = 4 instead of 2.5.
        Assert.InRange(player.position.x, 3.9f, 4.1f);
        Mob[] line = mobs.Where(m => m._type == 1).Take(2).ToArray();
        line[0].transform.position = new Vector3(7, 0);
        line[1].transform.position = new Vector3(9, 0);
        shoot_once(line[0].transform.position);
        // Two type 1 mobs sit two units apart on one line, and one shot leaves both at or below 20
        // - 15 hit points, so the bullet passed through the first.
        Assert.All(line, m => Assert.True(m._curr_hp <= 20 - 15));
        aim(new Vector3(4, -5));
        play("down", "wait 1", "up");
        // The count takes every shot in the output, the single shot above included, so eight or
        // nine means faster firing than the base five a second.
        Assert.InRange(count("[sound] shot"), 8, 9);
    }

    [Fact]
    public void restart_wipes_the_run_and_returns_to_the_start_screen()
    {
        equip("Sharp_Rounds");
        enter_level();
        // Emptying the bullets during a level ends it as a loss within the next short wait.
        game._bullets_count = 0;
        play("wait 0.1");
        Assert.Equal("End_Lose", scenes._curr_scene_name);
        click<Restart_Btn>();
        Assert.Equal("Start", scenes._curr_scene_name);
        Assert.Empty(game._player_equipment);
        Assert.Equal(new[] { 0, 0, 0 }, game._total_kills);
        // Restart resets the equipment, the kills, the banked score, the last conquered level (to
        // -1) and the level to go.
        Assert.Equal((0, -1, 0), (game._total_score, scenes._last_level_conquered, scenes._level_to_go));
    }

    [Fact]
    public void start_screen_spins_its_objects_logs_the_pointed_one_opens_the_link_and_sets_the_window()
    {
        var cubes = Object.FindFirstObjectByType<Rotate_Object>()._rotating_objects;
        aim(cubes[1].transform.position);
        play("wait 1");
        // A unit quaternion's w is cos(θ/2), so 2·acos(w) recovers the angle turned so far.
        float angle(int i) => 2 * (float)System.Math.Acos(cubes[i].transform.rotation.w);
        // After one second the second and third objects have turned about two and three times the
        // first's angle, and the first two turn with opposite signs about x.
        Assert.InRange(angle(1) / angle(0), 1.9f, 2.1f);
        Assert.InRange(angle(2) / angle(0), 2.8f, 3.2f);
        Assert.True(cubes[0].transform.rotation.x * cubes[1].transform.rotation.x < 0);
        // Only the object under the pointer is logged.
        Assert.Contains("Cube_1", output.ToString());
        Assert.DoesNotContain("Cube_0", output.ToString());
        click<Open_Hyperlink>();
        // Opening the link is logged with a [browser] prefix.
        Assert.Contains("[browser] https://example.com/", output.ToString());
        // The start screen sets a 1280 by 960 window, not fullscreen.
        Assert.Equal((1280, 960, false), (Screen.width, Screen.height, Screen.fullScreen));
    }

    [Fact]
    public void shot_kill_and_pick_up_sound_each_on_its_own_source()
    {
        enter_level();
        // At one unit to the right the shot kills the mob, and half a second of walking reaches
        // its drop.
        mobs[0].transform.position = new Vector3(1, 0);
        shoot_once(mobs[0].transform.position);
        play("keys 1 0", "wait 0.5");
        // Each sound line names its own audio source in brackets, and each of the three plays
        // once.
        Assert.Equal(new[] { 1, 1, 1 }, new[] { "[sound] shot (Shot_Audio)", "[sound] kill (Kill_Audio)", "[sound] pick_up (Pick_Up_Audio)" }.Select(count));
    }

    [Fact]
    public void player_and_mob_movers_without_animation_move_and_fire_on_the_same_stand_in()
    {
        equip("Light_Boots");
        GameObject walker = new GameObject("Walker") { layer = LayerMask.NameToLayer("Level_Player") };
        GameObject mover = new GameObject("Mover") { layer = LayerMask.NameToLayer("Level_Mob") };
        walker.transform.parent = mover.transform.parent = scenes.scene_comp[2].transform;
        walker.transform.position = new Vector3(-8, -6);
        mover.transform.position = new Vector3(10, 5);
        walker.AddComponent<BoxCollider2D>();
        mover.AddComponent<BoxCollider2D>();
        // Each added component gets the game manager set by field name through the scene builder's
        // helper.
        Game_Scene.serialize(walker.AddComponent<Player_Move>(), "game_manager", game);
        Game_Scene.serialize(mover.AddComponent<Mob_Move_Test>(), "game_manager", game);
        Player_Shoot shoot = walker.AddComponent<Player_Shoot>();
        Game_Scene.serialize(shoot, "game_manager", game);
        // Reads the private bullet prefab from the player's own shooter by reflection, so both
        // shooters fire the same bullet.
        Game_Scene.serialize(shoot, "_bullet_prefab", typeof(Player_Animation_Shoot).GetField("_bullet_prefab", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player.GetComponent<Player_Animation_Shoot>()));
        Game_Scene.serialize(shoot, "_player", walker);
        enter_level();
        play("keys 1 0", "wait 1", "keys 0 0");
        // With Light_Boots the walker covers about four units in one second from x = -8 and ends
        // facing right.
        Assert.InRange(walker.transform.position.x, -4.1f, -3.9f);
        Assert.True(walker.transform.localScale.x < 0);
        // The mover ends between 12.4 and 12.5, inside the 12.5 bound that the wandering-wall test
        // also checks.
        Assert.InRange(mover.transform.position.x, 12.4f, 12.5f);
        aim(new Vector3(-4, -8));
        play("down", "wait 0.5", "up");
        // Every logged shot, from either shooter, spends one bullet from the game's single count.
        Assert.Equal(count("[sound] shot"), 100 - game._bullets_count);
        // Some bullet falls almost straight down past the walker's y, fired from x = -4 toward the
        // pointer at (-4, -8).
        Assert.Contains(game._alive_bullets, b => System.Math.Abs(b.GetComponent<Rigidbody2D>().velocity.x) < 0.5f && b.transform.position.y < -6);
    }
}
