/*
 * Gives each subclass one static Instance. The first object to wake claims it, survives scene
 * loads if ShouldDontDestroy is set and runs Initialize, while later copies destroy themselves.
 * Only the owning instance clears Instance and runs DestroyEvent when destroyed.
 */
using UnityEngine;

namespace Util
{
  public abstract class SingletonMonoBehaviour<T> : MonoBehaviour
    where T : SingletonMonoBehaviour<T>
  {
    public static T Instance { get; protected set; } = default;

    [SerializeField, Tooltip("シーンをまたいでも存在させるかどうか")]
    protected bool ShouldDontDestroy = true;

    protected virtual void Awake()
    {
      if (Instance == null) {
        Instance = (T)this;

        if (ShouldDontDestroy) {
          DontDestroyOnLoad(gameObject);
        }

        Initialize();
      } else if (Instance != this) {
        Destroy(gameObject);
      }
    }

    protected virtual void OnDestroy()
    {
      if (Instance == this) {
        Instance = null;
        DestroyEvent();
      }
    }

    protected virtual void Initialize()
    {
    }

    protected virtual void DestroyEvent()
    {
    }
  }
}
