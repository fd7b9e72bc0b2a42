using UnityEngine;

public class mbvCoreLib : MonoBehaviour
{
    // -1 or 1, each half the time
    public int getRandomSign()
    {
        if (Random.Range(0, 2) == 0)
        {
            return -1;
        }
        return 1;
    }
}
