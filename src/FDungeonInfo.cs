/*
 * Shows fixed info message boxes on passCanvas explaining ore, shards and the level display, one
 * per handler, each with no callback on close.
 */
using UnityEngine;

public class FDungeonInfo : MonoBehaviour
{

    public GameObject passCanvas;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ShowInfoOre()
    {
        FMessageBox.mb.Show_MessageBoxInfo("Ore", "Ore is used to enhance cards and for other upgrades", passCanvas, null);
    }

    public void ShowInfoShard()
    {
        FMessageBox.mb.Show_MessageBoxInfo("Shards", "Shards are used to upgrade armory and mines", passCanvas, null);
    }

    public void ShowInfoLevel()
    {
        FMessageBox.mb.Show_MessageBoxInfo("Level", "Shows current level you are and xp needed for the next level", passCanvas, null);
    }


}
