/*
 * Each frame, calls UpdateMe on every player in GameManager.instance.playerList whose object is
 * active in the hierarchy. Until Initialize sets the flag, Update returns at once.
 */
using UnityEngine;

public class UpdateManager : MonoBehaviour
{
    public static UpdateManager instance;

    private bool isInitialized;

    /// <summary>
    /// The first instance constructed claims the static instance, and later ones leave it as it is.
    /// </summary>
    public UpdateManager()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void Initialize()
    {
        isInitialized = true;
    }

    private void Update()
    {
        if (!isInitialized)
        {
            return;
        }
        for (int i = 0; i < GameManager.instance.playerList.Count; i++)
        {
            if (GameManager.instance.playerList[i].gameObject.activeInHierarchy)
            {
                GameManager.instance.playerList[i].UpdateMe();
            }
        }
    }
}
