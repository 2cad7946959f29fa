using UnityEngine;

public class TransitionClose : MonoBehaviour
{
    /// <summary>
    /// The object hidden on click. It may be this object or any other.
    /// </summary>
    public GameObject myself;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public void OnClick()
    {
        myself.SetActive(false);
    }
}
