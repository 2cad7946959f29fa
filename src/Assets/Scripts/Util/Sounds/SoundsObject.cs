/*
 * Asset that holds an array of audio clips for reuse.
 */
using UnityEngine;

namespace Util.Sounds
{
  public class SoundsObject : ScriptableObject
  {
    public AudioClip[] Sounds;
  }
}
