/*
 * Question panel: holds its two images and opens the QR scan scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class QuestMissionScreen : MonoBehaviour
{
    public Image Question;
    public Image Number;
    public void GotoMission()
    {
        SceneManager.LoadScene("QRScan");
    }

}
