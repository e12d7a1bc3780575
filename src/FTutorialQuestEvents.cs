/*
 * Stores one click callback and, on OnClickNext, invokes it with "1"; nothing happens if none is
 * set.
 */
using System;
using UnityEngine;

public class FTutorialQuestEvents : MonoBehaviour
{
    private Action<string> _onclick;

    void Start()
    {

    }

    void Update()
    {

    }

    public void SetListener(Action<string> pOnClick)
    {
        _onclick = pOnClick;
    }

    public void OnClickNext()
    {
        if (_onclick != null)
        {
            _onclick("1");
        }
    }
}
