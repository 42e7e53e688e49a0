/*
 * Spawns a level's mobs from the table last passed to load_Distribution and tracks the live ones
 * in _alive_mobs. Game_Manager counts those keys for the end rule and destroys them on reset.
 * spawn_mobs shares one used-point set between the regular and boss passes, so no two mobs start
 * on the same spawn point. Each regular type's prefab is drawn by weighted roulette once per
 * spawn_mobs call, so every type-a mob of a level is the same prefab.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Mob_Manager : MonoBehaviour
{
    [Header("Level Control")]
    [SerializeField] public int total_score_required;
    [SerializeField] public int level_item_cap;
    // Mob Spawning
    [Header("Spawning - Regular")]
    [SerializeField] public Transform[] spawn_points;
    /// <summary>
    /// Prefab slots, indexed by the matching rate arrays.
    /// </summary>
    [SerializeField] public GameObject[] regular_a_mobs;
    [SerializeField] public GameObject[] regular_b_mobs;
    [SerializeField] public GameObject[] regular_c_mobs;
    [SerializeField] public int[] regular_mob_amounts;
    [SerializeField] public float[] regular_a_mob_rates;
    [SerializeField] public float[] regular_b_mob_rates;
    [SerializeField] public float[] regular_c_mob_rates;

    [Header("Spawning - Boss")]
    [SerializeField] public GameObject[] boss_mobs;
    [SerializeField] public int boss_mob_amount;
    [SerializeField] public float[] boss_mob_rates;

    /// <summary>
    /// Used as a set; Game_Manager reads its Count for the end rule and replaces it on reset.
    /// </summary>
    public Dictionary<GameObject, bool> _alive_mobs = new Dictionary<GameObject, bool>();
    public void spawn_mobs() {
        // Tracks the points already taken in this call; both passes add to it.
        Dictionary<Transform, bool> used_spawn_points = new Dictionary<Transform, bool>();
        spawn_regular_mobs(ref used_spawn_points);
        spawn_boss_mobs(ref used_spawn_points);
    }

    public void spawn_regular_mobs(ref Dictionary<Transform, bool> used_spawn_points)
    {
        // Drawn once, before the loop, so all mobs of a type share this prefab.
        GameObject regular_a_mob = random_get_mob_of_type(regular_a_mobs, regular_a_mob_rates);
        GameObject regular_b_mob = random_get_mob_of_type(regular_b_mobs, regular_b_mob_rates);
        GameObject regular_c_mob = random_get_mob_of_type(regular_c_mobs, regular_c_mob_rates);
        GameObject[] mobs = new GameObject[]{regular_a_mob, regular_b_mob, regular_c_mob};

        // Index i pairs regular_mob_amounts[i] with mobs[i], where 0 is a, 1 is b and 2 is c.
        for (int i = 0; i < regular_mob_amounts.Count(); i++) {
            int j = 0;
            while (j < regular_mob_amounts[i]) {
                int spawn_index = UnityEngine.Random.Range(0, spawn_points.Count());
                Transform point = spawn_points[spawn_index];
                // A taken point is redrawn without advancing j, so the loop keeps drawing until it
                // finds a free one; there must be at least as many spawn points as mobs to place.
                if (used_spawn_points.ContainsKey(point)) continue;
                used_spawn_points.Add(point, true);

                GameObject mob = Instantiate(mobs[i], point.transform.position, Quaternion.identity);
                _alive_mobs.Add(mob, true);

                j++;
            }
        }
    }

    public void spawn_boss_mobs(ref Dictionary<Transform, bool> used_spawn_points)
    {
        for (int i = 0; i < boss_mob_amount; i++) {
            // Unlike regular mobs, each boss draws its own prefab.
            GameObject boss_mob = random_get_mob_of_type(boss_mobs, boss_mob_rates);

            int spawn_index;
            Transform point;
            do {
                spawn_index = UnityEngine.Random.Range(0, spawn_points.Count());
                point = spawn_points[spawn_index];
            } while (used_spawn_points.ContainsKey(point));
            
            used_spawn_points.Add(point, true);
            GameObject mob = Instantiate(boss_mob, point.transform.position, Quaternion.identity);
            _alive_mobs.Add(mob, true);
        }
    }
    GameObject random_get_mob_of_type(GameObject[] mobs, float[] rates)
    {
        // Roulette: the rates are laid end to end over 0 to 1, and the slot whose span holds rand
        // wins. With rates {0, 0.5, 0.5} and rand 0.7, slot 1 ends at 0.5 and slot 2 spans 0.5 to
        // 1, so slot 2 is returned. If rand lies beyond the sum of the rates, null is returned.
        float rand = UnityEngine.Random.Range(0, 1.0f);
        float lower = 0.0f, upper = 0;
        for (int i = 0; i < rates.Count(); i++) {
            upper += rates[i];
            if (lower <= rand && rand <= upper) {
                return mobs[i];
            }
            lower += rates[i];
        }
        return null;
    }

    /// <summary>
    /// Only copies values and references and spawns nothing, so Scene_Manager calls it before
    /// spawn_mobs. The prefab and spawn point arrays stay as set in the inspector.
    /// </summary>
    public void load_Distribution(Level_Mob_Distribution distribution)
    {
        regular_mob_amounts = distribution._regular_mob_amounts;
        regular_a_mob_rates = distribution._regular_a_mob_rates;
        regular_b_mob_rates = distribution._regular_b_mob_rates;
        regular_c_mob_rates = distribution._regular_c_mob_rates;

        total_score_required = distribution._total_score_required;
        level_item_cap = distribution._level_item_cap;

        boss_mob_amount = distribution._boss_mob_amount;
        boss_mob_rates = distribution._boss_mob_rates;
    }
}
