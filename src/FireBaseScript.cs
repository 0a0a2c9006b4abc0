/*
 * Saves and restores DataCenter's state in PlayerPrefs and keeps the shared object alive across
 * scenes. Awake loads the saved ID, mission statuses and question indices, or on a first run
 * writes a zeroed state, then opens the Mission scene; other scripts call SetLocalData after each
 * change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FireBaseScript : MonoBehaviour
{
    private DataCenter dataCenter;
    public string id;
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        dataCenter = GetComponent<DataCenter>();
        id = SystemInfo.deviceUniqueIdentifier;
        // GetInt returns 0 for a missing key, so a first launch takes the init branch; only the
        // values 0 and 1 lead anywhere.
        if (PlayerPrefs.GetInt("IsFirstInstall") == 1)
        {
            GetLocalData();
        }
        else if (PlayerPrefs.GetInt("IsFirstInstall") == 0)
        {
            SetinitLocalData();
        }
        SceneManager.LoadScene("Mission");
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.F11))
        {
            // Clearing the flag makes the next launch reinitialize all saved data.
            PlayerPrefs.SetInt("IsFirstInstall", 0);
        }
    }
    public void SetLocalData()
    {
        PlayerPrefs.SetString("ID", dataCenter.UserInfo.ID);
        for (int i = 0; i < dataCenter.UserInfo.MissionStatus.Length; i++)
        {
            PlayerPrefs.SetInt("Mission" + i, dataCenter.UserInfo.MissionStatus[i]);
        }
        PlayerPrefs.SetInt("IsFirstInstall", 1);
        for (int i = 0; i < dataCenter.NumberQuestion.Length; i++)
        {
            PlayerPrefs.SetInt("NumberQuestion" + i, dataCenter.NumberQuestion[i]);
        }
    }
    public void GetLocalData()
    {
        dataCenter.UserInfo.ID = PlayerPrefs.GetString("ID");
        for (int i = 0; i < dataCenter.UserInfo.MissionStatus.Length; i++)
        {
            dataCenter.UserInfo.MissionStatus[i] = PlayerPrefs.GetInt("Mission" + i);
        }
        for (int i = 0; i < dataCenter.NumberQuestion.Length; i++)
        {
            dataCenter.NumberQuestion[i] = PlayerPrefs.GetInt("NumberQuestion" + i);
        }
    }
    public void SetinitLocalData()
    {
        dataCenter.UserInfo.ID = id;
        for (int i = 0; i < dataCenter.UserInfo.MissionStatus.Length; i++)
        {
            dataCenter.UserInfo.MissionStatus[i] = 0;
        }
        for (int i = 0; i < dataCenter.NumberQuestion.Length; i++)
        {
            // Zeroed indices make DataCenter.Start draw new questions; those are saved only when a
            // later SetLocalData call runs.
            dataCenter.NumberQuestion[i] = 0;
        }
        SetLocalData();
    }
}
