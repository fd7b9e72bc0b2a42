/*
 * Lays out the battlefield as a player base followed by enemy base-point levels. Each enemy level
 * sits one or more segments further along Z and holds spawn points whose unit kind and cap depend
 * on the slot number and the level id. Every level and point is appended to lists on the mbvCore
 * component found on the GameObject given to the constructor, and the lookup methods scan those
 * same lists in order. The id counters and the Z segment cursor persist between calls, so a second
 * call to addBasePointLevel continues numbering and placement where the first stopped.
 */
using UnityEngine; 


public class BPLMain
{
    public GameObject goCore;
    public mbvCore scrCore;
    
	/// <summary>
	/// Incremented before each BasePoint is built, so ids start at 1 and keep rising across calls.
	/// </summary>
	int ccvBasePointId = 0;
    public int ccvBasePointLevelId = 0;

    // BasePointLevels
    public int ccvFirstSegX = 0;
    public int ccvFirstSegZ = 0;
    /// <summary>
    /// Segment cursor that advances as levels are added and is never rewound here.
    /// </summary>
    public int ccvCurSegX = 0; // variable
    public int ccvCurSegZ = 0; // variable
    float ccvCurX = 0; // variable
    float ccvCurZ = 0; // variable

    // Last BasePointLevel Destination
    public int ccvLastDest_BasePointLevelId;
    public int ccvLastDest_SegX;
    public int ccvLastDest_SegZ;

    // BasePoint
    public bool isPointerEnable;
    
    int vvTeamId = 1;

    // ==========
    // MAIN CLASS
    // ==========
    public BPLMain(GameObject _goCore)
    {
        goCore = _goCore;
        // Every method dereferences scrCore, so the GameObject must carry an mbvCore component.
        scrCore = goCore.GetComponent<mbvCore>();
        // base point level
        ccvCurSegX = ccvFirstSegX;
        ccvCurSegZ = ccvFirstSegZ;
    }

