/*
 * Creates unit game objects and keeps them in arrUnits, the list that mbvCore.Update walks each
 * frame. Each carries an mbvStUnit holding its team, level, base point, type, kind, angle and
 * sign. The constructor reads mbvCore from the core object. A new unit stands at y 0, and its map
 * cell is recorded at once.
 */
using UnityEngine;
using System.Collections;

public class UnitMain
{
    public GameObject goCore;
    public mbvCore scrCore;

    public ArrayList arrUnits = new ArrayList();

    public UnitMain(GameObject _goCore)
    {
        goCore = _goCore;
        scrCore = goCore.GetComponent<mbvCore>();
    }

    public GameObject genUnitByBasePoints(int _BasePointLevelId, int _BasePointId, int _TeamId, int _UnitTypeId,
                                          int _UnitKindId, float _x, float _z, int _Angle, int _Sign)
    {
        GameObject goUnit = new GameObject("Unit");
        goUnit.transform.position = new Vector3(_x, 0, _z);

        mbvStUnit stUnit = goUnit.AddComponent<mbvStUnit>();
        stUnit.ccvTeamId = _TeamId;
        stUnit.ccvBasePointLevelId = _BasePointLevelId;
        stUnit.ccvBasePointId = _BasePointId;
        stUnit.ccvUnitTypeId = _UnitTypeId;
        stUnit.ccvUnitKindId = _UnitKindId;
        stUnit.ccvAngle = _Angle;
        stUnit.ccvSign = _Sign;

        scrCore.theMapMain.updateCellPos(goUnit);
        arrUnits.Add(goUnit);
        return goUnit;
    }

    public GameObject genUnitByTrap(int _TeamId, int _UnitTypeId, int _UnitKindId, float _x, float _z, int _Angle, int _Sign)
    {
        // A trap gets the current level's id and base point id 0.
        return genUnitByBasePoints(scrCore.basePointLevel.ccvBasePointLevelId, 0, _TeamId, _UnitTypeId,
                                   _UnitKindId, _x, _z, _Angle, _Sign);
    }

    public void deployUnit(GameObject _goUnit)
    {
        // Only the field changes; the next Update moves the camera onto this unit.
        scrCore.goDeployed = _goUnit;
    }
}
