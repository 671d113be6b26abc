/*
 * Declares a MonoBehaviour with no members, so it adds no behavior.
 */
using UnityEngine;

public class PlayAudio : MonoBehaviour
{
}