    /// <summary>
    /// When _isFirst is true, adds the team-1 player base before the loop. It then appends
    /// ppBasePointLevelCount team-2 levels, each followed by its spawn points.
    /// </summary>
    public void addBasePointLevel(bool _isFirst, int ppBasePointLevelCount, bool _isFromSaveData)
    {
        int BasePointTypeId = UnitKinds.TANK_1;
        int BasePointMaxUnitCount = 1;

        // calc vecStartPos
        ccvCurX = scrCore.theEnvMain.getSegCenterPosX(ccvCurSegX);
        ccvCurZ = scrCore.theEnvMain.getSegCenterPosZ(ccvCurSegZ);

        if (_isFirst)
        {
            vvTeamId = 1;
            // The player base gets level id 0 and sits 3 units right of and 40 units behind the
            // segment centre. Its isDefault is true and its isSpawn is false.
            scrCore.basePoint = new BasePoint(++ccvBasePointId, 0, vvTeamId,
                                        BasePointTypeId, 25,
                                        new Vector3(ccvCurX + 3f, 0, ccvCurZ - 40f), true, false, BasePointMaxUnitCount, true, false); 
            scrCore.arrBasePoints.Add(scrCore.basePoint);
            scrCore.aiCore.addFirstsByBasePointLevel(0);
        }

        vvTeamId = 2;
        for (int i = 1; i <= ppBasePointLevelCount; i++)
        {
            // basePointLevel
            ccvBasePointLevelId++;
                
            // calc SegX, SegZ
            ccvCurSegX = 0;
            // Steps one segment forward, then skips a treasure-hunt segment and a segment that
            // directly follows an SpGame1 segment. For example, with the cursor at Z 3, a treasure
            // hunt at Z 4 moves it to Z 5.
            ccvCurSegZ = ccvCurSegZ + 1;
            EnvNode envNode;
            envNode = scrCore.theEnvMain.getEnvNode(ccvCurSegX, ccvCurSegZ);
            if (envNode.isTreasureHuntExist)
            {
                ccvCurSegZ = ccvCurSegZ + 1;
                envNode = scrCore.theEnvMain.getEnvNode(ccvCurSegX, ccvCurSegZ);
            }
            if (isPreviousSegSpGame(ccvCurSegX, ccvCurSegZ))
            {
                ccvCurSegZ = ccvCurSegZ + 1;
                envNode = scrCore.theEnvMain.getEnvNode(ccvCurSegX, ccvCurSegZ);
            }

            // calc ccvCurX, ccvCurZ
            ccvCurX = Random.Range(-5, 5);
            ccvCurZ = scrCore.theEnvMain.getSegCenterPosZ(ccvCurSegZ);

            // The level position keeps only the segment's centre Z; its X is always 0.
            BasePointLevel basePointLevel = new BasePointLevel(ccvBasePointLevelId, ccvCurSegX, ccvCurSegZ,
                                                               new Vector3(0, 0, ccvCurZ));
            scrCore.arrBasePointLevel.Add(basePointLevel);
            // Only the first level ever created becomes the core's current level.
            if (scrCore.basePointLevel == null)
            {
                scrCore.basePointLevel = basePointLevel;
            }

            basePointLevel.ccvTrap1Count = getTrap1Count(ccvBasePointLevelId);

            // basePoints
            int vvSpGame1Index = -1;
            // Slots 1 to 3 always exist, and levels with id above 4 add a tank slot 4. An SpGame1
            // segment adds one more slot, which is always the last. Level 5 with SpGame1 gives 5
            // slots with the special one at 5. Level 2 with SpGame1 gives 4 slots, where slot 4
            // becomes the special drone and no tank is added.
            int vvBasePointArrLen = 3;
            if (basePointLevel.ccvBasePointLevelId > 4)
            {
                vvBasePointArrLen = vvBasePointArrLen + 1;
            }
            if (envNode.isSpGame1Exist)
            {
                vvBasePointArrLen = vvBasePointArrLen + 1;
                vvSpGame1Index = vvBasePointArrLen;
            }
            for (int k = 1; k <= vvBasePointArrLen; k++)
            {
                int vvZPosPlus = -25;
                bool vvIsDefault = false;
                bool vvIsFirst = _isFirst;
                bool vvIsSpGame1Exist = false;
                // This local is passed to the BasePoint's isSpawn parameter; isDefault is always
                // false for enemy points. From level 3 on, every slot spawns.
                if (ccvBasePointLevelId >= 3)
                {
                    vvIsDefault = true;
                }
                // Checked before the k == 1 to 4 cases so the special slot can take the place of
                // the tank slot. It holds 10 drones, placed past the segment width plus 38 in X
                // and 8 ahead in Z.
                if (k == vvSpGame1Index)
                {
                    BasePointTypeId = UnitKinds.DRONE_1;
                    BasePointMaxUnitCount = 10;
                    ccvCurX = scrCore.theEnvMain.ccvSegWidth + 38;
                    vvZPosPlus = 8;
                    vvIsDefault = true;
                    vvIsSpGame1Exist = true;
                }
                else if (k == 1)
                {
                    // Slot 1 always runs first, so its flag X of plus or minus 9 is also reused by
                    // slots 2 to 4. Those slots leave ccvCurX unchanged.
                    BasePointTypeId = UnitKinds.TURRET_1;
                    BasePointMaxUnitCount = 1;
                    ccvCurX = getLevelFlagUnitX(envNode);
                    vvZPosPlus = 0;
                    vvIsFirst = true;
                }
                else if (k == 2)
                {
                    BasePointTypeId = UnitKinds.HELI_1;
                    BasePointMaxUnitCount = getMaxUnitCount_Medium(ccvBasePointLevelId, BasePointTypeId);
                }
                else if (k == 3)
                {
                    BasePointTypeId = UnitKinds.DRONE_1;
                    BasePointMaxUnitCount = getMaxUnitCount_Small(ccvBasePointLevelId, BasePointTypeId);
                }
                else if (k == 4)
                {
                    BasePointTypeId = UnitKinds.TANK_1;
                    BasePointMaxUnitCount = 1;
                }

                // Slots 2 to 4 sit 25 units behind the segment centre; slot 1 sits on it and the
                // special slot sits 8 ahead.
                BasePoint basePoint = new BasePoint(++ccvBasePointId, ccvBasePointLevelId, vvTeamId,
                    BasePointTypeId, 25, 
                    new Vector3(ccvCurX, 0, ccvCurZ + vvZPosPlus) , false, vvIsDefault, BasePointMaxUnitCount, vvIsFirst, vvIsSpGame1Exist);
                scrCore.arrBasePoints.Add(basePoint);
            }

            // The enemy AI is told about the level only after all of that level's points are in
            // arrBasePoints.
            scrCore.aiCoreEnemy.addFirstsByBasePointLevel(ccvBasePointLevelId);
        }
    }

