/*
 * Shows the first camera's feed on a RawImage and tries to decode a QR code from each frame. The
 * first decoded text is compared with the selected mission's answer, setting that status to 1 on a
 * match or 2 otherwise; the state is then saved and the Mission scene reloaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ZXing;

public class QRReader : MonoBehaviour
{

    public bool camAvailable;
    private WebCamTexture backCam;
    private DataCenter dataCenter;
    public GameObject WarningScreen;
    public RawImage Background;
    public AspectRatioFitter Fit;

    private Result result = null;
    private BarcodeReader barcodeReader = new BarcodeReader();
    private void Start()
    {
        dataCenter = GameObject.Find("DataCenter").GetComponent<DataCenter>();
        WarningScreen.SetActive(false);
        WebCamDevice[] devices = WebCamTexture.devices;

        // Without a camera, Update returns at once and only the back button works.
        if (devices.Length == 0)
        {
            Debug.Log("No Camera Detected");
            camAvailable = false;
            return;
        }

        // Requests half the screen size; the device may deliver another resolution.
        backCam = new WebCamTexture(devices[0].name, Screen.width / 2, Screen.height / 2);

        if (backCam == null)
        {
            Debug.Log("Unable to Find Back Camera");
            return;
        }

        backCam.Play();
        camAvailable = true;
        // Limiting decoding to QR codes, without rotation or extra effort, keeps the per-frame
        // decode cheaper.
        barcodeReader.PossibleFormats = new List<BarcodeFormat>();
        barcodeReader.PossibleFormats.Add(BarcodeFormat.QR_CODE);
        barcodeReader.AutoRotate = false;
        barcodeReader.TryHarder = false;
    }
    void Update()
    {
        if (!camAvailable)
        {
            return;
        }
        Background.texture = backCam;
        // A 640x480 feed gives 1.33, so the fitter keeps the image unstretched.
        float ratio = (float)backCam.width / backCam.height;
        Fit.aspectRatio = ratio;

        float ScaleY = backCam.videoVerticallyMirrored ? -1f : 1f;
        Background.rectTransform.localScale = new Vector3(1f, ScaleY, 1f);

        // Counter-rotates the image, e.g. a feed at 90 degrees is turned by -90.
        int orient = -backCam.videoRotationAngle;
        Background.rectTransform.localEulerAngles = new Vector3(0, 0, orient);
        if (backCam.isPlaying)
        {
            try
            {
                result = barcodeReader.Decode(backCam.GetPixels32(), backCam.width, backCam.height);
                // A selection of 3 skips grading.
                if (result != null && dataCenter.CurrentMissionSelect != 3)
                {
                    // Exact string match; any other QR text marks the mission as failed.
                    if (dataCenter.AnsMission[dataCenter.CurrentMissionSelect] == result.Text)
                    {
                        dataCenter.UserInfo.MissionStatus[dataCenter.CurrentMissionSelect] = 1;
                    }
                    else
                    {
                        dataCenter.UserInfo.MissionStatus[dataCenter.CurrentMissionSelect] = 2;
                    }
                    dataCenter.FireBaseScript.SetLocalData();
                    // The camera is stopped before the scene change so it does not keep running.
                    backCam.Stop();
                    SceneManager.LoadScene("Mission");
                }

            }
            catch (Exception) { }
        }
    }

    public void CloseWarning()
    {
        WarningScreen.SetActive(false);
    }

    public void BacktoMission()
    {
        if (backCam != null)
        {
            backCam.Stop();
        }
        SceneManager.LoadScene("Mission");
    }
}
