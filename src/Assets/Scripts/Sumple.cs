using UnityEngine;

public class Sumple : MonoBehaviour
{
    public GameObject target;
    // Use this for initialization
    void Start()
    {
        iTween.MoveTo(target, iTween.Hash("position", new Vector3(100, 100, 0), "time", 1, "loopType", "pingPong"));
        iTween.RotateTo(target, iTween.Hash("z", 90, "islocal", true, "loopType", "pingPong"));   //Z軸を90度回転
        iTween.ScaleTo(target, iTween.Hash("x", 3, "y", 3, "loopType", "pingPong"));    //X,Y軸を3倍に拡大縮小
    }

    // Update is called once per frame
    void Update()
    {

    }
}