    /// <summary>
    /// Looks at the segment one step back in Z. A missing node counts as no SpGame1.
    /// </summary>
    bool isPreviousSegSpGame(int ppSegX, int ppSegZ)
    {
        EnvNode envNode;

        envNode = scrCore.theEnvMain.getEnvNode(ppSegX, ppSegZ - 1);
        if (envNode != null)
        {
            if (envNode.isSpGame1Exist)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Casts each entry of arrAiCores to AiCore and asks it to add its initial units.
    /// </summary>
    void addBasePointFirsts()
    {
        for (int j = 0; j < scrCore.arrAiCores.Count; j++)
        {
            AiCore aiCore = scrCore.arrAiCores[j] as AiCore;
            aiCore.addFirsts();
        }
    }

    /// <summary>
    /// Returns 2 + floor(level / 2), with level 1 forced to 1 and a cap of 10. Level 4 gives 4, and
    /// level 20 gives 12, which is capped to 10.
    /// </summary>
    int getBasePointLevelCount(int _level)
    {
        int rv;

        rv = 2 + (int)Mathf.Floor(_level / 2f);

        if (_level == 1)
        {
            rv = 1;
        }

        if (rv > 10)
        {
            rv = 10;
        }

        return rv;
    }

    /// <summary>
    /// Level ids up to 1 get 0 traps, 2 to 4 get 2, 5 to 6 get 3, and 7 and above get 4. The checks
    /// run in rising order, so the last passing one wins.
    /// </summary>
    int getTrap1Count(int _BasePointLevelId)
    {
        int rv = 0;
        if (_BasePointLevelId >= 2)
        {
            rv = 2;
        }
        if (_BasePointLevelId >= 5)
        {
            rv = 3;
        }
        if (_BasePointLevelId >= 7)
        {
            rv = 4;
        }
        return rv;
    }

    /// <summary>
    /// Non-helicopter kinds get 0. Helicopter ids 2 get 1, 3 to 5 get 1 or 2, 6 to 7 get 2 or 3,
    /// and 8 and above get 3 or 4. The integer Random.Range excludes its upper bound.
    /// </summary>
    int getMaxUnitCount_Medium(int _BasePointLevelId, int _unitKindId)
    {
        int rv = 0;
        if (_BasePointLevelId >= 2 && _unitKindId == UnitKinds.HELI_1)
        {
            rv = 1;
        }
        if (_BasePointLevelId >= 3 && _unitKindId == UnitKinds.HELI_1)
        {
            rv = 1 + Random.Range(0, 2);
        }
        if (_BasePointLevelId >= 6 && _unitKindId == UnitKinds.HELI_1)
        {
            rv = 2 + Random.Range(0, 2);
        }
        if (_BasePointLevelId >= 8 && _unitKindId == UnitKinds.HELI_1)
        {
            rv = 3 + Random.Range(0, 2);
        }
        return rv;
    }

    /// <summary>
    /// The base value is 13 or 14 for any kind. Drones get 14 to 17 at level ids 3 to 5 and 12 to
    /// 19 from id 6 on.
    /// </summary>
    int getMaxUnitCount_Small(int _BasePointLevelId, int _unitKindId)
    {
        int rv;

        rv = 13 + Random.Range(0, 2);

        if (_BasePointLevelId >= 3 && _unitKindId == UnitKinds.DRONE_1)
        {
            rv = 14 + Random.Range(0, 4);
        }
        if (_BasePointLevelId >= 6 && _unitKindId == UnitKinds.DRONE_1)
        {
            rv = 12 + Random.Range(0, 8);
        }

        Debug.Log("getMaxUnitCount_Small " + "_BasePointLevelId: " + _BasePointLevelId + " rv: " + rv);

        return rv;
    }

    /// <summary>
    /// Random.Range(1, 4) yields 1, 2 or 3, so a one-in-three roll adds one. Level 7 gives 2 + 2 =
    /// 4, or 5 on that roll.
    /// </summary>
    int getEnemyMaxCount(int _level, int _unitKindId)
    {
        int rv = 1;

        rv = 2 + (int)Mathf.Floor(_level / 3f);

        int vvRandom = Random.Range(1, 4);
        if (vvRandom == 1)
        {
            rv++;
        }

        return rv;
    }

    /// <summary>
    /// Returns -9 when the segment has SpGame1, which keeps the flag on the left. Otherwise it
    /// returns -9 or +9 with even odds.
    /// </summary>
    int getLevelFlagUnitX(EnvNode envNode)
    {
        int rv = -9;
        if(envNode.isSpGame1Exist == false)
        {
            int vvVariablePos = Random.Range(1, 3);
            if (vvVariablePos == 1)
            {
                rv = rv * -1;
            }
        }
        
        return rv;
    }

    /// <summary>
    /// Linear scan that returns the first point with the matching id, or null if none matches.
    /// </summary>
    public BasePoint getBasePoint(int _basePointId)
    {
        for (int i = 0; i < scrCore.arrBasePoints.Count; i++)
        {
            if ((scrCore.arrBasePoints[i] as BasePoint).ccvBasePointId == _basePointId)
            {
                return scrCore.arrBasePoints[i] as BasePoint;
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the SpGame1 point of a level, or returns null when that level has none.
    /// </summary>
    public BasePoint getBasePointBySpGame1(int _basePointLevelId)
    {
        for (int i = 0; i < scrCore.arrBasePoints.Count; i++)
        {
            if ((scrCore.arrBasePoints[i] as BasePoint).ccvBasePointLevelId == _basePointLevelId
                && (scrCore.arrBasePoints[i] as BasePoint).isSpGame1Exist)
            {
                return scrCore.arrBasePoints[i] as BasePoint;
            }
        }
        return null;
    }

    public BasePointLevel getBasePointLevel(int _basePointLevelId)
    {
        for (int i = 0; i < scrCore.arrBasePointLevel.Count; i++)
        {
            if ((scrCore.arrBasePointLevel[i] as BasePointLevel).ccvBasePointLevelId == _basePointLevelId)
            {
                return scrCore.arrBasePointLevel[i] as BasePointLevel;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches a level by its segment coordinates rather than by its id.
    /// </summary>
    public BasePointLevel getBasePointLevelBySegs(int _SegX, int _SegZ)
    {
        BasePointLevel basePointLevel;
        for (int i = 0; i < scrCore.arrBasePointLevel.Count; i++)
        {
            basePointLevel = scrCore.arrBasePointLevel[i] as BasePointLevel;
            if (basePointLevel.ccvSegX == _SegX && basePointLevel.ccvSegZ == _SegZ)
            {
                return basePointLevel;
            }
        }
        return null;
    }

    /// <summary>
    /// Counts live units whose level, type and kind ids all match, logging the start and each
    /// match.
    /// </summary>
    public int getBasePointLevelUnitCount(int _basePointLevelId, int _unitTypeId, int _unitKindId)
    {
        scrCore.addLog("BPLMain.getBasePointLevelUnitCount START " + "_basePointLevelId: " + _basePointLevelId + " _unitTypeId: " + _unitTypeId + " _unitKindId: " + _unitKindId);

        int rv = 0;
        GameObject goTemp;
        mbvStUnit stTemp;
        for (int i = 0; i < scrCore.theUnitMain.arrUnits.Count; i++)
        {
            goTemp = scrCore.theUnitMain.arrUnits[i] as GameObject;
            stTemp = goTemp.GetComponent<mbvStUnit>();
            if (stTemp.ccvBasePointLevelId == _basePointLevelId && stTemp.ccvUnitTypeId == _unitTypeId && stTemp.ccvUnitKindId == _unitKindId)
            {
                scrCore.addLog(" -> founded " + stTemp.ccvBasePointLevelId + " " + stTemp.ccvUnitTypeId + " " + stTemp.ccvUnitKindId);
                rv++;
            }
        }
        return rv;
    }

    /// <summary>
    /// Moves the pointer before setting its type, then calls showComp.
    /// </summary>
    public void showPointer(int _PointerType, Vector3 _vecPos)
    {
        scrCore.goPnt_Pointer1a.transform.position = _vecPos;
        scrCore.scrPointer1a.ccvPointerType = _PointerType;
        scrCore.scrPointer1a.showComp();
    }

    /// <summary>
    /// Deactivates the pointer object itself as well as calling its hideComp.
    /// </summary>
    public void hidePointer()
    {
        scrCore.goPnt_Pointer1a.SetActive(false);
        scrCore.scrPointer1a.hideComp();
    }

    public void showRotator()
    {
        // Shows the rotator only while a deployed object exists, passing that object to it.
        if (scrCore.goDeployed)
        {
            mbvRotator1 scrRotator1;
            scrRotator1 = scrCore.goRtt_Rotater1a.GetComponent<mbvRotator1>();
            scrRotator1.showComp(scrCore.goDeployed);            
        }
    }

    public void hideRotator()
    {
        mbvRotator1 scrRotator1;
        scrRotator1 = scrCore.goRtt_Rotater1a.GetComponent<mbvRotator1>();
        scrRotator1.hideComp();
    }
}

/// <summary>
/// One spawn point. The unit counters and the SpGame1 progress flags are left at their defaults by
/// the constructor.
/// </summary>
public class BasePoint
{
    public int ccvBasePointId;
    public int ccvBasePointLevelId;
    public int ccvTeamId;
    public int ccvRadius;
    public int ccvUnitKindId;
    public Vector3 vecPos;
    public bool isDefault;
    public bool isSpawn;
    public bool isFirst;
    public bool isFirstAdded;
    public bool isSpGame1Exist;
    public bool isSpGame1Created;
    public bool isSpGame1Accepted;
    public bool isSpGame1Active;
    public long tmcTempStop;
    public int maxUnitCount;
    public int curUnitCount;
    public int genUnitCount;
    public int desUnitCount;

    public BasePoint(int _BasePointId, int _BasePointLevelId, int _TeamId,
                     int _UnitKindId, int _Radius, Vector3 _vecPos, bool _isDefault, bool _isSpawn,
                     int _maxUnitCount, bool _isFirst, bool _isSpGame1Exist)
	{
		ccvBasePointId = _BasePointId;
		ccvBasePointLevelId = _BasePointLevelId;
		ccvTeamId = _TeamId;
		ccvUnitKindId = _UnitKindId;
		ccvRadius = _Radius;
		vecPos = _vecPos;
		isDefault = _isDefault;
        maxUnitCount = _maxUnitCount;
		isSpawn = _isSpawn;
		isFirst = _isFirst;
        isSpGame1Exist = _isSpGame1Exist;
	}
}

public class BasePointLevel
{
    public int ccvBasePointLevelId;
    public Vector3 vecPos;
    public int ccvSegX;
    public int ccvSegZ;
    public bool isFlagDestroyed;
    public bool isMissionCompleted;

    public bool isTrap1Generated;
    /// <summary>
    /// addBasePointLevel overwrites this default of 2 with getTrap1Count.
    /// </summary>
    public int ccvTrap1Count = 2;

    public BasePointLevel(int _BasePointLevelId, int _SegX, int _SegZ,
                          Vector3 _vecPos)
    {
        ccvBasePointLevelId = _BasePointLevelId;
        ccvSegX = _SegX;
        ccvSegZ = _SegZ;
        vecPos = _vecPos;
    }
}

/// <summary>
/// Holds a grid cell's X and Z coordinates together with a checked flag.
/// </summary>
public class CellChecked
{
    public int cellX;
    public int cellZ;
    public bool isCheck;

    public CellChecked(int _cellX, int _cellZ, bool _isCheck)
    {
        cellX = _cellX;
        cellZ = _cellZ;
        isCheck = _isCheck;
    }
}

public class CellNode
{
    public int x;
    public int z;
}
