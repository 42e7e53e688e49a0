/*
 * Checks the edge rules behind the job tests: running out of ammo, a late escape after a win, the
 * cumulative target, the last level's boss, drop rates, the reset between levels, walls, the
 * five-slot equipment cap and item bonuses. Several tests skip the menus and call
 * switch_scene_to_Level directly. Before that they set the banked score or the last conquered
 * level, so the level starts in the state under test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules and branches that the jobs rest on.
/// </summary>
public class Rule_Tests : Play
{
    [Fact]
    public void out_of_ammo_fires_only_what_is_left_and_loses_once_the_last_bullet_is_gone()
    {
        enter_level();
        // With two bullets a one-second hold fires only two shots, and the level stays open until
        // the last bullet is gone, then ends as a loss with nothing banked.
        game._bullets_count = 2;
        aim(new Vector3(0, -5));
        play("down", "wait 1", "up");
        Assert.Equal(2, count("[sound] shot"));
        Assert.Equal("Level", scenes._curr_scene_name);
        play("wait 1");
        Assert.Equal("End_Lose", scenes._curr_scene_name);
        Assert.Equal((0, -1), (game._total_score, scenes._last_level_conquered));
    }

    [Fact]
    public void a_mob_that_escapes_after_the_level_is_won_does_not_end_it_again()
    {
        enter_level();
        // Killing mobs[0] where the player stands gives one kill's score and one pick.
        mobs[0].transform.position = player.position;
        mobs[0]._curr_hp = 0;
        play("wait 0.1");
        Mob fleeing = mobs.First(m => m._type == 1);
        fleeing.transform.position = new Vector3(3, 0);
        (game._total_score, game._bullets_count) = (500, 1);
        // With 500 banked and one bullet, this shot spends the last bullet and the level ends as a
        // win while the hit mob flees, and the single pick skips the level backpack screen.
        shoot_once(fleeing.transform.position);
        Assert.Equal("Backpack_Equipment", scenes._curr_scene_name);
        // The other mobs close round the fleeing one until a run step of its own is blocked.
        Vector3[] around = { new(-1.2f, -1.2f), new(0, -1.2f), new(1.2f, -1.2f), new(-1.2f, 0), new(1.2f, 0), new(-1.2f, 1.2f), new(0, 1.2f), new(1.2f, 1.2f) };
        // Repositions up to 30 times, every 0.1 seconds, stopping once the fleeing mob is gone.
        for (int k = 0; k < 30 && fleeing; k++)
        {
            // Zip pairs only eight other mobs with the eight offsets, and 1.2 units keeps each one
            // just off the fleeing mob.
            foreach ((Mob mob, Vector3 offset) in mobs.Where(m => m != fleeing).Zip(around)) mob.transform.position = fleeing.transform.position + offset;
            play("wait 0.1");
        }
        Assert.False(fleeing);
        // The escape after the win changes nothing: level 0 stays conquered, 540 stays banked and
        // the screen stays the same.
        Assert.Equal((0, 540, "Backpack_Equipment"), (scenes._last_level_conquered, game._total_score, scenes._curr_scene_name));
    }

    [Fact]
    public void the_target_is_cumulative_so_clearing_a_level_below_it_loses()
    {
        // Jumping to level 2 with nothing banked means that level's score alone falls short of the
        // target, so the run is lost.
        scenes.switch_scene_to_Level(2);
        clear_level();
        Assert.Equal("End_Lose", scenes._curr_scene_name);
        Assert.Equal(0, game._total_score);
    }

    [Fact]
    public void the_last_level_has_one_boss_and_winning_it_wins_the_run()
    {
        // Setting the banked score and the last conquered level lets level 5 start as if it were
        // reached in play.
        game._total_score = 8500;
        scenes._last_level_conquered = 4;
        scenes.switch_scene_to_Level(5);
        // The last level holds 6, 3 and 2 mobs by type, one of them the boss.
        Assert.Equal(new[] { 6, 3, 2 }, Enumerable.Range(0, 3).Select(t => mobs.Count(m => m._type == t)));
        Assert.Single(mobs, m => m.gameObject.name == "Boss(Clone)");
        // Apart from the boss, all mobs of one type share one level, and every level lies from 3
        // to 5.
        Assert.All(mobs.GroupBy(m => m._type), type => Assert.Single(type.Where(m => m.gameObject.name != "Boss(Clone)").Select(m => m._lv).Distinct()));
        Assert.All(mobs, m => Assert.InRange(m._lv, 3, 5));
        clear_level();
        Assert.Equal(5, scenes._last_level_conquered);
        Assert.Equal("End_Win", scenes._curr_scene_name);
    }

    [Fact]
    public void a_dead_mob_drops_the_item_its_rates_pick()
    {
        enter_level();
        // All the weight on the third of eight rates forces that drop.
        mobs[0]._drop_rates = new[] { 0, 0, 1f, 0, 0, 0, 0, 0 };
        mobs[0]._curr_hp = 0;
        play("wait 0.1");
        Assert.Equal("Light_Boots(Clone)", game._alive_items.Keys.Single().name);
    }

    [Fact]
    public void a_new_level_clears_what_the_last_one_left()
    {
        enter_level();
        // The player walks off the origin so that the reset on the next level shows.
        play("keys 1 0", "wait 0.5", "keys 0 0");
        clear_level();
        Assert.Equal("Level", scenes._curr_scene_name);
        Assert.Equal(Vector3.zero, player.position);
        Assert.Null(Object.FindFirstObjectByType<Item>());
        Assert.Equal(new[] { 0, 0, 0 }, game._kills);
    }

    [Fact]
    public void walls_stop_the_player_on_one_axis_and_the_camera_holds_at_the_edge()
    {
        enter_level();
        play("keys 0 1", "wait 5");
        // Five seconds up stops the player just under y = 9 at the wall, while the camera holds
        // below it.
        Assert.InRange(player.position.y, 8.9f, 9f);
        Assert.InRange(Camera.main.transform.position.y, 3f, 5.1f);
        float y = player.position.y;
        // Pressing diagonally against the wall leaves y unchanged while x still moves at the
        // normal rate, so the wall blocks one axis only.
        play("keys 1 1", "wait 1");
        Assert.Equal(y, player.position.y);
        Assert.InRange(player.position.x, 2.4f, 2.6f);
    }

    [Fact]
    public void walls_and_other_mobs_block_wandering_mobs()
    {
        enter_level();
        // After twenty seconds of wandering every mob stays within 12.5 by 9.5, and no two come
        // within one unit on both axes.
        play("wait 20");
        Assert.All(mobs, m => Assert.True(System.Math.Abs(m.transform.position.x) <= 12.5f && System.Math.Abs(m.transform.position.y) <= 9.5f));
        var gaps = mobs.SelectMany(a => mobs.Where(b => a != b).Select(b => a.transform.position - b.transform.position));
        Assert.DoesNotContain(gaps, g => System.Math.Abs(g.x) < 1 && System.Math.Abs(g.y) < 1);
    }

    [Fact]
    public void equipping_stops_at_five_slots()
    {
        GameObject[] items = Enumerable.Range(0, 6).Select(i => item("Sharp_Rounds")).ToArray();
        game._player_backpack.AddRange(items);
        // Each call moves an item from the backpack to the equipment, and the sixth is refused,
        // logged and left in the backpack.
        foreach (GameObject i in items) backpack.equip_item(i);
        Assert.Equal(items.Take(5), game._player_equipment);
        Assert.Equal(new[] { items[5] }, game._player_backpack);
        Assert.Contains("Equipment slots are full", output.ToString());
    }

    [Fact]
    public void an_item_under_its_minimum_bullets_adds_no_stats()
    {
        // Heavy_Drum alone adds nothing at 100 bullets, but once Ammo_Belt raises the bullets the
        // next level entry gives 16 attack.
        equip("Heavy_Drum");
        enter_level();
        Assert.Equal(10, game._player_atk);
        equip("Ammo_Belt");
        scenes.switch_scene_to_Level(0);
        Assert.Equal(10 + 6, game._player_atk);
    }

    [Fact]
    public void kill_and_score_bonuses_build_on_the_banked_totals_without_compounding()
    {
        enter_level();
        equip("Hunter_Trophy", "Lucky_Coin");
        // Doubling Lucky_Coin's multiplier makes its score bonus show in the banked totals.
        game._player_equipment[1].GetComponent<Item>().score_multiplier = 2;
        clear_level();
        click<Backpack_Start_Btn>();
        // Attack speed is 5 plus 0.1 for each of 13, and it stays the same on the next entry
        // because it is worked out again from the banked kills rather than added on top of itself.
        Assert.Equal(5 + 0.1f * 13, game._player_atk_speed, 3);
        Assert.Equal(1280 + 200, game._total_score);
        scenes.switch_scene_to_Level(1);
        Assert.Equal(new[] { 12, 5, 2 }, game._total_kills);
        Assert.Equal(5 + 0.1f * 13, game._player_atk_speed, 3);
        // Each entry adds another 200 to the banked score, first 1480 and then 1680.
        Assert.Equal(1280 + 400, game._total_score);
    }
}
