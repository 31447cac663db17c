/*
 * Reports whether platform music is playing. It always returns false, so SoundManager never mutes
 * background music for that reason.
 */
using UnityEngine;

public class Util_Platform : MonoBehaviour
{
    public static bool IsMusicPlaying()
    {
        return false;
    }
}
