/*
 * Runs one team's unit spawning and keeps its money and mission counters, working through the
 * mbvCore component on the core GameObject. The constructor must run first, since it fetches
 * scrCore, which every other method uses. tickAi spawns only for teams that are not the player's:
 * it walks this team's base points and spawns when a point is below capacity and close enough to
 * the camera. Special-game points spawn in bursts while the quest is started; other points spawn
 * one unit per tick, with a cooldown. Every spawn ends in addUnitFromBasePoint, which updates the
 * base point's counters and can start that cooldown.
 */
using UnityEngine;

// better to use class - not monobehaviour;
public class AiCore {
	public GameObject goCore; // << core GameObject

	public GameObject goUnit_Flag1;
	public mbvCore scrCore;

	
	
	public int ccvTeamId;
	public int ccvBaseX;
	public int ccvBaseZ;
	public int ccvAngle; //y-angle - 0:left(blue),180:right
	public bool ccvIsSpawn;
	public int ccvTickCount;

	public int ccvMoney1;
	public int ccvMoney2 = 60;
	
	public int ccvMis1 = 300;
	public int ccvMis2 = 5;
	public int ccvMis3 = 30;

	public int ccvIncMoney = 4;

	public int ccvCost_Land1 = 20;


	// constructor
	public AiCore(GameObject _goCore, int _TeamId, int _BaseX, int _BaseZ, int _Angle, bool _IsSpawn
	)
	{
		goCore = _goCore;
		ccvTeamId = _TeamId;
		ccvBaseX = _BaseX;
		ccvBaseZ = _BaseZ;
		ccvAngle = _Angle;
		ccvIsSpawn = _IsSpawn;
		scrCore = goCore.GetComponent<mbvCore>();
	}

	/// <summary>
	/// Spawns maxUnitCount units at each of this team's points that are first, not special-game and
	/// not yet added. isFirstAdded is set only after the inner loop, so all of them spawn: a
	/// maxUnitCount of 3 gives three units. Every point of this team is then marked, so a second
	/// call adds nothing.
	/// </summary>
	public void addFirsts(){

		for (int i =0;i<scrCore.arrBasePoints.Count;i++){
			BasePoint bp1 = scrCore.arrBasePoints[i] as BasePoint;
			
			for (int j=0;j<bp1.maxUnitCount;j++){
				if (bp1.isFirst == true && bp1.isSpGame1Exist == false  && bp1.isFirstAdded == false){
					if (bp1.ccvTeamId == ccvTeamId){
						addUnitByBasePoint(bp1);
					}
				}
			}

			if (bp1.ccvTeamId == ccvTeamId){
				bp1.isFirstAdded = true;
			}
		}

	}
	
	
	
	

	
	/// <summary>
	/// Ignores the point's team and isFirstAdded: every non-special point of the given level gets
	/// maxUnitCount units, all created with this AiCore's team id.
	/// </summary>
	public void addFirstsByBasePointLevel(int _BasePointLevelId){
		for (int i =0;i<scrCore.arrBasePoints.Count;i++){
			BasePoint bp1 = scrCore.arrBasePoints[i] as BasePoint;
			
			if (bp1.ccvBasePointLevelId == _BasePointLevelId && bp1.isSpGame1Exist == false){
				for (int j=0;j<bp1.maxUnitCount;j++){
					addUnitByBasePoint(bp1);
				}
			}
		}
	}

	
	public void tickAi(){
	

		// Counts every call, including calls for the player's own team.
		ccvTickCount++;

		
		
		if (!scrCore.isMyTeam(ccvTeamId)){

		if (ccvIsSpawn == true) {
		
			for (int i =0;i<scrCore.arrBasePoints.Count;i++){
					BasePoint bp1 = scrCore.arrBasePoints[i] as BasePoint;
					
					if (bp1.isSpawn == true && bp1.ccvTeamId == ccvTeamId && bp1.curUnitCount < bp1.maxUnitCount && isDistanceEnought(bp1)){

						if (bp1.isSpGame1Exist == true){  
							
							if (bp1.isSpGame1Accepted == true){

								// Burst size from the current count: 0–1 gives 8, 2–4 gives 5, 5–7
								// gives 2, 8 or more gives 1. Each later test overrides the one
								// before, so with a count of 3 the result is 5.
								if (scrCore.scrUi.scrQuestStatus.ccvQuestStatus == QuestStatus.STARTED){ 					
									int qty1 = 1;
									if (bp1.curUnitCount <=7){ qty1 = 2; }
									if (bp1.curUnitCount <=4){ qty1 = 5; }
									if (bp1.curUnitCount <=1){ qty1 = 8; }
									for (int j=0;j<qty1;j++){
										addUnitBySpGame(bp1);
									}
								}
							
							}
						
						} else {
							
							// A non-zero tmcTempStop pauses spawning. Once getSecodDif reports
							// more than 60, the stamp is cleared, and spawning resumes on the next
							// tick rather than this one.
							if (bp1.tmcTempStop > 0){
							
								if (scrCore.getSecodDif(bp1.tmcTempStop) > 60){
									bp1.tmcTempStop = 0;
								}
							
							
							
							} else {
						
						
									
									addUnitByBasePoint(bp1);
								
							}
							
							
						}
				}// if bp1
			} // for i

			} // if (spawn)


			// Traps are generated once per level, when the deployed object comes within 35 units
			// of the level's position.
			if (scrCore.basePointLevel.isTrap1Generated == false){
				if (Vector3.Distance(scrCore.basePointLevel.vecPos,scrCore.goDeployed.transform.position) < 35){
						addTrap1Units();
				}
			}

		} // if (isMyTeam)
		
	}






