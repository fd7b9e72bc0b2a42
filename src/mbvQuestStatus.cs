/*
 * Quest state; special-game bases burst only once it is STARTED.
 */
using UnityEngine;

public class mbvQuestStatus : MonoBehaviour
{
    public int ccvQuestStatus;
}

public class QuestStatus
{
    public const int STARTED = 1;
}
