/*
 * Reads a three-field row by position, with MapId before AreaId in the row.
 */
using System.Collections.Generic;

public class BossInfo
{
    public int AreaId;
    public int MapId;
    public int ImageId;
    public BossInfo(List<string> row)
    {
        MapId = int.Parse(row[0]);
        AreaId = int.Parse(row[1]);
        ImageId = int.Parse(row[2]);
    }
}
