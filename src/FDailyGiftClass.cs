/*
 * Shows one day of a daily gift run: an icon, an amount printed as "x" plus the number (2.5 gives
 * "x2.5"), a "DAY n" label, and a tick whose visibility marks the day as claimed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class FDailyGiftClass : MonoBehaviour
{
    public Image icon;
    public TextMeshProUGUI textAmount;
    public TextMeshProUGUI textDay;
    public Image tick;

    public void mStart()
    {
        textAmount.text = "0";
    }
    public void SetIcon(Sprite psp)
    {
        icon.sprite = psp;
    }
    public void SetAmount(float am)
    {
        textAmount.text = "x" + am;
    }
    public void SetDay(int am)
    {
        textDay.text = "DAY " + am;
    }
    public void SetAsDone()
    {
        tick.gameObject.SetActive(true);
    }
    public void SetAsDoneAnimated()
    {
        tick.gameObject.SetActive(true);
        // Pulses the tick to double size over 0.5 s and back over another 0.5 s, then pins the
        // scale at exactly 1.
        tick.transform.DOScale(2f, 0.5f).OnComplete(() =>
        {
            tick.transform.DOScale(1f, 0.5f).OnComplete(()=>{
                tick.transform.localScale = new Vector3(1f,1f,1f);
            });
        });
    }
    public void SetAsUnDone()
    {
        tick.gameObject.SetActive(false);
    }
}
