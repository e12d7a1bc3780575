using UnityEngine;

/// <summary>
/// Board slot that records its side, position, support role and occupancy.
/// </summary>
public class _BattleMSlot : MonoBehaviour
{
    public int whichside;
    public int slot;
    public bool isSupport;
    [System.NonSerialized]
    public bool isEmpty = true;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