	public void addTrap1Units(){
		
		// The flag is set before the loop, so repeated calls do nothing.
		if (scrCore.basePointLevel.isTrap1Generated == false){
			scrCore.basePointLevel.isTrap1Generated = true;
			
			for (int i=0; i<scrCore.basePointLevel.ccvTrap1Count; i++){
				
				// Random.Range with ints excludes its upper bound. The x offset is therefore 10–13
				// on a random side, and z is 8–14 lower. For example, a level at (50, 100) with
				// draws 12, sign -1 and 10 gives (38, 90).
				float genx = scrCore.basePointLevel.vecPos.x +  Random.Range (10,14) * scrCore.scrCoreLib.getRandomSign();
				float genz = scrCore.basePointLevel.vecPos.z - Random.Range (8,15);
			
				scrCore.theUnitMain.genUnitByTrap(ccvTeamId, UnitTypes.LAND_MOBILE, UnitKinds.TRAP_1, genx, genz, 180, getSignByTeamId());
			}
			
		}
		
		
	}



	/// <summary>
	/// Ordinary points qualify within 100 of the camera. Special-game points need 120, and also a
	/// z-gap under 20 from the deployed object.
	/// </summary>
	private bool isDistanceEnought(BasePoint basePoint){
			bool isRes = false;
		
			if (basePoint.isSpGame1Exist == false){
				if (scrCore.getDistToCamByPos(basePoint.vecPos) <= 100){
						isRes=true;
				}
			}
		

			if (basePoint.isSpGame1Exist == true){
				if (scrCore.getDistToCamByPos(basePoint.vecPos) <= 120){
		
					if (Mathf.Abs(basePoint.vecPos.z - scrCore.goDeployed.transform.position.z) <20) {
						isRes=true;
					}
		
				}
			}
		
		return isRes;
	}


	public void addUnitByBasePoint(BasePoint basePoint){
		// The unit faces this team's ccvAngle at the base point's position.
		GameObject goNew = scrCore.theUnitMain.genUnitByBasePoints(basePoint.ccvBasePointLevelId, basePoint.ccvBasePointId,  ccvTeamId, UnitTypes.LAND_MOBILE, basePoint.ccvUnitKindId, basePoint.vecPos.x, basePoint.vecPos.z, ccvAngle, getSignByAngle());				
		addUnitFromBasePoint(goNew,basePoint);
	}
	
