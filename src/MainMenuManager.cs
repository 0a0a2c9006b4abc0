/*
 * Runs the Mission scene: it chooses the intro or the mission list, shows a sprite per mission
 * status, opens a question panel for a chosen mission, and rerolls questions on reset or renew.
 * Status values are 0 for open, 1 for a correct scan and 2 for a wrong one, as set by QRReader;
 * changes go through the persistent DataCenter and are saved with SetLocalData.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
public class MainMenuManager : MonoBehaviour
{
    private DataCenter dataCenter;
    public GameObject QuestionMission;
    public Image[] StatusImages;
    public Sprite[] StatusSprites;
    public GameObject ResetBtn;
    public GameObject RenewBtn;
    public GameObject[] StartMenu;
    public GameObject Bg;
    public Sprite[] NumberMission;
    public Sprite[] Question;
    public VideoPlayer VideoPlayer;
    // Start is called before the first frame update
    void Start()
    {
        // Found by name on each load, since it persists through DontDestroyOnLoad.
        dataCenter = GameObject.Find("DataCenter").GetComponent<DataCenter>();
        SetStartMenu();
        SetStatus();
    }

    // Update is called once per frame
    void Update()
    {
        if (VideoPlayer.isPrepared)
        {
            Bg.SetActive(false);
        }
        else
        {
            Bg.SetActive(true);
        }
        // Renew appears only when all three missions are correct, Reset when any one failed, and
        // both only while the mission list is shown.
        RenewBtn.SetActive((dataCenter.UserInfo.MissionStatus[0] == 1 &&
            dataCenter.UserInfo.MissionStatus[1] == 1 &&
            dataCenter.UserInfo.MissionStatus[2] == 1) && StartMenu[1].activeSelf);
        ResetBtn.SetActive((dataCenter.UserInfo.MissionStatus[0] == 2 ||
            dataCenter.UserInfo.MissionStatus[1] == 2 ||
            dataCenter.UserInfo.MissionStatus[2] == 2) && StartMenu[1].activeSelf);
    }
    public void SetStatus()
    {
        for (int i = 0; i < StatusImages.Length; i++)
        {
            // The status value picks the sprite, e.g. status 2 shows StatusSprites[2].
            StatusImages[i].sprite = StatusSprites[dataCenter.UserInfo.MissionStatus[i]];
        }
    }
    public void SelectMission(int numberMission)
    {
        // Finished missions, correct or wrong, cannot be reopened.
        if (dataCenter.UserInfo.MissionStatus[numberMission] != 1
            && dataCenter.UserInfo.MissionStatus[numberMission] != 2)
        {
            dataCenter.CurrentMissionSelect = numberMission;
            StartMenu[1].SetActive(false);
            GameObject newGO = Instantiate(QuestionMission);
            newGO.transform.parent = GameObject.Find("Canvas").transform;
            newGO.transform.position = new Vector3(0, 0, 0);
            newGO.transform.localScale = new Vector3(1, 1, 1);
            // Making the panel the last sibling draws it above the rest of the Canvas.
            newGO.transform.SetAsLastSibling();
            // Question sprites follow answer indices: mission 1 with NumberQuestion[1] = 7 shows
            // Question[7].
            newGO.GetComponent<QuestMissionScreen>().Question.sprite = Question[dataCenter.NumberQuestion[dataCenter.CurrentMissionSelect]];
            newGO.GetComponent<QuestMissionScreen>().Number.sprite = NumberMission[dataCenter.CurrentMissionSelect];
        }
    }
    public void SetStartMenu()
    {
        if (dataCenter.IsFirstPlay)
        {
            StartMenu[0].SetActive(true);
            StartMenu[1].SetActive(false);
            // Cleared so that coming back to this scene shows the mission list.
            dataCenter.IsFirstPlay = false;
        }
        else
        {
            StartMenu[0].SetActive(false);
            StartMenu[1].SetActive(true);
        }
    }
    public void StartMisison()
    {
        StartMenu[0].SetActive(false);
        StartMenu[1].SetActive(true);
        dataCenter.IsFirstPlay = false;
    }
    public void ResetMission()
    {
        for (int i = 0; i < dataCenter.UserInfo.MissionStatus.Length; i++)
        {
            if (dataCenter.UserInfo.MissionStatus[i] == 2)
            {
                // The new draw avoids the indices the other missions currently hold.
                dataCenter.RandQuestion(i);
                dataCenter.UserInfo.MissionStatus[i] = 0;
            }
        }
        SetStatus();
        dataCenter.FireBaseScript.SetLocalData();
    }
    public void ReNewMission()
    {
        for (int i = 0; i < dataCenter.UserInfo.MissionStatus.Length; i++)
        {
            // Each reroll also checks slots not yet redrawn: with {5, 9, 2}, slot 0 avoids 9 and
            // 2.
            dataCenter.RandQuestion(i);
            dataCenter.UserInfo.MissionStatus[i] = 0;
        }
        SetStatus();
        dataCenter.FireBaseScript.SetLocalData();
    }
}
