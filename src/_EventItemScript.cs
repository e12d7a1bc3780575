/*
 * Shows one event entry with a name, an icon and a countdown, and opens the event's scene when
 * chosen. SetUp supplies the data and starts the countdown. Update then calls CountD about once a
 * second, which lowers timeleft by one and shows either the remaining time or Event Ended.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class _EventItemScript : MonoBehaviour
{

    TimeHelper tm;
    long timeleft = 0;
    public TextMeshProUGUI textTime;
    public TextMeshProUGUI textName;
    bool isSet = false;
    public Image icon;

    SwitchScene switchScene;


    // Start is called before the first frame update
    void Start()
    {
        tm = new TimeHelper();
        switchScene = this.GetComponent<SwitchScene>();
    }

    string event_id = "none";
    float time;
    // Update is called once per frame
    void Update()
    {

        if (!isSet)
        {
            return;
        }

        // time starts at 0, so the first tick can fire on the first frame after SetUp; later ticks
        // are at least one second apart.
        if (Time.time >= time + 1.0f)
        {
            time = Time.time;
            this.CountD();
        }

    }


    void CountD()
    {
        // timeleft counts ticks; for example, a value of 3 shows Event Ended on the third tick and
        // then stays at 0.
        timeleft -= 1;
        if (timeleft <= 0)
        {
            timeleft = 0;
            this.textTime.text = "Event Ended";
        }
        else
        {
            this.textTime.text = "" + tm.GetTimeLeft(timeleft);
        }
    }

    public void GoEventScene()
    {
        // Maps the event id from SetUp to a scene. Unmatched ids, including the default none, do
        // nothing.
        if (this.event_id.Equals("battle_royal"))
        {
            this.switchScene.OpenScene("sceneEventBattleRoyal");
        }
        else if (this.event_id.Equals("raid"))
        {
            this.switchScene.OpenScene("sceneEventRaidHome");
        }
        else if (this.event_id.Equals("cot"))
        {
            this.switchScene.OpenScene("sceneEventCot");
        }
        else if (this.event_id.Equals("ev_lunar"))
        {
            this.switchScene.OpenScene("sceneLunarmoon");
        }
    }

    public void SetUp(string pName,long ptime,string pEvenId,Sprite pSp)
    {
        this.icon.sprite = pSp;
        this.event_id = pEvenId;
        this.textName.text = pName;
        this.timeleft = ptime;
        this.textTime.text = "...";
        this.isSet = true;
    }
}
