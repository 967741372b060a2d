using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : Singleton<SceneLoader>
{
    public float PreviousLoadingWaitTime;

    //Loads the scene with the given build index behind the loading screen
    public void LoadScene(int sceneId)
    {
        // If we're trying to load the current scene, stop here. - Unity gets angry otherwise.
        if (SceneManager.GetActiveScene().buildIndex == sceneId)
            return;

        // Show returns how long to wait before loading starts, and that value is kept as
        // PreviousLoadingWaitTime for other code to read.
        PreviousLoadingWaitTime = LoadingUiHandler.Instance.Show();

        StartCoroutine(LoadSceneWait(sceneId, PreviousLoadingWaitTime));
    }

    public void LoadScene(Constants.Scenes scene) => LoadScene((int) scene);

    private IEnumerator LoadSceneWait(int sceneId, float waitTime)
    {
        //having to wait a bit for the last frame to render otherwise the sceneId will still be for the menu
        yield return new WaitForSecondsRealtime(waitTime);

        AsyncOperation scene = SceneManager.LoadSceneAsync(sceneId, LoadSceneMode.Single);

        while (!scene.isDone)
        {
            // This was less dumb before WebGL builds
            for (int i = 0; i < 60; i++)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        // Old scene assets are freed only after the new scene has finished loading.
        UnityEngine.Resources.UnloadUnusedAssets();

        EventManager.TriggerEvent(EventManager.Events.SceneLoaded);

        LoadingUiHandler.Instance.Hide();
    }
}
