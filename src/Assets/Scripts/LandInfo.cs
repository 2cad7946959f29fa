/*
 * Reads a two-field row: an integer PowerID, then the land name.
 */
using System.Collections.Generic;

public class LandInfo
{
    public int PowerID;
    public string LandName;

    public LandInfo(List<string> row)
    {
        PowerID = int.Parse(row[0]);
        LandName = row[1];
    }
}
