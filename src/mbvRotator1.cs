/*
 * Marker that, when shown, stores a target and moves onto it once; hiding clears the target.
 */
using UnityEngine;

public class mbvRotator1 : MonoBehaviour
{
    public GameObject goTarget;

    public void showComp(GameObject _goTarget)
    {
        goTarget = _goTarget;
        transform.position = goTarget.transform.position;
        gameObject.SetActive(true);
    }

    public void hideComp()
    {
        goTarget = null;
        gameObject.SetActive(false);
    }
}
