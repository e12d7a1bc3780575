using UnityEngine;

/// <summary>
/// Holds at most one card; isEmpty mirrors whether a card is set.
/// </summary>
public class FDungeonBattleSlot : MonoBehaviour
{
    public int num;
    FDungeonPlayer player;
    public bool isEmpty = true;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Passing null marks the slot empty, so the battle can refill it.
    /// </summary>
    public void SetPlayer(FDungeonPlayer pPlayer)
    {
        player = pPlayer;
        if(pPlayer == null)
        {
            isEmpty = true;
        }else
        {
            isEmpty = false;
        }
    }

    public FDungeonPlayer getPlayer()
    {
        return player;
    }
}
