/*
 * Tracks tutorial tasks in two lists, loaded once through UpdateData; the current task is the
 * first remaining entry, or "0" when none remain.
 */
using System.Collections.Generic;

public class FTutorialProgress
{
    public bool hasDataApplied = false;

    List<string> listtasks = new List<string>();
    List<string> listTaskOther = new List<string>();

    public FTutorialProgress()
    {

    }

    public void UpdateData(List<string> pData, List<string> ls2)
    {
        // Only the first call applies; later calls return, even when that call passed nulls.
        if (hasDataApplied)
        {
            return;
        }

        if (pData != null)
        {
            listtasks.Clear();
            // The caller's list itself is kept, not a copy, so RemoveTask also changes that list.
            listtasks = pData;
        }

        if (ls2 != null)
        {
            listTaskOther.Clear();
            listTaskOther = ls2;
        }

        hasDataApplied = true;
    }

    public void RemoveTask(string pTask)
    {
        listtasks.Remove(pTask);
    }

    public void RemoveTaskOther(string pTask)
    {
        listTaskOther.Remove(pTask);
    }

    public string GetCurrentTask()
    {
        if (listtasks.Count <= 0)
        {
            return "0";
        }

        return listtasks[0];
    }

    public bool GetContainsTask(string pString)
    {
        if (listTaskOther.Contains(pString))
        {
            return true;
        }

        return false;
    }
}
