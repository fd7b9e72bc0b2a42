// Plays the engine's part: makes the core object, starts it, then runs two frames a second
// while the player drives the deployed vehicle forward along z.
using UnityEngine;

public class Program
{
    public static void Main(string[] _args)
    {
        // Play length in seconds from the first argument, 60 if none; a non-numeric argument makes
        // int.Parse throw.
        int seconds = _args.Length > 0 ? int.Parse(_args[0]) : 60;

        GameObject goCore = new GameObject("Core");
        mbvCore scrCore = goCore.AddComponent<mbvCore>();
        scrCore.Start();

        // Two half-second frames per second, so ccvSecond ends equal to seconds: 60 gives 120
        // frames, and 120 × 0.5 = 60.0 is exact in float.
        for (int frame = 0; frame < seconds * 2; frame++)
        {
            Time.deltaTime = 0.5f;
            Vector3 vecPos = scrCore.goDeployed.transform.position;
            // Moving the vehicle before Update lets Update put the camera on this frame's
            // position.
            scrCore.goDeployed.transform.position = new Vector3(vecPos.x, vecPos.y, vecPos.z + 1);
            scrCore.Update();
        }

        // Indexed by team id, so slot 0 stays unused and only ids 0 to 2 fit.
        int[] unitCounts = new int[3];
        foreach (GameObject goUnit in scrCore.theUnitMain.arrUnits)
        {
            unitCounts[goUnit.GetComponent<mbvStUnit>().ccvTeamId]++;
        }
        Vector3 vecDeployed = scrCore.goDeployed.transform.position;
        Debug.Log("seconds played: " + scrCore.ccvSecond);
        Debug.Log("base point levels: " + scrCore.arrBasePointLevel.Count);
        Debug.Log("base points: " + scrCore.arrBasePoints.Count);
        Debug.Log("units of team 1: " + unitCounts[1]);
        Debug.Log("units of team 2: " + unitCounts[2]);
        Debug.Log("deployed vehicle at: " + vecDeployed.x + ", " + vecDeployed.y + ", " + vecDeployed.z);
    }
}
