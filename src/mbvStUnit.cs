/*
 * Unit data written by UnitMain on creation; MapMain keeps ccvCellX and ccvCellZ current.
 */
using UnityEngine;

public class mbvStUnit : MonoBehaviour
{
    public int ccvTeamId;
    public int ccvBasePointLevelId;
    public int ccvBasePointId;
    public int ccvUnitTypeId;
    public int ccvUnitKindId;
    public int ccvAngle;
    public int ccvSign;
    public int ccvCellX;
    public int ccvCellZ;
}
