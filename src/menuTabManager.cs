/*
 * ChangeTab shows only the tab at the given index; an out-of-range index hides all.
 */
using UnityEngine;

public class menuTabManager : MonoBehaviour
{
    public GameObject[] tabs;

    public void ChangeTab(int tab)
    {
        for (int i = 0; i < tabs.Length; i++)
        {
            tabs[i].SetActive(i == tab);
        }
    }
}
