/*
 * Awake publishes the instance as Instance; ShowLoadingMenu activates LoadingMenu, which must be
 * assigned first.
 */
using UnityEngine;

public class UI_Actions : MonoBehaviour
{
    public static UI_Actions Instance;

    public GameObject LoadingMenu;

    private void Awake()
    {
        Instance = this;
    }

    public void ShowLoadingMenu()
    {
        LoadingMenu.SetActive(true);
    }
}
