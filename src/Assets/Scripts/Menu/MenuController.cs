/*
 * Keeps one menu object across scene changes, fades a full-screen black image in before loading a
 * scene by build index and out afterwards, and shows the money display only in the map and harvest
 * scenes. Start subscribes two scene-change handlers, and reaching the title scene destroys this
 * object and unsubscribes both. The fade runs through iTween callbacks named by string: SetValue
 * sets the alpha, LoadScene runs at full black and starts the fade-out, and CompleteFade hides the
 * image.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Util;
using Util.Sounds;

public class MenuController : SingletonMonoBehaviour<MenuController>
{
    private string nextSceneName;
    public MoneyController MoneyController;

    public Image fade;
    private float alpha;
    public Timer timer;

    private void Start()
    {
        SceneManager.activeSceneChanged += OnActiveSceneChanged;
        SceneManager.activeSceneChanged += MoneyOnActiveSceneChanged;
        fade.enabled = false;

        AdManager.ShowBanner(AdManager.BannerPosition.Bottom);
    }

    private void OnActiveSceneChanged(Scene prevScene, Scene nextScene)
    {
        nextSceneName = nextScene.name;
        // Unsubscribing here stops the static event from calling into this object after it is
        // destroyed.
        if(nextSceneName == "title")
        {
            Destroy(gameObject);
            SceneManager.activeSceneChanged -= OnActiveSceneChanged;
            SceneManager.activeSceneChanged -= MoneyOnActiveSceneChanged;
        }
    }

    private void MoneyOnActiveSceneChanged(Scene prevScene, Scene nextScene)
    {
        nextSceneName = nextScene.name;
        if(nextSceneName == "map" ||
           nextSceneName == "harvest")
        {
            MoneyController.gameObject.SetActive(true);
        }
        else
        {
            MoneyController.gameObject.SetActive(false);
        }
    }

    public void MapOnClick(int i)
    {
        var sceneName = GetSceneName(i);
        // Example: i = 2 gives "map", so the click does nothing while the map scene is active and
        // otherwise starts the fade-in.
        if(SceneManager.GetActiveScene().name != sceneName)
        {
            StartFadeIn(i);
        }
    }

    /// <summary>
    /// iTween calls this by name when the fade-in reaches 1, so the scene swaps behind a fully
    /// black screen.
    /// </summary>
    private void LoadScene(int i)
    {
        SceneManager.LoadScene(i);
        StartFadeOut();
    }

    private string GetSceneName(int i)
    {
        string sceneName = string.Empty;
        switch(i)
        {
            case 0:
                sceneName = "title";
            break;

            case 1:
                sceneName = "harvest";
            break;

            case 2:
                sceneName = "map";
            break;

            case 3:
                sceneName = "others";
            break;
            
            case 4:
                sceneName = "List";
            break;
            
            case 5:
                sceneName = "archive";
            break;
        }
        return sceneName;
    }

    private void StartFadeIn(int i)
    {
        fade.enabled = true;
        // iTween looks up SetValue and LoadScene by these strings on this object, so renaming
        // either breaks the fade without a compile error; oncompleteparams passes i on to
        // LoadScene.
        iTween.ValueTo(fade.gameObject, iTween.Hash(
            "from", 0f,
            "to", 1f,
            "time", 0.3f,
            "onupdate", "SetValue",
            "onUpdateTarget", gameObject,
            "oncomplete", "LoadScene",
            "oncompleteparams", i,
            "oncompletetarget", gameObject));
    }

    private void StartFadeOut()
    {
        iTween.ValueTo(fade.gameObject, iTween.Hash(
            "from", 1f,
            "to", 0f,
            "time", 0.3f,
            "onupdate", "SetValue",
            "onUpdateTarget", gameObject,
            "oncomplete", "CompleteFade",
            "oncompletetarget", gameObject));
    }

    private void CompleteFade()
    {
        fade.enabled = false;
    }
    
    private void SetValue(float alpha)
    {
        fade.color = new Color(0f, 0f, 0f, alpha);
    }

    public void ButtonClick()
    {
        SoundManager.Instance.PlaySE(SE.ok, false, 0.0f, true);
    }

    public void Fever()
	{
        // Sets the timer's start time to the earliest DateTime value.
        timer.starttime = System.DateTime.MinValue;
		
	}

}
