/*
 * Asks about Google sign-in. Retry hides the panel and reruns LoginScene's login, while declining
 * hides it and loads TownScene without linking an account.
 */
using UnityEngine;

public class LinkAccountPanel : FFMonoBehaviour {

    public void SetActive(bool active)
    {
        this.gameObject.SetActive(active);
    }
    
    public void ReloginGoogle()
    {
        this.gameObject.SetActive(false);
        
        LoginScene.Instance.ProcessLogIn();
    }
    
    public void NologinGoogle()
    {
        this.gameObject.SetActive(false);
        	ResourceManager.Instance.ClonePrefab("Loading", Vector3.zero);
		Loading.Instance.loadingScene = "TownScene";
    }
}
