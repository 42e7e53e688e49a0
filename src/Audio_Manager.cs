/*
 * Plays one-shot sound effects for three game events. Each event pairs an AudioSource and a clip
 * assigned in the inspector, and other components such as Item find this manager and call the
 * matching method.
 */
using UnityEngine;

public class Audio_Manager : MonoBehaviour
{
    [Header("Player Audio")]
    [SerializeField] public AudioSource _player_shooting_audio_source;
    [SerializeField] public AudioClip _player_shooting_audio_clip;
    [Header("Mob Audio")]
    [SerializeField] public AudioSource _mob_killed_audio_source;
    [SerializeField] public AudioClip _mob_killed_audio_clip;
    [Header("Item Audio")]
    [SerializeField] public AudioSource _item_picked_up_audio_source;
    [SerializeField] public AudioClip _item_picked_up_audio_clip;

    /// <summary>
    /// PlayOneShot layers each new clip over any clip still playing on the same source, so rapid
    /// shots each stay audible instead of cutting one another off.
    /// </summary>
    public void play_audio_player_shoot()
    {
        _player_shooting_audio_source.PlayOneShot(_player_shooting_audio_clip);
    }

    public void play_audio_mob_killed()
    {
        _mob_killed_audio_source.PlayOneShot(_mob_killed_audio_clip);
    }

    public void play_audio_item_picked_up()
    {
        _item_picked_up_audio_source.PlayOneShot(_item_picked_up_audio_clip);
    }
}
