/*
 * Turns one row of string fields into an area record by position: index 3 stays text, and the
 * other six go through int.Parse, which throws on non-numeric text.
 */
using System.Collections.Generic;

public class AreaText
{
    public int AreaId;
    public int MapId;
    public int NeedPoint;
    public string AreaName;
    public int PowerID;
    public int Posx;
    public int Posy;

    public AreaText(List<string> row)
    {
        AreaId = int.Parse(row[0]);
        MapId = int.Parse(row[1]);
        NeedPoint = int.Parse(row[2]);
        AreaName = row[3];
        PowerID = int.Parse(row[4]);
        Posx = int.Parse(row[5]);
        Posy = int.Parse(row[6]);     
    }
}