	public void addUnitBySpGame(BasePoint basePoint){
	
		float genX = basePoint.vecPos.x;
	
	
		// Special-game units always face -90, whatever the team angle.
		GameObject goNew = scrCore.theUnitMain.genUnitByBasePoints(basePoint.ccvBasePointLevelId, basePoint.ccvBasePointId,  ccvTeamId, UnitTypes.LAND_MOBILE, basePoint.ccvUnitKindId, genX, basePoint.vecPos.z, -90, getSignByAngle());				
		addUnitFromBasePoint(goNew,basePoint);
	}
	
	public void addUnitsFirstBySpGame1(BasePoint basePoint){
		
		for (int i=0;i<basePoint.maxUnitCount;i++){
			// Places units in a row starting 25 past the deployed object's x, spaced 5 apart: i=0
			// gives +25, i=2 gives +35.
			float genX = scrCore.goDeployed.transform.position.x + 25 + (i*5);
			float genZ = basePoint.vecPos.z;	
			GameObject goNew = scrCore.theUnitMain.genUnitByBasePoints(basePoint.ccvBasePointLevelId, basePoint.ccvBasePointId,  ccvTeamId, UnitTypes.LAND_MOBILE, basePoint.ccvUnitKindId, genX, genZ, -90, getSignByAngle());				
			addUnitFromBasePoint(goNew,basePoint);
		}
	}

	
	/// <summary>
	/// A null unit changes no counter. maxUnitCount is the divisor, so it must be non-zero.
	/// </summary>
	private void addUnitFromBasePoint(GameObject goNew, BasePoint basePoint){
			if (goNew != null){
				basePoint.curUnitCount ++;
				basePoint.genUnitCount ++;
				// Every maxUnitCount-th generated unit stamps tmcTempStop on non-special points.
				// With a maxUnitCount of 4, the 4th and 8th units start the 60-second pause
				// checked in tickAi.
				if ( basePoint.genUnitCount % basePoint.maxUnitCount == 0){
				
					if (basePoint.isSpGame1Exist == false){
						if (basePoint.isSpGame1Accepted == true) {
							scrCore.addLog("BasePoint SPGAME Temp Stopped");					
						}
						basePoint.tmcTempStop = scrCore.ccvSecond;
					}
					
					
				}
			
				// Only the player's team deploys the new unit, and the UI source follows it when
				// it is the player's vehicle.
				if (scrCore.isMyTeam(ccvTeamId)){
					scrCore.theUnitMain.deployUnit(goNew);
					if (scrCore.isMyVehicle(goNew)){
						scrCore.scrUi.goSource = goNew;
					}
				}
			}
	}
	
	
	
	/// <summary>
	/// Team 1 gives -1; every other team gives 1.
	/// </summary>
	public int getSignByTeamId(){
		if (ccvTeamId == 1) { return -1; } 
		return 1;
	}
	
	
	/// <summary>
	/// Only an angle of exactly 180 gives -1.
	/// </summary>
	public int getSignByAngle(){
		if (ccvAngle == 180) { return -1; }
		return 1;
	}
	
	


		
	/// <summary>
	/// Unity's materials property returns per-renderer instances named with " (Instance)", so only
	/// copies of that one material are recoloured.
	/// </summary>
	private void analyzeMaterials(GameObject goSource){
		
		Transform[] list1 = goSource.GetComponentsInChildren<Transform>();
		foreach (Transform transform in list1) {
				var goMesh = transform.gameObject;
				
				if (goMesh.GetComponent<Renderer>() != null) {
				
						foreach (Material theMat in goMesh.GetComponent<Renderer>().materials){
							
								if (theMat.name == "mtColor_Blue (Instance)"){
									theMat.color = getColorByTeamId(ccvTeamId);
								}
							
						}
						
				}
			
		}
		
		
	}
	
	/// <summary>
	/// Team 1 is dark blue; every other id is dark red.
	/// </summary>
	private Color getColorByTeamId(int _TeamId){
		if (_TeamId == 1){
			return new Color(  16f / 255f,   48f / 255f,  154f / 255f, 1);	
		}
	
		return new Color(  154f / 255f,   16f / 255f,  16f / 255f, 1);
	}
	
	
	
	/// <summary>
	/// Gives 0 when no core object is set.
	/// </summary>
	protected long getSec(){
		if (goCore != null){
			return goCore.GetComponent<mbvCore>().ccvSecond;
		}
		return 0;
	}

