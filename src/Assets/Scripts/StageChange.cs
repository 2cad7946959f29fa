/*
 * Slides one stage panel sideways with an iTween value tween, locks every button while it moves,
 * stores the panel's state in save data and, when sound is on, switches the map music. Both public
 * methods start the tween, whose per-frame callback MovingStage shifts the anchors of the panel
 * picked by the shared movingIndex. A coroutine re-enables the buttons after 0.6 seconds, just
 * after the 0.5 second tween ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util.Sounds;

public class StageChange : MonoBehaviour
{
    public RectTransform[] stage;

    public Button[] Button;

    int movingIndex;

    public void MoveStage(int index)
    {
        for (int i = 0; i < Button.Length; i++) { Button[i].interactable = false; }

        // Set before the tween starts, since MovingStage reads it on every update.
        movingIndex = index;
        iTween.ValueTo(stage[index].gameObject, iTween.Hash("from", 1f, "to", 0f, "time", .5f, "OnUpdateTarget", this.gameObject, "OnUpdate", "MovingStage"));
        StartCoroutine(WaitStageChange());

        // Key index + 1 gets 0 when the panel slides away here and 1 when BackStage brings it
        // back.
        Dictionary<int, int> data = AppData.Instance.SaveData.MapPos;
        data[index + 1] = 0;
        AppData.Instance.SaveData.MapPos = data;
        PlayerPrefs.Save();

        bool se = AppData.Instance.SaveData.SEPlay;

        if (se)
        {
            switch (index + 1)
            {
                case 2:
                    SoundManager.Instance.PlayBGM(BGM.map2);
                    break;

                case 3:
                    SoundManager.Instance.PlayBGM(BGM.map3);
                    break;

                case 4:
                    SoundManager.Instance.PlayBGM(BGM.map4);
                    break;
            }
        }
    }

    public void BackStage(int index)
    {
        for (int i = 0; i < Button.Length; i++) { Button[i].interactable = false; }

        movingIndex = index;
        iTween.ValueTo(stage[index].gameObject, iTween.Hash("from", 0f, "to", 1f, "time", .5f, "OnUpdateTarget", this.gameObject, "OnUpdate", "MovingStage"));
        StartCoroutine(WaitStageChange());

        Dictionary<int, int> data = AppData.Instance.SaveData.MapPos;
        data[index + 1] = 1;
        AppData.Instance.SaveData.MapPos = data;
        PlayerPrefs.Save();

        bool se = AppData.Instance.SaveData.SEPlay;

        if (se)
        {
            // Unlike MoveStage, this switches on index itself, so backing out panel 2 plays map2.
            switch (index)
            {
                case 1:
                    SoundManager.Instance.PlayBGM(BGM.map1);
                    break;

                case 2:
                    SoundManager.Instance.PlayBGM(BGM.map2);
                    break;

                case 3:
                    SoundManager.Instance.PlayBGM(BGM.map3);
                    break;
            }
        }
    }

    private void MovingStage(float value)
    {
        // anchorMax stays one unit past anchorMin to keep full width; value 0.5 gives anchors 0.5
        // to 1.5, with half the panel off to the right.
        stage[movingIndex].anchorMin = new Vector2(value, stage[movingIndex].anchorMin.y);
        stage[movingIndex].anchorMax = new Vector2(value + 1, stage[movingIndex].anchorMax.y);
    }

    private IEnumerator WaitStageChange()
    {
        yield return new WaitForSeconds(0.6f);

        for (int i = 0; i < Button.Length; i++) { Button[i].interactable = true; }
    }
}
