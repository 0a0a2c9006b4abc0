/*
 * Holds the player's shared state: each mission's status, which answer each mission uses, and the
 * current selection. Start turns saved answer indices into strings, or draws three distinct new
 * ones when none are saved; MainMenuManager and QRReader read and change these fields.
 */
using UnityEngine;
[System.Serializable]
public class UserInfo
{
    public string ID;
    public int[] MissionStatus = new int[3];
}
public class DataCenter : MonoBehaviour
{
    public int[] NumberQuestion;
    public string[] AllAnsMision1 = new string[14];
    public string[] AnsMission = new string[3];
    public FireBaseScript FireBaseScript;
    public UserInfo UserInfo = new UserInfo();
    public int CurrentMissionSelect;
    public bool IsFirstPlay;
    // Start is called before the first frame update
    public void Start()
    {
        FireBaseScript = GetComponent<FireBaseScript>();
        // Zero marks an unassigned slot, since draws never return 0; FireBaseScript's Awake has
        // already loaded the saved indices before this Start runs.
        if (NumberQuestion[0] == 0)
        {
            RandQuestion(0);
            RandQuestion(1);
            RandQuestion(2);
        }
        else
        {
            AnsMission[0] = AllAnsMision1[NumberQuestion[0]];
            AnsMission[1] = AllAnsMision1[NumberQuestion[1]];
            AnsMission[2] = AllAnsMision1[NumberQuestion[2]];
        }
    }
    public void RandQuestion(int number)
    {
        // The upper bound is exclusive, so with 14 answers this picks 1 to 13.
        int Rnd = Random.Range(1, AllAnsMision1.Length);

        while (IsDupNum(Rnd, number))
        {
            Rnd = Random.Range(1, AllAnsMision1.Length);
        }
        NumberQuestion[number] = Rnd;
        AnsMission[number] = AllAnsMision1[NumberQuestion[number]];
    }
    public bool IsDupNum(int rnd, int number)
    {
        for (int i = 0; i < NumberQuestion.Length; i++)
        {
            // The mission's own slot is skipped, so a reroll may return the index it already had.
            if (number != i)
            {
                if (rnd == NumberQuestion[i])
                {
                    return true;
                }
            }
        }
        return false;
    }
}