	/// <summary>
	/// The set, add and dec methods for money and missions refresh UI text only for the player's
	/// team. No bounds are checked, so dec can drive a value below zero.
	/// </summary>
	public void setMoney1(int _value){
		ccvMoney1 = _value;
		if (scrCore.isMyTeam(ccvTeamId) == true){
			scrCore.scrUi.refreshTxtMoney1();
		}
	}
	
	
	public void addMoney1(int _value){
		ccvMoney1 += _value;
		
		if (scrCore.isMyTeam(ccvTeamId) == true){
			scrCore.scrUi.refreshTxtMoney1();
		}
		
	}
	
	public void decMoney1(int _value){
		ccvMoney1 -= _value;
	
		if (scrCore.isMyTeam(ccvTeamId) == true){
			scrCore.scrUi.refreshTxtMoney1();
		}
		
	}
	
	
	
	public void setMoney2(int _value){
		ccvMoney2 = _value;
		
		if (scrCore.isMyTeam(ccvTeamId) == true){
			scrCore.scrUi.refreshTxtMoney2();
		}
		
	}
	
	
	public void addMoney2(int _value){
		ccvMoney2 += _value;
		
		if (scrCore.isMyTeam(ccvTeamId) == true){
			scrCore.scrUi.refreshTxtMoney2();
		}
		
	}
	
	public void decMoney2(int _value){
		ccvMoney2 -= _value;
		
		if (scrCore.isMyTeam(ccvTeamId) == true){
			scrCore.scrUi.refreshTxtMoney2();
		}
		
	}
	
	



	public void setMis1(int _value){
		ccvMis1 = _value;
		
		if (scrCore.isMyTeam(ccvTeamId) == true){
			scrCore.scrUi.refreshTxtMis1Count();
		}
	}
	
	public void addMis1(int _value){
		ccvMis1 += _value;
		
		if (scrCore.isMyTeam(ccvTeamId) == true){
			scrCore.scrUi.refreshTxtMis1Count();
		}
	}
	
	public void decMis1(int _value){
		ccvMis1 -= _value;
		
		if (scrCore.isMyTeam(ccvTeamId) == true){
			scrCore.scrUi.refreshTxtMis1Count();
		}
	}
	
	
	public void setMis2(int _value){
		ccvMis2 = _value;
		
		if (scrCore.isMyTeam(ccvTeamId) == true){
			scrCore.scrUi.refreshTxtMis2Count();
		}
	}
	
	public void addMis2(int _value){
		ccvMis2 += _value;
		
		if (scrCore.isMyTeam(ccvTeamId) == true){
			scrCore.scrUi.refreshTxtMis2Count();
		}
	}
	
	public void decMis2(int _value){
		ccvMis2 -= _value;
		
		if (scrCore.isMyTeam(ccvTeamId) == true){
			scrCore.scrUi.refreshTxtMis2Count();
		}
	}
	
	public void setMis3(int _value){
		ccvMis3 = _value;
		
		if (scrCore.isMyTeam(ccvTeamId) == true){
			scrCore.scrUi.refreshTxtMis3Count();
		}
	}
	
	public void addMis3(int _value){
		ccvMis3 += _value;
		
		if (scrCore.isMyTeam(ccvTeamId) == true){
			scrCore.scrUi.refreshTxtMis3Count();
		}
	}
	
	public void decMis3(int _value){
		ccvMis3 -= _value;
		
		if (scrCore.isMyTeam(ccvTeamId) == true){
			scrCore.scrUi.refreshTxtMis3Count();
		}
	}
	
	
	
	
	
	/// <summary>
	/// Also gives 0 when there is no core object, the same result as a zero difference.
	/// </summary>
	protected long getSecDif(long _sec){
		if (goCore != null){
			return goCore.GetComponent<mbvCore>().ccvSecond - _sec;
		}
		return 0;
	}
	
	
	
	
	/// <summary>
	/// Turns a per-second amount into this frame's share.
	/// </summary>
	protected float wDt(float _Value){
		return _Value * Time.deltaTime;
	}
	
	
	
	
	
	
}
