/*
 * Display strings for the player's money, missile counts and text. Each refresh copies one counter
 * from mbvCore's team 1 AiCore, so a string changes only when it is refreshed and enemy counters
 * never reach it. It needs mbvCore on the same object, and goSource holds the deployed vehicle
 * after Start.
 */
using UnityEngine;

public class mbvUi : MonoBehaviour
{
    public mbvQuestStatus scrQuestStatus;
    public GameObject goSource;

    public string txtMoney1;
    public string txtMoney2;
    public string txtMis1Count;
    public string txtMis2Count;
    public string txtMis3Count;
    public string txtText1;

    public void refreshTxtMoney1()
    {
        txtMoney1 = GetComponent<mbvCore>().aiCore.ccvMoney1.ToString();
    }

    public void refreshTxtMoney2()
    {
        txtMoney2 = GetComponent<mbvCore>().aiCore.ccvMoney2.ToString();
    }

    public void refreshTxtMis1Count()
    {
        txtMis1Count = GetComponent<mbvCore>().aiCore.ccvMis1.ToString();
    }

    public void refreshTxtMis2Count()
    {
        txtMis2Count = GetComponent<mbvCore>().aiCore.ccvMis2.ToString();
    }

    public void refreshTxtMis3Count()
    {
        txtMis3Count = GetComponent<mbvCore>().aiCore.ccvMis3.ToString();
    }
}
