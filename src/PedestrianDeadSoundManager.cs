/*
 * On start, plays one random clip from PainSounds at a random volume between 0.5 and 1.
 */
using UnityEngine;

[RequireComponent (typeof(AudioSource))]
public class PedestrianDeadSoundManager : MonoBehaviour
{
    public AudioClip[] PainSounds = null;

    void Start()
    {
        if (PainSounds == null || PainSounds.Length < 1)
        {
            Debug.LogError("PedestrianDeadSoundManager: sounds are not set properly!");
        }

        // The integer Random.Range excludes its upper bound, so the index runs from 0 to Length-1.
        audio.PlayOneShot(PainSounds[Random.Range(0, PainSounds.Length)], Random.Range(0.5f, 1f));
    }
}
