/*
 * Counts mouse presses on this object and sets a MainMgr flag once enough have been made.
 */
using UnityEngine;

public class btnMSettingUra : MonoBehaviour
{
    private MainMgr mainMgr;
    private Player player;

    private int click_cnt;

    void Start()
    {
        mainMgr = FindObjectOfType<MainMgr>();
        player = FindObjectOfType<Player>();
    }

    private void OnMouseDown()
    {
        click_cnt++;
        Debug.Log("click_cnt = " + click_cnt);


        // From the 100th press on, every press writes 1 again.
        if (click_cnt >= 100)
        {
            mainMgr.flag[52] = 1;
        }

    }
}
