/*
 * Runs a scripted level tutorial along an ordered chain of polygons. Each frame it finds the
 * player's current polygon in polygonsOrder. When the player reaches that entry's trigger point
 * for the loopCount-th time, it turns on slow motion, jumping, a darkened background and the
 * entry's mascot, arrow or hand. The trigger point is where a raycast sees the next polygon in the
 * list, or where the player's corner count matches. Reaching an entry marked freePlayer ends the
 * tutorial for good and fires OnCompleteTutorial.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// One step of the sequence: the polygon it applies to, how its trigger point is found, which
/// visuals appear and after how many arrivals.
/// </summary>
[System.Serializable]
public class LevelTutorialClass
{
    [TabGroup("Sequence Settings")]
    public GameObject polygon;

    [TabGroup("Sequence Settings"), Tooltip("Checking true will make sure that the player is free on this block.")]
    public bool freePlayer;

    [TabGroup("Sequence Settings"), Tooltip("If true, the snake will do tutorial slow motion not based on neighbor raycasting, but based on the corner count number.")]
    public bool manualStop;
    /// <summary>
    /// Compared for equality with the player's cornerCount, and read only when manualStop is true.
    /// </summary>
    [TabGroup("Sequence Settings"), ShowIf("manualStop", true), Tooltip("Corner count to stop, start with 0. Corner count is from the corners list in polygon script.")]
    public int cornerCount;

    [TabGroup("Mascot Settings")]
    public bool useCharacter = false;
    [TabGroup("Mascot Settings"), ShowIf("useCharacter", true)]
    public string tutorialText;


    [TabGroup("Mascot Settings")]
    public bool useArrow = false;
    [TabGroup("Mascot Settings"), ShowIf("useArrow", true)]
    public Transform arrowLocation;

    [TabGroup("Mascot Settings")]
    public bool useHand = false;
    [TabGroup("Mascot Settings"), ShowIf("useHand", true)]
    public Transform handLocation;

    /// <summary>
    /// Worked: with 2, the first arrival at the trigger point only counts and the second starts
    /// slow motion; with 0 or 1 the first arrival does.
    /// </summary>
    [TabGroup("Sequence Settings"), Tooltip("How many times should the player loop around a polygon before getting to see the tutorial.")]
    [MinValue(0)]
    public int loopCount = 2;
}


public class LevelTutorialObject : SerializedMonoBehaviour
{
    [InfoBox("This is tutorial SEQUENCE. Use this list to insert the tutorial sequence, mascot character, hand or arrow.")]
    [ListDrawerSettings(ShowIndexLabels = true)]
    public List<LevelTutorialClass> polygonsOrder;

    public UnityEvent OnCompleteTutorial;

    /// <summary>
    /// Once true, Update skips all tutorial logic for the rest of this object's life and
    /// ResetTutorialSlowMotion leaves jumping enabled.
    /// </summary>
    [SerializeField, DisplayAsString]
    bool stopLevelTutorial;

    PlayerController player;
    /// <summary>
    /// Makes each arrival at a trigger point count once, not once per frame; cleared whenever the
    /// player leaves the trigger condition.
    /// </summary>
    bool addedCount;
    int currCount = 0;

    void Start()
    {
        player = PlayerController.instance;
        // Also lets RestartController reload the level without spending a life.
        TutorialManager.instance.tutorialEnabled = true;
    }

    void Update()
    {
        if (!stopLevelTutorial)
        {
            TutorialSlowMotionBehavior();
        }
    }

    void TutorialSlowMotionBehavior()
    {
        for (int i = 0; i < polygonsOrder.Count; i++)
        {
            // Every entry whose polygon matches is processed, in list order.
            if (polygonsOrder[i].polygon == player.currentPolygon)
            {
                if (polygonsOrder[i].freePlayer)
                {
                    // The stop flag is set before the reset so that the reset leaves canJump true.
                    stopLevelTutorial = true;

                    OnCompleteTutorial.Invoke();

                    ResetTutorialSlowMotion();

                    return;
                }
                else
                {
                    PolygonController currentPolygon = player.currentPolygon.GetComponent<PolygonController>();

                    // The last entry has no next polygon to look for, so there the effects are
                    // always reset unless it is freePlayer.
                    if (i < polygonsOrder.Count - 1)
                    {
                        // Since && binds tighter than ||, this reads: (raycast sees the next
                        // polygon and not manualStop) or (corner count matches and manualStop).
                        if (currentPolygon.DetectNearbyPolygon(polygonsOrder[i + 1].polygon) && !polygonsOrder[i].manualStop ||
                            player.cornerCount == polygonsOrder[i].cornerCount && polygonsOrder[i].manualStop)
                        {
                            if (!addedCount)
                            {
                                currCount++;
                                addedCount = true;
                            }

                            // Equivalent to currCount >= loopCount.
                            if (currCount > polygonsOrder[i].loopCount - 1)
                            {
                                ActivateTutorialSlowMotion();
                                CharacterBehavior(polygonsOrder[i]);
                            }
                        }
                        else
                        {
                            // Outside the trigger condition, slow motion and visuals are undone
                            // every frame, and addedCount is cleared so the next arrival counts.
                            ResetTutorialSlowMotion();
                        }
                    }
                    else
                    {
                        ResetTutorialSlowMotion();
                    }
                }
            }
        }
    }

    void CharacterBehavior(LevelTutorialClass tutorialClass)
    {
        if (tutorialClass.useCharacter)
        {
            TutorialManager.instance.TriggerTheCharacter(true, tutorialClass.tutorialText);
        }

        if (tutorialClass.useArrow && tutorialClass.arrowLocation != null)
        {
            TutorialManager.instance.TriggerArrow(true, tutorialClass.arrowLocation);
        }

        if (tutorialClass.useHand && tutorialClass.handLocation != null)
        {
            TutorialManager.instance.TriggerHand(true, tutorialClass.handLocation);
        }
    }

    void ActivateTutorialSlowMotion()
    {
        player.SetSlowSpeed(true);
        player.canJump = true;
        // Restarting the count means a later stint needs loopCount fresh arrivals; while the
        // player stays in the trigger, addedCount blocks further counting.
        currCount = 0;
        LevelBackgroundController.instance.TriggerDarkenBackground(true);
    }

    void ResetTutorialSlowMotion()
    {
        player.SetSlowSpeed(false);
        // Jumping stays off outside slow motion until the tutorial has been stopped.
        player.canJump = stopLevelTutorial;
        addedCount = false;
        TutorialManager.instance.ResetTutorial();
        LevelBackgroundController.instance.TriggerDarkenBackground(false);
    }
}
