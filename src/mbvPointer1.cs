/*
 * Marker that is shown or hidden by toggling its object; BPLMain sets ccvPointerType.
 */
using UnityEngine;

public class mbvPointer1 : MonoBehaviour
{
    public int ccvPointerType;

    public void showComp()
    {
        gameObject.SetActive(true);
    }

    public void hideComp()
    {
        gameObject.SetActive(false);
    }
}
