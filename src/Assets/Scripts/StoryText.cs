/*
 * Parses one story table row of at least seven string columns into a page; columns 0, 1, 2 and 5
 * must be integers or int.Parse throws. A sprite name starting with "event_" loads from
 * Common/Events, and any other name loads from Common/Chara.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoryText
{
    public int SerialId;
    public int EventId;
    public int PageId;
    public string EventName;
    public string story;
    public int FacePos;
    public Sprite Sprite;

    public StoryText(List<string> row)
    {
        SerialId = int.Parse(row[0]);
        EventId = int.Parse(row[1]);
        PageId = int.Parse(row[2]);
        EventName = row[3];
        story = row[4];
        FacePos = int.Parse(row[5]);

        if (row[6].StartsWith("event_"))
        {
            Sprite = Resources.Load<Sprite>(string.Format("Common/Events/{0}", row[6]));
        }
        else
        {
            Sprite = Resources.Load<Sprite>(string.Format("Common/Chara/{0}", row[6]));
        }
        
    }
}
