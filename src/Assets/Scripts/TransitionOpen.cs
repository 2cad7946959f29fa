/*
 * Button handler that activates the assigned target object.
 */
using UnityEngine;

public class TransitionOpen : MonoBehaviour
{
    public Suppression YESButton;
    public GameObject target;

    public void OnClick()
    {
        target.SetActive(true);
    }
}
