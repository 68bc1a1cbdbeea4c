/*
 * Exposes parameterless public methods so animation events can call them. They show or hide this
 * object, a chosen GameObject or an Image, switch whether that Image receives raycasts, or load a
 * scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AnimationEventHelper : MonoBehaviour
{
    // Shorthand functions to help with animation events
    public Image ImageComponent;
    public GameObject WantedGameObject;
    public string SceneName;

    public void DisableThis()
    {
        gameObject.SetActive(false);
    }
    public void EnableWantedGameObject()
    {    
        WantedGameObject.SetActive(true);   
    }
    public void DisableWantedGameObject()
    {      
        WantedGameObject.SetActive(false);
    }
    public void DisableImage()
    {
        ImageComponent.enabled = false;
    }
    public void EnableImage()
    {       
        ImageComponent.enabled = true;
    }
    public void DisableImageRaycast()
    {            
        ImageComponent.raycastTarget = false;
    }
    public void EnableImageRaycast()
    {
        ImageComponent.raycastTarget = true;
    }
    public void LoadScene()
    {
        // LoadScene with only a name uses single mode, which unloads the scenes currently open.
        SceneManager.LoadScene(SceneName);
    }
}
