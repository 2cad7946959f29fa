/*
 * Blinks a text object by switching its CanvasRenderer alpha between 1 and 0 every interval
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Flashing : MonoBehaviour
{
    [SerializeField]
    private GameObject textObject;

    public float interval;

    private float nextTime;

    private CanvasRenderer canvas;

    // Use this for initialization
    void Start()
    {
        nextTime = Time.time;
        canvas = textObject.GetComponent<CanvasRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time > nextTime)
        {
            float alpha = canvas.GetAlpha();

            if (alpha == 1)
            {
                canvas.SetAlpha(0);
            }
            else
            {
                canvas.SetAlpha(1);
            }
            // Adding to nextTime keeps the blink schedule steady; any alpha other than exactly 1
            // is set back to 1.
            nextTime += interval;
        }
    }
}
