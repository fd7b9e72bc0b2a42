/*
 * Hub component that owns the managers and the shared state, which other classes reach through its
 * public fields. Start adds the UI and helper components and makes the pointer, rotator and camera
 * objects. It then builds the environment, unit, map and level managers and the AI cores for teams
 * 1 and 2, and lays out ccvBasePointLevelCount levels last. Update turns elapsed time into whole
 * seconds, puts the camera on goDeployed, refreshes every unit's map cell and ticks the AI cores
 * in list order. Start must run before Update, because Update reads goDeployed.
 */
using UnityEngine;
using System.Collections;

public class mbvCore : MonoBehaviour
{
    public EnvMain theEnvMain;
    public UnitMain theUnitMain;
    public MapMain theMapMain;
    public BPLMain theBPLMain;

    public AiCore aiCore; // team 1, the player
    public AiCore aiCoreEnemy; // team 2
    public ArrayList arrAiCores = new ArrayList();

    public ArrayList arrBasePoints = new ArrayList();
    public ArrayList arrBasePointLevel = new ArrayList();
    public BasePoint basePoint;
    public BasePointLevel basePointLevel;
    public int ccvBasePointLevelCount = 5;

    public GameObject goDeployed;
    public GameObject goCam;
    public GameObject goPnt_Pointer1a;
    public mbvPointer1 scrPointer1a;
    public GameObject goRtt_Rotater1a;
    public mbvUi scrUi;
    public mbvCoreLib scrCoreLib;

    public long ccvSecond;
    float ccvTime;

    public void Start()
    {
        scrCoreLib = gameObject.AddComponent<mbvCoreLib>();
        scrUi = gameObject.AddComponent<mbvUi>();
        scrUi.scrQuestStatus = gameObject.AddComponent<mbvQuestStatus>();

        goPnt_Pointer1a = new GameObject("Pnt_Pointer1a");
        scrPointer1a = goPnt_Pointer1a.AddComponent<mbvPointer1>();
        goRtt_Rotater1a = new GameObject("Rtt_Rotater1a");
        goRtt_Rotater1a.AddComponent<mbvRotator1>();
        goCam = new GameObject("Cam");

        theEnvMain = new EnvMain(gameObject);
        theUnitMain = new UnitMain(gameObject);
        theMapMain = new MapMain(gameObject);
        theBPLMain = new BPLMain(gameObject);

        aiCore = new AiCore(gameObject, 1, 0, 0, 0, false);
        aiCoreEnemy = new AiCore(gameObject, 2, 0, 0, 180, true);
        arrAiCores.Add(aiCore);
        arrAiCores.Add(aiCoreEnemy);

        // Runs last because laying out levels makes units, and making a unit records its cell
        // through theMapMain.
        theBPLMain.addBasePointLevel(true, ccvBasePointLevelCount, false);
    }

    public void Update()
    {
        // ccvTime keeps the fraction and ccvSecond truncates it: three half-second frames give
        // 1.5, which is second 1.
        ccvTime += Time.deltaTime;
        ccvSecond = (long)ccvTime;

        // the camera follows the deployed vehicle
        goCam.transform.position = goDeployed.transform.position;

        for (int i = 0; i < theUnitMain.arrUnits.Count; i++)
        {
            theMapMain.updateCellPos(theUnitMain.arrUnits[i] as GameObject);
        }
        for (int j = 0; j < arrAiCores.Count; j++)
        {
            (arrAiCores[j] as AiCore).tickAi();
        }
    }

    public void addLog(string _Log)
    {
        Debug.Log(_Log);
    }

    public void setText1(string _Text)
    {
        scrUi.txtText1 = _Text;
    }

    public bool isUnit(GameObject _go)
    {
        return _go.GetComponent<mbvStUnit>() != null;
    }

    public bool isMyTeam(int _TeamId)
    {
        return _TeamId == 1;
    }

    public bool isMyVehicle(GameObject _go)
    {
        // Short-circuits on non-units, so the team and kind are read only when mbvStUnit is
        // present; true only for a team 1 TANK_1.
        return isUnit(_go) && isMyTeam(_go.GetComponent<mbvStUnit>().ccvTeamId)
            && _go.GetComponent<mbvStUnit>().ccvUnitKindId == UnitKinds.TANK_1;
    }

    /// <summary>
    /// Seconds since the mark _sec: a mark taken at second 2 gives 64 - 2 = 62 at second 64.
    /// </summary>
    public long getSecodDif(long _sec)
    {
        return ccvSecond - _sec;
    }

    /// <summary>
    /// Update puts the camera on the deployed vehicle, so this is in effect the distance from that
    /// vehicle as of the last Update.
    /// </summary>
    public float getDistToCamByPos(Vector3 _vecPos)
    {
        return Vector3.Distance(goCam.transform.position, _vecPos);
    }
}
