/*
 * Builds one column of ccvSegCount square segments along z, all at segment x 0, each an EnvNode
 * that may carry a treasure hunt or a special game, and turns segment indices into world
 * coordinates.
 */
using UnityEngine;
using System.Collections;

public class EnvMain
{
    public GameObject goCore;

    public int ccvSegWidth = 60; // segments are squares of this width
    public int ccvSegCount = 40;
    public ArrayList arrEnvNodes = new ArrayList();

    public EnvMain(GameObject _goCore)
    {
        goCore = _goCore;
        // segment 0 holds nothing; each other one may hold a treasure hunt or a special game
        for (int i = 0; i < ccvSegCount; i++)
        {
            EnvNode envNode = new EnvNode(0, i);
            if (i > 0)
            {
                // Range(0, 5) gives 0 to 4, so each later segment has one chance in five of each
                // feature, never both.
                int vvRandom = Random.Range(0, 5);
                envNode.isTreasureHuntExist = vvRandom == 0;
                envNode.isSpGame1Exist = vvRandom == 1;
            }
            arrEnvNodes.Add(envNode);
        }
    }

    /// <summary>
    /// Index times width: segment 3 gives 180 at the default width 60, by the same rule on both
    /// axes.
    /// </summary>
    public float getSegCenterPosX(int _SegX)
    {
        return _SegX * ccvSegWidth;
    }

    public float getSegCenterPosZ(int _SegZ)
    {
        return _SegZ * ccvSegWidth;
    }

    /// <summary>
    /// Linear scan that returns null when nothing matches, as for any _SegX other than 0.
    /// </summary>
    public EnvNode getEnvNode(int _SegX, int _SegZ)
    {
        for (int i = 0; i < arrEnvNodes.Count; i++)
        {
            EnvNode envNode = arrEnvNodes[i] as EnvNode;
            if (envNode.ccvSegX == _SegX && envNode.ccvSegZ == _SegZ)
            {
                return envNode;
            }
        }
        return null;
    }
}

public class EnvNode
{
    public int ccvSegX;
    public int ccvSegZ;
    public bool isTreasureHuntExist;
    public bool isSpGame1Exist;

    public EnvNode(int _SegX, int _SegZ)
    {
        ccvSegX = _SegX;
        ccvSegZ = _SegZ;
    }
}
