/*
 * Shows an advert panel that counts down in unscaled time once enabled: after TimeAdvertDelay it
 * asks UiManager for an interstitial ad, and after TimePnlAdvertHide it deactivates itself and
 * loads any scene set through FncLoadScene via SceneFader. FncHidePnlAdvert closes it early.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdvertLoadingHandler : MonoBehaviour
{

    private string sceneToLoad;

    public float TimeAdvertDelay = 2.0f;

    public float TimePnlAdvertHide = 3.0f;

    private float timerAdvertDelay;

    private float timerPnlAdvertHide;

    /// <summary>
    /// Re-arming both countdowns here means each activation restarts the full sequence.
    /// </summary>
    private void OnEnable()
    {
        timerAdvertDelay = TimeAdvertDelay;

        timerPnlAdvertHide = TimePnlAdvertHide;
    }

    private void Update()
    {
        CustomTimer();
    }

    private void ShowAdvert()
    {
        UiManager.Instance.FncShowAdmobInterstitialAd();
    }

    private void ResumeGame()
    {
        gameObject.SetActive(false);

        // sceneToLoad is never cleared, so later closes reload the same scene unless FncLoadScene
        // replaces it.
        if (sceneToLoad != null)
        {
            Object.FindObjectOfType<SceneFader>().FncLoadScene(sceneToLoad);
        }
        

        if (SceneManager.GetActiveScene().name == "S1_GamePlay")
        {
        }
    }

    public void FncHidePnlAdvert()
    {
        if (gameObject.activeInHierarchy)
        {
            ResumeGame();
        }
    }

    public void FncLoadScene(string scToLoad)
    {
        sceneToLoad = scToLoad;
    }

    /// <summary>
    /// Clamping to 0 disables each branch, so every action fires once per activation; with defaults
    /// the ad shows at 2s and the panel closes at 3s, even when Time.timeScale is 0.
    /// </summary>
    private void CustomTimer()
    {
        if (timerAdvertDelay > 0)
        {
            timerAdvertDelay -= Time.unscaledDeltaTime;

            if (timerAdvertDelay <= 0)
            {
                timerAdvertDelay = 0;

                ShowAdvert();
            }
        }


        if (timerPnlAdvertHide > 0)
        {
            timerPnlAdvertHide -= Time.unscaledDeltaTime;

            if (timerPnlAdvertHide <= 0)
            {
                timerPnlAdvertHide = 0;

                ResumeGame();
            }
        }
    }
}
