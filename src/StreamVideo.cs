using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class StreamVideo : MonoBehaviour {
    public RawImage Image;
    public VideoPlayer _videoPlayer;
    public AudioSource _audioSource;

    // Start is called before the first frame update
    void Start() {
        // Keeps the video playing when the app loses focus.
        Application.runInBackground = true;
        StartPlay();
    }

    IEnumerator SetVideo() {
        // Wait while the object is preparing
        _videoPlayer.Prepare();
        WaitForSeconds waitTime = new WaitForSeconds(1);
        // The break ends the loop after the first one-second wait, so playback starts even if
        // preparation is not done.
        while (!_videoPlayer.isPrepared)
        {
            Debug.Log("Preparing Video");
            // Prepare/Wait for 1 second only
            yield return waitTime;
            // Break out of the while loop after 1 second wait
            break;
        }
        Debug.Log("Done Preparing Video");
        // Assign the Texture from Video to RawImage to be displayed
        Image.texture = _videoPlayer.texture;
        _videoPlayer.Play();
        _audioSource.Play();
    }

    public void StartPlay() {
        StartCoroutine(SetVideo());
    }
}
