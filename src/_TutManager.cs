/*
 * Runs a scripted tutorial. Each DoTask call names a task and step, queues that step's lines,
 * leaves only buttons with the listed tags usable, points arrows at some of them and shows the
 * first line in a panel made once from a prefab. Each Next press, routed through
 * FTutorialQuestEvents, fades in the following line, and an empty queue hides the panel. The
 * queue, the isTyping gate and the cached panel parts are shared by all tasks, so a step that
 * doesn't clear the queue first shows any lines left unread from the last step. Each task's last
 * step calls RemoveTask (RemoveTaskOther for deck) and DoUpdateTutorial with the task name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System;

public class _TutManager : MonoBehaviour
{
    GameObject tutorialView;
    Button btnNext;
    TextMeshProUGUI textInfo;
    Image arrowDown;
    GameObject canvas;

    /// <summary>
    /// True while a line fades in; Next presses are ignored until SetTextAnimated clears it 0.7 s
    /// later.
    /// </summary>
    bool isTyping;

    /// <summary>
    /// Lines waiting to be shown, in order; ShowTutorialView takes the first and each Next press
    /// takes the next one.
    /// </summary>
    Queue<string> arrayStory = new Queue<string>();

    public void DoTask(string pTask, int step)
    {
        // A task of "0" stops before anything is found or created.
        if (pTask == "0")
        {
            return;
        }

        // Cached once and used only to place arrows when isLastChildArrow is set; ShowTutorialView
        // looks the canvas up again each time.
        if (canvas == null)
        {
            canvas = GameObject.Find("Canvas");
        }

        if (tutorialView == null)
        {
            // Built once and reused for all later calls. The prefab must hold
            // questInfo/ButtonNext, questInfo/Text and ar, since Transform.Find returns null for a
            // missing path and GetComponent then throws.
            tutorialView = Instantiate(FMessageBox.mb.TutorialPrefab);

            btnNext = tutorialView.transform.Find("questInfo/ButtonNext").GetComponent<Button>();
            textInfo = tutorialView.transform.Find("questInfo/Text").GetComponent<TextMeshProUGUI>();
            arrowDown = tutorialView.transform.Find("ar").GetComponent<Image>();

            // Bobbing hint arrow: the fade to 0.8 alpha is joined first, so Duration() is 0.3 s. A
            // relative 6 unit Y move of that same 0.3 s is then inserted at time 0, and the pair
            // loops forever back and forth.
            Sequence mySequence = DOTween.Sequence();
            mySequence.Join(arrowDown.DOFade(0.8f, 0.3f));
            mySequence.Insert(0, arrowDown.gameObject.transform.DOLocalMoveY(6, mySequence.Duration()).SetRelative());
            mySequence.SetLoops(-1, LoopType.Yoyo);

            FTutorialQuestEvents ql = tutorialView.GetComponent<FTutorialQuestEvents>();
            // Next presses arrive through this listener, not through a listener on btnNext;
            // btnNext is kept only so AquireButton never disables it.
            ql.SetListener((string a) =>
            {
                OnClickNextBtn();
            });
        }

        // Fresh per call: exclude holds the tags whose buttons stay usable, and require holds the
        // subset of those that also get an arrow.
        List<string> exclude = new List<string>();
        List<string> require = new List<string>();

        // An unknown task, or a step number not listed under its task, queues nothing and leaves
        // the panel as it was, though the panel is still created on first use.
        switch (pTask)
        {
            case "sacrifice":
                switch (step)
                {
                    case 0:
                        arrayStory.Clear();
                        arrayStory.Enqueue("Welcome back! Now we have some cards to use, let’s move on with the tutorial");
                        arrayStory.Enqueue("First we’ll learn how to level up cards");
                        arrayStory.Enqueue("Click the enshrine button shown by the arrow");
                        exclude.Add("button_enshrine");
                        exclude.Add("btn_keep");
                        require.Add("button_enshrine");
                        AquireButton(exclude, require, false);
                        ShowTutorialView();
                        break;
                    case 1:
                        // Turned back off in step 4, when the task is finished.
                        _SacInt.isTutoiral = true;
                        ClearArrows();
                        // No Clear here, so any lines from step 0 still unread are shown before
                        // this one.
                        arrayStory.Enqueue("That’s good, now let’s go ahead and select a target card");
                        exclude.Add("btn_keep");
                        exclude.Add("enshrine_select_target");
                        exclude.Add("enshrine_btn_process");
                        require.Add("enshrine_select_target");
                        AquireButton(exclude, require, false);
                        ShowTutorialView();
                        break;
                    case 2:
                        ClearArrows();
                        arrayStory.Enqueue("Well done! Now to add some feeder cards. Click on the plus button below");
                        // exclude is already empty and no AquireButton call follows, so buttons
                        // keep the usable states set by step 1; only the arrow is removed.
                        exclude.Clear();
                        ShowTutorialView();
                        break;
                    case 3:
                        arrayStory.Enqueue("You’re doing great! Now scroll down and hit the enshrine button");
                        exclude.Add("enshrine_btn_process");
                        require.Add("enshrine_btn_process");
                        AquireButton(exclude, require, false);
                        ShowTutorialView();
                        break;
                    case 4:
                        // Finishing: clears the flag from step 1, removes the task locally and
                        // reports it under the same name before pointing at home.
                        _SacInt.isTutoiral = false;
                        FastLinks.fastLink.tutorial.RemoveTask("sacrifice");
                        FastLinks.fastLink.DoUpdateTutorial("sacrifice");
                        ClearArrows();
                        arrayStory.Enqueue("Excellent! You’ve powered up your first card");
                        arrayStory.Enqueue("Levelling and maxing cards will increase their attack and defence stats, so come here often");
                        arrayStory.Enqueue("Now let’s click home again");
                        exclude.Add("button_home");
                        require.Add("button_home");
                        AquireButton(exclude, require, false);
                        ShowTutorialView();
                        break;
                }
                break;
            case "evolve":
                switch (step)
                {
                    case 0:
                        arrayStory.Clear();
                        arrayStory.Enqueue("You did great, now let’s go a step further");
                        arrayStory.Enqueue("Hit the enshrine button again when you are ready");
                        exclude.Add("button_enshrine");
                        exclude.Add("btn_keep");
                        require.Add("button_enshrine");
                        AquireButton(exclude, require, false);
                        ShowTutorialView();
                        break;
                    case 1:
                        ClearArrows();
                        arrayStory.Enqueue("This time click the button at the top that says evolve ");
                        exclude.Add("button_evolve");
                        require.Add("button_evolve");
                        AquireButton(exclude, require, false);
                        ShowTutorialView();
                        break;
                    case 2:
                        // Set here and cleared again in step 5.
                        _EvoInt.isTutorial = true;
                        ClearArrows();
                        arrayStory.Enqueue("Welcome to evolution!");
                        arrayStory.Enqueue("Over here we will learn how to evolve cards to their next stage");
                        arrayStory.Enqueue("First let’s choose our target card");
                        exclude.Add("button_evolve_target");
                        exclude.Add("btn_keep");
                        require.Add("button_evolve_target");
                        AquireButton(exclude, require, false);
                        ShowTutorialView();
                        break;
                    case 3:
                        ClearArrows();
                        arrayStory.Enqueue("Great! Now lets add a offering card");
                        arrayStory.Enqueue("You offering card wil be consumed to evolve the target card");
                        arrayStory.Enqueue("Great! Now click change offering button, cards selected here will be consumed permanently");
                        exclude.Add("button_evolve_target");
                        exclude.Add("button_evolve_offering");
                        exclude.Add("btn_keep");
                        require.Add("button_evolve_offering");
                        AquireButton(exclude, require, false);
                        ShowTutorialView();
                        break;
                    case 4:
                        ClearArrows();
                        arrayStory.Enqueue("Excellent! You’ve selected the offering card, now let’s evolve the cards");
                        arrayStory.Enqueue("Scroll down and hit that evolve button! Remember cards that are evolved will revert back to level 1");
                        exclude.Add("button_evolve_card");
                        require.Add("button_evolve_card");
                        AquireButton(exclude, require, false);
                        ShowTutorialView();
                        break;
                    case 5:
                        _EvoInt.isTutorial = false;
                        FastLinks.fastLink.tutorial.RemoveTask("evolve");
                        FastLinks.fastLink.DoUpdateTutorial("evolve");
                        ClearArrows();
                        arrayStory.Enqueue("Congratulations your card has now evolved into a new stage");
                        arrayStory.Enqueue("A little tip from me, for the best results always max level the target card to get maximum benefits");
                        arrayStory.Enqueue("Click home so we can move onto the next tutorial");
                        exclude.Add("button_home");
                        require.Add("button_home");
                        AquireButton(exclude, require, false);
                        ShowTutorialView();
                        break;
                }
                break;
            case "summon":
                switch (step)
                {
                    case 0:
                        ClearArrows();
                        arrayStory.Clear();
                        // The only line built at run time, from the stored player name.
                        arrayStory.Enqueue("Hi " + FastDataManager.fastData.PLAYERNAME + ", Welcome to the world of Iselia");
                        arrayStory.Enqueue("Let me help you get started");
                        arrayStory.Enqueue("First I’ll show you how we summon cards, click on the summon button");
                        exclude.Add("button_summon");
                        require.Add("button_summon");
                        AquireButton(exclude, require, false);
                        ShowTutorialView();
                        break;
                    case 1:
                        // Set to 1 for the pack step and back to 0 in step 2.
                        SpellBindBuy.isTut = 1;
                        ClearArrows();
                        arrayStory.Clear();
                        arrayStory.Enqueue("Welcome to the summon screen");
                        arrayStory.Enqueue("In order to summon new cards, you will need spellbind points");
                        arrayStory.Enqueue("Here’s a little present from myself to help get you started");
                        arrayStory.Enqueue("Click on the card pack to summon your first cards");
                        exclude.Add("sb_pack_1000");
                        require.Add("sb_pack_1000");
                        AquireButton(exclude, require, false);
                        ShowTutorialView();
                        break;
                    case 2:
                        SpellBindBuy.isTut = 0;
                        FastLinks.fastLink.tutorial.RemoveTask("summon");
                        FastLinks.fastLink.DoUpdateTutorial("summon");
                        ClearArrows();
                        arrayStory.Clear();
                        arrayStory.Enqueue("Awesome, seems you’re a natural");
                        arrayStory.Enqueue("You can collect spellbind points from missions and other events");
                        arrayStory.Enqueue("A tip from me, you can also summon using gems for higher rarity cards!");
                        arrayStory.Enqueue("Now let’s click the home button");
                        exclude.Add("button_home");
                        require.Add("button_home");
                        AquireButton(exclude, require, false);
                        ShowTutorialView();
                        break;
                }
                break;
            case "deck":
                switch (step)
                {
                    // deck handles only step 1 and makes no AquireButton call, so button states
                    // stay as earlier steps left them.
                    case 1:
                        FastLinks.fastLink.tutorial.RemoveTaskOther("deck");
                        FastLinks.fastLink.DoUpdateTutorial("deck");
                        ClearArrows();
                        arrayStory.Clear();
                        arrayStory.Enqueue("Welcome to party setup!");
                        arrayStory.Enqueue("From here you can add cards to your deck and use them in battles and other parts of the game");
                        ShowTutorialView();
                        break;
                }
                break;
            case "mission":
                switch (step)
                {
                    case 0:
                        ClearArrows();
                        arrayStory.Clear();
                        arrayStory.Enqueue("Let’s advance and learn about missions");
                        arrayStory.Enqueue("Click on the missions button");
                        exclude.Add("button_mission");
                        require.Add("button_mission");
                        AquireButton(exclude, require, false);
                        ShowTutorialView();
                        break;
                    case 1:
                        ClearArrows();
                        arrayStory.Clear();
                        arrayStory.Enqueue("Over here we have the various stages we can clear");
                        arrayStory.Enqueue("Click on the first grey dot");
                        exclude.Add("btn_keep");
                        exclude.Add("button_firstmission");
                        require.Add("button_firstmission");
                        AquireButton(exclude, require, false);
                        ShowTutorialView();
                        break;
                    case 2:
                        ClearArrows();
                        arrayStory.Clear();
                        arrayStory.Enqueue("Oh here we go, a werewolf has appeared!");
                        arrayStory.Enqueue("Click the attack button to make your avatar attack");
                        arrayStory.Enqueue("Each attack will consume energy and will provide your character experience points and coins");
                        exclude.Add("btn_keep");
                        exclude.Add("btn_mission_atk");
                        require.Add("btn_mission_atk");
                        AquireButton(exclude, require, false);
                        ShowTutorialView();
                        break;
                    case 3:
                        FastLinks.fastLink.tutorial.RemoveTask("mission");
                        FastLinks.fastLink.DoUpdateTutorial("mission");
                        ClearArrows();
                        arrayStory.Clear();
                        arrayStory.Enqueue("Good job! This how missions work, if you complete the stage first time you gain 1 status point");
                        arrayStory.Enqueue("That is all for missions now.");
                        exclude.Add("button_home");
                        require.Add("button_home");
                        AquireButton(exclude, require, false);
                        ShowTutorialView();
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Only active objects tagged mArrow are found, and the tag must be defined in the project or
    /// the lookup throws. Arrows from AddArrowAboveObject go only if the UiArrow prefab carries
    /// that tag, and Destroy takes effect at frame end.
    /// </summary>
    private void ClearArrows()
    {
        GameObject[] obs = GameObject.FindGameObjectsWithTag("mArrow");
        foreach (GameObject ob in obs)
        {
            Destroy(ob);
        }
    }

    /// <summary>
    /// Works only on buttons active in the scene when it is called. A button whose tag is not in
    /// exclude is disabled, including untagged ones, but the panel's own Next; buttons created
    /// later keep their own state.
    /// </summary>
    private void AquireButton(List<string> exclude, List<string> requireArrow, bool isLastChildArrow)
    {
        // Every active button is visited, so two buttons sharing a required tag both get arrows,
        // and calling this again without ClearArrows adds a second arrow to each.
        Button[] all = FindObjectsOfType<Button>();

        foreach (Button ne in all)
        {
            string ntag = ne.gameObject.tag;
            if (exclude.Contains(ne.gameObject.tag) || ne == btnNext)
            {
                ne.interactable = true;
                if (requireArrow.Contains(ntag))
                {
                    // Every call in DoTask passes false here, so arrows stay parented to their
                    // buttons.
                    AddArrowAboveObject(ne.gameObject, isLastChildArrow);
                }
            }
            else
            {
                ne.interactable = false;
            }
        }
    }

    /// <summary>
    /// Makes every active button usable again, including any that were non-interactable for reasons
    /// unrelated to the tutorial. Buttons inactive at the call keep whatever AquireButton gave
    /// them.
    /// </summary>
    public void ReleaseButtons()
    {
        Button[] all = FindObjectsOfType<Button>();
        foreach (Button ne in all)
        {
            ne.interactable = true;
        }
    }

    private void AddArrowAboveObject(GameObject pOb, bool isLastChildArrow)
    {
        // The arrow becomes a child of the button, so it moves with it and is destroyed with it.
        // (0, 30) puts it 30 units above the button's pivot in the button's own space.
        var pad = Instantiate(FMessageBox.mb.UiArrow);
        pad.transform.SetParent(pOb.transform, false);
        pad.transform.localPosition = new Vector3(0, 30);
        pad.SetActive(true);

        // Moved onto the cached canvas at the fixed spot (140, 480) instead; skipped when no
        // canvas was found.
        if (isLastChildArrow && canvas != null)
        {
            pad.transform.SetParent(canvas.transform, false);
            pad.transform.localPosition = new Vector2(140, 480);
        }

        Transform ac = pad.transform;

        // The 1 s rotation of 360 degrees about the world Y axis is joined first, so Duration() is
        // 1. The relative 50 unit rise and the relative scale of +0.3 (a unit scale goes to 1.3 on
        // each axis) are laid over the same second, and the loop plays it forward and back
        // endlessly.
        Sequence mySequence = DOTween.Sequence();
        mySequence.Join(ac.DOLocalRotate(new Vector2(0, 360), 1, RotateMode.WorldAxisAdd));
        mySequence.Insert(0, ac.DOLocalMoveY(50, mySequence.Duration()).SetRelative());
        mySequence.Insert(0, ac.DOScale(0.3f, mySequence.Duration()).SetRelative());
        mySequence.SetLoops(-1, LoopType.Yoyo);
    }

    void OnClickNextBtn()
    {
        // Presses during the 0.7 s fade-in are dropped rather than queued.
        if (isTyping == true)
        {
            return;
        }
        // Example: sacrifice step 0 queues three lines. ShowTutorialView shows the first, two
        // presses show the rest, and the third press hides the panel. Hiding does not restore
        // buttons; that needs ReleaseButtons.
        if (arrayStory.Count <= 0)
        {
            HideTutorialView();
            return;
        }
        string pText = arrayStory.Dequeue();
        textInfo.text = string.Empty;
        StartCoroutine(SetTextAnimated(pText));
    }

    private void ShowTutorialView()
    {
        if (arrayStory.Count <= 0)
        {
            HideTutorialView();
            return;
        }
        arrowDown.gameObject.SetActive(false);

        // Looked up by name on every show, so the panel joins whatever active object named Canvas
        // exists now. If none is found, the line stays queued and nothing is shown.
        GameObject cop = GameObject.Find("Canvas");
        if (cop == null)
        {
            return;
        }
        // worldPositionStays false keeps the prefab's own layout relative to the canvas.
        tutorialView.transform.SetParent(cop.transform, false);

        tutorialView.SetActive(true);

        string pText = arrayStory.Dequeue();
        textInfo.text = string.Empty;



        StartCoroutine(SetTextAnimated(pText));
    }

    private void HideTutorialView()
    {
        tutorialView.SetActive(false);
    }

    IEnumerator SetTextAnimated(string pText)
    {
        isTyping = true;
        arrowDown.gameObject.SetActive(false);
        // A near-instant drop to zero alpha before the swap keeps the new text from appearing at
        // full opacity before it fades in over 0.6 s.
        textInfo.DOFade(0, 0.01f);
        textInfo.text = pText;

        textInfo.DOFade(1, 0.6f);

        // Waits 0.1 s past the fade before showing the arrow and accepting Next again.
        yield return new WaitForSeconds(0.7f);
        arrowDown.gameObject.SetActive(true);
        isTyping = false;
    }
}
