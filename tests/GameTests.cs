/*
 * xUnit tests that each build a fresh core by adding mbvCore and calling Start, then drive it by
 * calling Update themselves, mostly with Time.deltaTime at 1 so that each call is one whole
 * second. They check the layout that Start and addBasePointLevel produce, the lookups on base
 * points and levels, and when bases spawn, burst and place traps. They also check how the player's
 * counters reach the UI, and the map's cells and path search.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in keeps one list of objects for the process, and MapMain reads all of it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Does what the engine would do for a new component: add it, then call Start, which leaves
    /// levels, bases, units and goDeployed in place.
    /// </summary>
    static mbvCore startCore()
    {
        mbvCore scrCore = new GameObject("Core").AddComponent<mbvCore>();
        scrCore.Start();
        return scrCore;
    }

    /// <summary>
    /// Returns the first base of that level and kind that is not a special-game base, or null when
    /// none matches.
    /// </summary>
    static BasePoint findBase(mbvCore _scrCore, int _BasePointLevelId, int _UnitKindId)
    {
        foreach (BasePoint bp in _scrCore.arrBasePoints)
        {
            if (bp.ccvBasePointLevelId == _BasePointLevelId && bp.ccvUnitKindId == _UnitKindId && !bp.isSpGame1Exist)
            {
                return bp;
            }
        }
        return null;
    }

    static int countUnits(mbvCore _scrCore, Predicate<mbvStUnit> _match)
    {
        int count = 0;
        foreach (GameObject goUnit in _scrCore.theUnitMain.arrUnits)
        {
            if (_match(goUnit.GetComponent<mbvStUnit>())) count++;
        }
        return count;
    }

    [Fact]
    public void StartBuildsThePlayersBaseAndFiveLevels()
    {
        mbvCore scrCore = startCore();

        // Start puts the player's base first in arrBasePoints: id 1, level 0, team 1, TANK_1, at x
        // 3, z -40.
        BasePoint playerBase = scrCore.arrBasePoints[0] as BasePoint;
        Assert.Equal(new[] { 1, 0, 1, UnitKinds.TANK_1 },
                     new[] { playerBase.ccvBasePointId, playerBase.ccvBasePointLevelId, playerBase.ccvTeamId, playerBase.ccvUnitKindId });
        Assert.Equal(new Vector3(3, 0, -40), playerBase.vecPos);
        // The deployed vehicle is a team 1 tank from base point 1, and the UI takes it as its
        // source.
        mbvStUnit stDeployed = scrCore.goDeployed.GetComponent<mbvStUnit>();
        Assert.Equal(new[] { 1, UnitKinds.TANK_1, 1 }, new[] { stDeployed.ccvTeamId, stDeployed.ccvUnitKindId, stDeployed.ccvBasePointId });
        Assert.Same(scrCore.goDeployed, scrCore.scrUi.goSource);

        // There are five levels, matching ccvBasePointLevelCount, and the first one is made
        // current.
        Assert.Equal(5, scrCore.arrBasePointLevel.Count);
        Assert.Same(scrCore.arrBasePointLevel[0], scrCore.basePointLevel);
        foreach (BasePointLevel level in scrCore.arrBasePointLevel)
        {
            // On each level the turret stands 9 to one side of x 0 at the level's z, and the heli
            // and drone bases sit 25 lower in z.
            BasePoint turret = findBase(scrCore, level.ccvBasePointLevelId, UnitKinds.TURRET_1);
            Assert.Equal(9, Mathf.Abs(turret.vecPos.x));
            Assert.Equal(level.vecPos.z, turret.vecPos.z);
            Assert.Equal(level.vecPos.z - 25, findBase(scrCore, level.ccvBasePointLevelId, UnitKinds.HELI_1).vecPos.z);
            Assert.Equal(level.vecPos.z - 25, findBase(scrCore, level.ccvBasePointLevelId, UnitKinds.DRONE_1).vecPos.z);
        }
        foreach (BasePoint bp in scrCore.arrBasePoints)
        {
            // Start has already filled every ordinary base up to maxUnitCount, while special-game
            // bases start empty.
            int expected = bp.isSpGame1Exist ? 0 : bp.maxUnitCount;
            Assert.Equal(expected, countUnits(scrCore, st => st.ccvBasePointId == bp.ccvBasePointId && st.ccvTeamId == bp.ccvTeamId));
        }
        // Every unit except the deployed vehicle belongs to team 2 and faces angle 180.
        Assert.Equal(scrCore.theUnitMain.arrUnits.Count - 1, countUnits(scrCore, st => st.ccvTeamId == 2 && st.ccvAngle == 180));
    }

    [Fact]
    public void LevelLayoutSkipsSegmentsAndAddsBasesByLevel()
    {
        mbvCore scrCore = startCore();
        // Flags the four segments after ccvCurSegZ, overriding EnvMain's random draw: +1 treasure
        // hunt, +2 special game, +3 and +4 neither.
        int segZ = scrCore.theBPLMain.ccvCurSegZ;
        bool[,] flags = { { true, false }, { false, true }, { false, false }, { false, false } }; // treasure hunt, special game
        for (int i = 0; i < 4; i++)
        {
            EnvNode envNode = scrCore.theEnvMain.getEnvNode(0, segZ + 1 + i);
            envNode.isTreasureHuntExist = flags[i, 0];
            envNode.isSpGame1Exist = flags[i, 1];
        }

        // Adds two more levels, which take ids 6 and 7 and land on segments +2 and +4.
        scrCore.theBPLMain.addBasePointLevel(false, 2, false);

        BasePointLevel level6 = scrCore.arrBasePointLevel[5] as BasePointLevel;
        BasePointLevel level7 = scrCore.arrBasePointLevel[6] as BasePointLevel;
        Assert.Equal(new[] { 6, segZ + 2, 7, segZ + 4 }, new[] { level6.ccvBasePointLevelId, level6.ccvSegZ, level7.ccvBasePointLevelId, level7.ccvSegZ });

        // Level 6 sits on the special-game segment, so it gets a drone base with maximum 10 at x
        // 60 + 38 = 98 and z 8 past the level's z, with no units yet.
        BasePoint spBase = scrCore.theBPLMain.getBasePointBySpGame1(level6.ccvBasePointLevelId);
        Assert.Equal(new[] { 6, UnitKinds.DRONE_1, 10 }, new[] { spBase.ccvBasePointLevelId, spBase.ccvUnitKindId, spBase.maxUnitCount });
        Assert.Equal(new Vector3(scrCore.theEnvMain.ccvSegWidth + 38, 0, level6.vecPos.z + 8), spBase.vecPos);
        Assert.Equal(0, countUnits(scrCore, st => st.ccvBasePointId == spBase.ccvBasePointId));

        // TANK_1 bases appear only from level 5 on.
        for (int levelId = 1; levelId <= 7; levelId++)
        {
            Assert.Equal(levelId > 4, findBase(scrCore, levelId, UnitKinds.TANK_1) != null);
        }
        // Trap counts for levels 1 to 7 are 0, 2, 2, 2, 3, 3, 4.
        int[] trapCounts = new int[7];
        for (int i = 0; i < 7; i++)
        {
            trapCounts[i] = (scrCore.arrBasePointLevel[i] as BasePointLevel).ccvTrap1Count;
        }
        Assert.Equal(new[] { 0, 2, 2, 2, 3, 3, 4 }, trapCounts);
    }

    [Fact]
    public void LookUpsFindBasePointsLevelsAndUnitCounts()
    {
        mbvCore scrCore = startCore();
        BPLMain theBPLMain = scrCore.theBPLMain;

        // getBasePoint looks up by id: the player's base is id 1, and an unknown id gives null.
        Assert.Same(scrCore.arrBasePoints[0], theBPLMain.getBasePoint(1));
        Assert.Null(theBPLMain.getBasePoint(999));

        // Of the two bases added on level 99, only the drone base with its last flag set counts as
        // a special-game base; before it is added the lookup gives null.
        scrCore.arrBasePoints.Add(new BasePoint(920, 99, 2, UnitKinds.TURRET_1, 25, new Vector3(), false, false, 1, false, false));
        Assert.Null(theBPLMain.getBasePointBySpGame1(99));
        BasePoint spBase = new BasePoint(921, 99, 2, UnitKinds.DRONE_1, 25, new Vector3(), false, true, 10, false, true);
        scrCore.arrBasePoints.Add(spBase);
        Assert.Same(spBase, theBPLMain.getBasePointBySpGame1(99));

        BasePointLevel level3 = scrCore.arrBasePointLevel[2] as BasePointLevel;
        Assert.Same(level3, theBPLMain.getBasePointLevel(3));
        Assert.Null(theBPLMain.getBasePointLevel(99));
        // Both segment coordinates must match, so x 1 with level 3's z finds nothing.
        Assert.Same(level3, theBPLMain.getBasePointLevelBySegs(0, level3.ccvSegZ));
        Assert.Null(theBPLMain.getBasePointLevelBySegs(1, level3.ccvSegZ));

        // On level 3, land-mobile drones count up to the drone base's maximum, and another type id
        // counts 0.
        Assert.Equal(findBase(scrCore, 3, UnitKinds.DRONE_1).maxUnitCount,
                     theBPLMain.getBasePointLevelUnitCount(3, UnitTypes.LAND_MOBILE, UnitKinds.DRONE_1));
        Assert.Equal(0, theBPLMain.getBasePointLevelUnitCount(3, UnitTypes.LAND_MOBILE + 1, UnitKinds.DRONE_1));
    }

    [Fact]
    public void BasesSpawnNearTheCameraAndPauseAfterTheirMaximum()
    {
        mbvCore scrCore = startCore();
        // One second per Update, so ccvSecond counts the calls.
        Time.deltaTime = 1;
        // Two extra team 2 drone bases on level 1, each with maximum 2: one at z -20 near the
        // camera and one at z 61 far from it, which never spawns.
        BasePoint nearBase = new BasePoint(930, 1, 2, UnitKinds.DRONE_1, 25, new Vector3(3, 0, -20), false, true, 2, false, false);
        BasePoint farBase = new BasePoint(931, 1, 2, UnitKinds.DRONE_1, 25, new Vector3(3, 0, 61), false, true, 2, false, false);
        scrCore.arrBasePoints.Add(nearBase);
        scrCore.arrBasePoints.Add(farBase);
        Predicate<mbvStUnit> ofNearBase = st => st.ccvBasePointId == 930;

        // The near base spawns one unit per second: the first at second 1 and the second at second
        // 2, which reaches the maximum.
        scrCore.Update();
        Assert.Equal(1, countUnits(scrCore, ofNearBase));
        scrCore.Update(); // the 2nd unit pauses the base at second 2
        Assert.Equal(2, countUnits(scrCore, ofNearBase));

        // Clearing curUnitCount does not resume the base at once: nothing spawns through second
        // 63, and the third unit comes at second 64, 62 seconds after the pause.
        nearBase.curUnitCount = 0; // as if both were destroyed
        while (scrCore.ccvSecond < 63)
        {
            scrCore.Update();
        }
        Assert.Equal(2, countUnits(scrCore, ofNearBase));
        scrCore.Update();
        Assert.Equal(3, countUnits(scrCore, ofNearBase));
        Assert.Equal(0, countUnits(scrCore, st => st.ccvBasePointId == 931));
    }

    [Fact]
    public void SpecialGameLinesUnitsUpAndBurstsOnlyWhileAcceptedAndStarted()
    {
        mbvCore scrCore = startCore();
        Time.deltaTime = 1;
        BasePoint spBase = new BasePoint(940, 1, 2, UnitKinds.DRONE_1, 25, new Vector3(3, 0, -30), false, true, 20, false, true);
        scrCore.arrBasePoints.Add(spBase);

        // Lines up all 20 units at once along x at the base's z: the first at 3 + 25 = 28 and the
        // third at 38, so 5 apart; curUnitCount becomes 20.
        scrCore.aiCoreEnemy.addUnitsFirstBySpGame1(spBase);
        GameObject goFirst = scrCore.theUnitMain.arrUnits[scrCore.theUnitMain.arrUnits.Count - 20] as GameObject;
        GameObject goThird = scrCore.theUnitMain.arrUnits[scrCore.theUnitMain.arrUnits.Count - 18] as GameObject;
        Assert.Equal(new Vector3(28, 0, -30), goFirst.transform.position);
        Assert.Equal(new Vector3(38, 0, -30), goThird.transform.position);
        Assert.Equal(20, spBase.curUnitCount);

        Predicate<mbvStUnit> ofSpBase = st => st.ccvBasePointId == 940;
        // Pairs of curUnitCount before an Update and the units that Update adds: 0 gives 8, 2
        // gives 5, 5 gives 2, 8 gives 1.
        int[] burstByCount = { 0, 8, 2, 5, 5, 2, 8, 1 };
        // Nothing more spawns while the base is not accepted, or is accepted but the quest has not
        // started, so the count stays at the 20 lined up.
        spBase.curUnitCount = 0;
        scrCore.Update();
        spBase.isSpGame1Accepted = true;
        scrCore.Update();
        Assert.Equal(20, countUnits(scrCore, ofSpBase));

        // With the quest started, each Update bursts a number of units set by curUnitCount.
        scrCore.scrUi.scrQuestStatus.ccvQuestStatus = QuestStatus.STARTED;
        for (int i = 0; i < burstByCount.Length; i += 2)
        {
            int before = countUnits(scrCore, ofSpBase);
            spBase.curUnitCount = burstByCount[i];
            scrCore.Update();
            Assert.Equal(burstByCount[i + 1], countUnits(scrCore, ofSpBase) - before);
        }
    }

    [Fact]
    public void TrapsGoUpOnceNearTheLevelPoint()
    {
        mbvCore scrCore = startCore();
        Time.deltaTime = 1;
        BasePointLevel level2 = scrCore.arrBasePointLevel[1] as BasePointLevel;
        // Makes level 2 current, since traps are placed for the current level.
        scrCore.basePointLevel = level2;
        Predicate<mbvStUnit> isTrap = st => st.ccvUnitKindId == UnitKinds.TRAP_1;

        // No trap appears while the vehicle is at its starting place.
        scrCore.Update();
        Assert.Equal(0, countUnits(scrCore, isTrap));

        // With the vehicle 30 short of level 2's z, two Updates give level 2's two traps in all,
        // not two per Update.
        scrCore.goDeployed.transform.position = new Vector3(0, 0, level2.vecPos.z - 30);
        scrCore.Update();
        scrCore.Update();
        Assert.Equal(2, countUnits(scrCore, isTrap));
        foreach (GameObject goUnit in scrCore.theUnitMain.arrUnits)
        {
            mbvStUnit st = goUnit.GetComponent<mbvStUnit>();
            if (isTrap(st))
            {
                // Traps come from genUnitByTrap: current level, base point 0 and team 2. They
                // stand 10 to 13 from x 0 on either side and 8 to 14 short of the level's z.
                Assert.Equal(new[] { 2, 0, 2 }, new[] { st.ccvBasePointLevelId, st.ccvBasePointId, st.ccvTeamId });
                Assert.InRange(Mathf.Abs(goUnit.transform.position.x), 10, 13);
                Assert.InRange(level2.vecPos.z - goUnit.transform.position.z, 8, 14);
            }
        }
    }

    [Fact]
    public void AddFirstsGivesEachFirstBaseOfItsTeamItsUnitsOnce()
    {
        mbvCore scrCore = startCore();
        // The expected total is the current units plus maxUnitCount for each team 2 base marked
        // first that is not a special-game base; a second call adds nothing.
        int expected = scrCore.theUnitMain.arrUnits.Count;
        foreach (BasePoint bp in scrCore.arrBasePoints)
        {
            if (bp.ccvTeamId == 2 && bp.isFirst && !bp.isSpGame1Exist) expected += bp.maxUnitCount;
        }

        scrCore.aiCoreEnemy.addFirsts();
        Assert.Equal(expected, scrCore.theUnitMain.arrUnits.Count);
        scrCore.aiCoreEnemy.addFirsts();
        Assert.Equal(expected, scrCore.theUnitMain.arrUnits.Count);
    }

    [Fact]
    public void MoneyAndMissilesOfThePlayerShowInTheUi()
    {
        mbvCore scrCore = startCore();
        AiCore aiCore = scrCore.aiCore;
        mbvUi scrUi = scrCore.scrUi;
        // Three changes per counter (set, add, dec), each checked on that counter's string through
        // texts[i / 3]: setMoney1(50) shows 50, adding 7 shows 57, taking 2 shows 55.
        Action[] changes = {
            () => aiCore.setMoney1(50), () => aiCore.addMoney1(7), () => aiCore.decMoney1(2),
            () => aiCore.setMoney2(10), () => aiCore.addMoney2(5), () => aiCore.decMoney2(1),
            () => aiCore.setMis1(3), () => aiCore.addMis1(4), () => aiCore.decMis1(1),
            () => aiCore.setMis2(8), () => aiCore.addMis2(1), () => aiCore.decMis2(2),
            () => aiCore.setMis3(1), () => aiCore.addMis3(2), () => aiCore.decMis3(1) };
        Func<string>[] texts = { () => scrUi.txtMoney1, () => scrUi.txtMoney2, () => scrUi.txtMis1Count,
                                 () => scrUi.txtMis2Count, () => scrUi.txtMis3Count };
        string[] shown = { "50", "57", "55", "10", "15", "14", "3", "7", "6", "8", "9", "7", "1", "3", "2" };
        for (int i = 0; i < changes.Length; i++)
        {
            changes[i]();
            Assert.Equal(shown[i], texts[i / 3]());
        }

        // The UI follows only the player's AiCore: enemy changes leave 55 and 2 on show. The
        // enemy's ccvMis3 reaching 35 after adding 5 means it held 30 after Start.
        scrCore.aiCoreEnemy.setMoney1(99);
        scrCore.aiCoreEnemy.addMis3(5);
        Assert.Equal(new object[] { 99, 35, "55", "2" },
                     new object[] { scrCore.aiCoreEnemy.ccvMoney1, scrCore.aiCoreEnemy.ccvMis3, scrUi.txtMoney1, scrUi.txtMis3Count });

        scrCore.setText1("Mission");
        Assert.Equal("Mission", scrUi.txtText1);
    }

    [Fact]
    public void PointerAndRotatorShowAndHide()
    {
        mbvCore scrCore = startCore();
        BPLMain theBPLMain = scrCore.theBPLMain;
        mbvRotator1 scrRotator1 = scrCore.goRtt_Rotater1a.GetComponent<mbvRotator1>();

        // hidePointer clears activeSelf; showPointer moves the pointer, sets its type and shows
        // it.
        theBPLMain.hidePointer();
        Assert.False(scrCore.goPnt_Pointer1a.activeSelf);
        theBPLMain.showPointer(2, new Vector3(1, 0, 5));
        Assert.True(scrCore.goPnt_Pointer1a.activeSelf);
        Assert.Equal(new Vector3(1, 0, 5), scrCore.goPnt_Pointer1a.transform.position);
        Assert.Equal(2, scrCore.scrPointer1a.ccvPointerType);

        theBPLMain.hideRotator();
        Assert.False(scrCore.goRtt_Rotater1a.activeSelf);
        // showRotator targets the deployed vehicle and copies its position; hiding clears the
        // target.
        theBPLMain.showRotator();
        Assert.True(scrCore.goRtt_Rotater1a.activeSelf);
        Assert.Same(scrCore.goDeployed, scrRotator1.goTarget);
        Assert.Equal(scrCore.goDeployed.transform.position, scrCore.goRtt_Rotater1a.transform.position);
        theBPLMain.hideRotator();
        Assert.Null(scrRotator1.goTarget);
        Assert.False(scrCore.goRtt_Rotater1a.activeSelf);
    }

    [Fact]
    public void UnitCellsFollowTheirPositionTowardZero()
    {
        mbvCore scrCore = startCore();
        // A unit at -2.7, -120.9 lands in cell -2, -120 because the cell is truncated toward zero,
        // where flooring would give -3, -121.
        GameObject goUnit = scrCore.theUnitMain.genUnitByBasePoints(0, 0, 2, UnitTypes.LAND_MOBILE, UnitKinds.TURRET_1, -2.7f, -120.9f, 180, -1);
        mbvStUnit stUnit = goUnit.GetComponent<mbvStUnit>();
        Assert.Equal(new[] { -2, -120 }, new[] { stUnit.ccvCellX, stUnit.ccvCellZ });
        // Cell status is 1 where a unit stands and 0 in the cell next to it.
        Assert.Equal(new[] { 1, 0 }, new[] { scrCore.theMapMain.map_getCellStatus(-2, -120), scrCore.theMapMain.map_getCellStatus(-3, -120) });

        // After a move to 5.5, -121.2, the next Update gives cell 5, -121 and resets the old cell
        // to 0.
        goUnit.transform.position = new Vector3(5.5f, 0, -121.2f);
        scrCore.Update();
        Assert.Equal(new[] { 5, -121 }, new[] { stUnit.ccvCellX, stUnit.ccvCellZ });
        Assert.Equal(0, scrCore.theMapMain.map_getCellStatus(-2, -120));
    }

    [Fact]
    public void ShortestPathGoesAroundUnitsAndFailsWhenWalledIn()
    {
        mbvCore scrCore = startCore();
        MapMain theMapMain = scrCore.theMapMain;
        // A wall of seven units at z -150, from x -3 to 3.
        for (int x = -3; x <= 3; x++)
        {
            scrCore.theUnitMain.genUnitByBasePoints(0, 0, 2, UnitTypes.LAND_MOBILE, UnitKinds.TURRET_1, x, -150, 180, -1);
        }
        // A ring of eight units around the empty cell 10, -170.
        for (int x = 9; x <= 11; x++)
        {
            for (int z = -171; z <= -169; z++)
            {
                if (x != 10 || z != -170) scrCore.theUnitMain.genUnitByBasePoints(0, 0, 2, UnitTypes.LAND_MOBILE, UnitKinds.TURRET_1, x, z, 180, -1);
            }
        }
        // The path search's log goes to stdout here, so capturing stdout lets the test check the
        // genArray lines.
        TextWriter stdout = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            // Going from -155 to -145 on x 0, the wall lies between the two points and the search
            // still succeeds.
            Assert.True(theMapMain.map_ShortestPath_1_FillFullPath(0, -155, 0, -145, 1));
            Assert.Contains("genArray 6", log.ToString());
            Assert.True(theMapMain.map_ShortestPath_1_FillFullPath(0, -155, 0, -150, 1)); // occupied: ends beside it
            Assert.Contains("genArray 1", log.ToString());
            // The ring walls the target in, so the search fails.
            Assert.False(theMapMain.map_ShortestPath_1_FillFullPath(0, -175, 10, -170, 1));
            Assert.True(theMapMain.map_ShortestPath_1_FillFullPath(9, -170, 20, -170, 1)); // first step into the pocket: back out
        }
        finally
        {
            // Restored in finally so that a failing assert does not leave Console redirected for
            // later tests.
            Console.SetOut(stdout);
        }
    }

    [Fact]
    public void SmallRulesOfDistanceBorderAndSigns()
    {
        mbvCore scrCore = startCore();
        MapMain theMapMain = scrCore.theMapMain;
        // calcDistance returns whole numbers: 3, 4 gives 5, and the diagonal 1, 1 gives 1.
        Assert.Equal(new[] { 5, 1 }, new[] { theMapMain.calcDistance(0, 0, 3, 4), theMapMain.calcDistance(0, 0, 1, 1) });
        // Fixed border cases: of these four calls, only the one with 150 and -150 against two
        // zeros is inside.
        Assert.True(theMapMain.map_isCellInSpBorder(0, 0, 150, -150));
        Assert.False(theMapMain.map_isCellInSpBorder(100, 0, 201, 0));
        Assert.False(theMapMain.map_isCellInSpBorder(0, 0, 151, 0));
        Assert.False(theMapMain.map_isCellInSpBorder(0, 100, 0, -51));
        Assert.Equal(new object[] { 3, 2, 1 }, theMapMain.map_ReverseArray(new ArrayList { 1, 2, 3 }).ToArray());
        // The team sign is -1 for team 1 and 1 for team 2; the angle sign is 1 for the player's
        // core at angle 0 and -1 for the enemy's at 180.
        Assert.Equal(new[] { -1, 1, 1, -1 }, new[] { scrCore.aiCore.getSignByTeamId(), scrCore.aiCoreEnemy.getSignByTeamId(),
                                                     scrCore.aiCore.getSignByAngle(), scrCore.aiCoreEnemy.getSignByAngle() });
    }
}
