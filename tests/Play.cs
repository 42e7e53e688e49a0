using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A new game for each test, as the start builds it, driven by the typed lines.
/// </summary>
public abstract class Play
{
    protected readonly Game_Manager game = Game_Scene.build();
    protected readonly StringWriter output = new StringWriter();
    protected Scene_Manager scenes => game._scene_manager;
    protected Backpack_Manager backpack => game._backpack_manager;
    protected Transform player => game._player.transform;
    protected List<Mob> mobs => game._mob_manager._alive_mobs.Keys.Select(m => m.GetComponent<Mob>()).ToList();

    protected Play()
    {
        Console.SetOut(output);
        Host.run(new StringReader(""));
    }

    protected void play(params string[] lines)
    {
        foreach (string line in lines) Host.run_line(line);
    }

    protected int count(string line) => Regex.Matches(output.ToString(), Regex.Escape(line)).Count;

    protected void aim(Vector3 world)
    {
        Vector3 camera = Camera.main.transform.position;
        float pixels = Screen.height / 10f;
        play(FormattableString.Invariant($"mouse {(world.x - camera.x) * pixels + Screen.width / 2f} {(world.y - camera.y) * pixels + Screen.height / 2f}"));
    }

    protected void click(Component target)
    {
        aim(target.transform.position);
        play("down", "up");
    }

    protected void click<T>() where T : Component => click(UnityEngine.Object.FindFirstObjectByType<T>());

    /// <summary>
    /// Presses the start button, then waits out the first cooldown.
    /// </summary>
    protected void enter_level()
    {
        click<Backpack_Start_Btn>();
        play("wait 0.3");
    }

    protected void shoot_once(Vector3 at)
    {
        aim(at);
        play("down", "wait 0.1", "up", "wait 0.6");
    }

    /// <summary>
    /// The player picks up the drops of the first mobs, killed where it stands, then every other mob dies.
    /// </summary>
    protected void clear_level(int picks = 0)
    {
        foreach (Mob mob in mobs.Take(picks))
        {
            mob.transform.position = player.position;
            mob._curr_hp = 0;
        }
        play("wait 0.1");
        mobs.ForEach(m => m._curr_hp = 0);
        play("wait 0.1");
    }

    protected GameObject item(string name) =>
        UnityEngine.Object.Instantiate(game._mob_manager.regular_a_mobs[0].GetComponent<Mob>()._item_drops.First(i => i.name == name), Game_Manager._temp_item_relocation_pos, Quaternion.identity);

    protected void equip(params string[] names) => game._player_equipment.AddRange(names.Select(item));
}
