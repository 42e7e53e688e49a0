/*
 * Fixed per-level spawn tables. Each instance holds the number of type a, b and c mobs to place,
 * the chance of each prefab slot per type, the boss count and chances, the score the level needs,
 * and how many pickups it keeps without a choice. Mob_Manager.load_Distribution copies these array
 * references, not their contents. Level_Distributions lists the tables in play order, with its
 * index as the level number; Scene_Manager checks its length of 6 to end the run with a win. It is
 * declared after the six tables because static fields initialize in text order.
 */
using UnityEngine;

public class Level_Mob_Distribution
{
    // Mob Distribution
    public int[] _regular_mob_amounts;
    /// <summary>
    /// One rate per prefab slot of Mob_Manager's matching array; each shown table's rates sum to 1
    /// so the roulette in random_get_mob_of_type lands on a slot.
    /// </summary>
    public float[] _regular_a_mob_rates;
    public float[] _regular_b_mob_rates;
    public float[] _regular_c_mob_rates;
    /// <summary>
    /// The level is won when banked plus current score reaches this value.
    /// </summary>
    public int _total_score_required;
    /// <summary>
    /// More pickups than this sends the player to the Backpack_Level choice.
    /// </summary>
    public int _level_item_cap;
    public int _boss_mob_amount;
    public float[] _boss_mob_rates;

    public Level_Mob_Distribution(int[] regular_mob_amounts, float[] regular_a_mob_rates, float[] regular_b_mob_rates, float[] regular_c_mob_rates, int total_score_required, int level_item_cap, int boss_mob_amount, float[] boss_mob_rates)
    {
        // Arrays are kept by reference, so a change made through any holder shows in the shared
        // table.
        _regular_mob_amounts = regular_mob_amounts;
        _regular_a_mob_rates = regular_a_mob_rates;
        _regular_b_mob_rates = regular_b_mob_rates;
        _regular_c_mob_rates = regular_c_mob_rates;

        _total_score_required = total_score_required;
        _level_item_cap = level_item_cap;

        _boss_mob_amount = boss_mob_amount;
        _boss_mob_rates = boss_mob_rates;
    }

    /// <summary>
    /// Every regular level places 12 + 5 + 2 = 19 mobs, so the level needs at least 19 spawn
    /// points.
    /// </summary>
    public static Level_Mob_Distribution Level_0_Distribution = new Level_Mob_Distribution
        (new int[3] { 12, 5, 2 }, new float[5] { 1, 0, 0, 0, 0 }, new float[5] { 1, 0, 0, 0, 0 }, new float[5] { 1, 0, 0, 0, 0 }, 500, 2, 0, new float[0]);

    public static Level_Mob_Distribution Level_1_Distribution = new Level_Mob_Distribution
    (new int[3] { 12, 5, 2 }, new float[5] { 0.5f, 0.5f, 0, 0, 0 }, new float[5] { 0.5f, 0.5f, 0, 0, 0 }, new float[5] { 0.5f, 0.5f, 0, 0, 0 }, 1600, 2, 0, new float[0]);
    public static Level_Mob_Distribution Level_2_Distribution = new Level_Mob_Distribution
        (new int[3] { 12, 5, 2 }, new float[5] { 0f, 0.5f, 0.5f, 0, 0 }, new float[5] { 0f, 0.5f, 0.5f, 0, 0 }, new float[5] { 0f, 0.5f, 0.5f, 0, 0 }, 3200, 2, 0, new float[0]);
    public static Level_Mob_Distribution Level_3_Distribution = new Level_Mob_Distribution
        (new int[3] { 12, 5, 2 }, new float[5] { 0f, 0, 0.5f, 0.5f, 0 }, new float[5] { 0f, 0, 0.5f, 0.5f, 0 }, new float[5] { 0f, 0, 0.5f, 0.5f, 0 }, 5500, 2, 0, new float[0]);
    public static Level_Mob_Distribution Level_4_Distribution = new Level_Mob_Distribution
        (new int[3] { 12, 5, 2 }, new float[5] { 0f, 0, 0, 0.5f, 0.5f }, new float[5] { 0f, 0, 0, 0.5f, 0.5f }, new float[5] { 0f, 0, 0, 0.5f, 0.5f }, 8500, 2, 0, new float[0]);

    /// <summary>
    /// The boss table places 6 + 3 + 1 regular mobs plus one boss from the single boss slot, using
    /// 11 spawn points in all.
    /// </summary>
    public static Level_Mob_Distribution Level_Boss_1_Distribution = new Level_Mob_Distribution
        (new int[3] { 6, 3, 1 }, new float[5] { 0f, 0, 0, 0.5f, 0.5f }, new float[5] { 0f, 0, 0, 0.5f, 0.5f }, new float[5] { 0f, 0, 0, 0.5f, 0.5f }, 12000, 2, 1, new float[] { 1 });


    // Belows are just a list for iteration
    public static Level_Mob_Distribution[] Level_Distributions = new Level_Mob_Distribution[6]{ Level_0_Distribution, Level_1_Distribution, Level_2_Distribution, Level_3_Distribution, Level_4_Distribution, Level_Boss_1_Distribution };

}
