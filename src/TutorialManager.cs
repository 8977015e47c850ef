/*
 * Runs a per-level tutorial: Load looks up the Tutorial whose id equals GameManager's level and,
 * if it has steps, spawns helpers for the first step, either arrows beside each ball for move
 * steps or a pair of boxes at a drag's start and target. IsTutorialValidMove checks a proposed
 * move against the current step, and NextStep advances currentStep and respawns helpers. Record
 * appends actions to records, and the ApplyRecord inspector button stores them as the tutorial for
 * the current level. The currentStep index and the tutorialHelpers list are shared by all of this,
 * and reading IsTutorialCompleted also ends the tutorial and clears helpers.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Linq;
using System;
using ZALVALIX;

public class TutorialManager : Singleton<TutorialManager>
{
    [ZALVALIX.ReadOnly]
    public int currentStep;

    [ZALVALIX.ReadOnly]
    public bool isTutorialStarted;

    [SerializeField]
    GameObject helpArrow;

    [SerializeField]
    GameObject helpingBox;

    [SerializeField]
    [ZALVALIX.ReadOnly]
    List<TutorialAction> records;

    /// <summary>
    /// True when no tutorial is loaded or it has no steps, so there is nothing to play back.
    /// </summary>
    public bool isRecording => tutorial == null || tutorial.steps == null || tutorial.steps.Count == 0;

    [SerializeField]
    [ZALVALIX.ReadOnly]
    List<GameObject> tutorialHelpers;

    [SerializeField]
    [ZALVALIX.ReadOnly]
    Tutorial tutorial;

    /// <summary>
    /// Writes records into GameConfig by replacing the first tutorial whose id matches the current
    /// GameManager level, keeping its id, or appending a new one if none matches; the records list
    /// reference itself is stored, so later Record calls also change that stored tutorial.
    /// </summary>
    [Button]
    void ApplyRecord ()
    {
        int currentLevel = Singleton<GameManager>.instance.level;
        bool isApplied = false;
        for (int i = 0; i < GameConfig.instance.tutorialData.tutorials.Count; i++)
        {
            if(GameConfig.instance.tutorialData.tutorials[i].id == currentLevel)
            {
                GameConfig.instance.tutorialData.tutorials[i] = new Tutorial(GameConfig.instance.tutorialData.tutorials[i].id, records);
                isApplied = true;
                break;
            }
        }

        if (!isApplied)
            GameConfig.instance.tutorialData.tutorials.Add(new Tutorial(currentLevel, records));
        Debug.Log("Applied Record!");
    }

    #region LOADING

    /// <summary>
    /// Level number from LevelManager's saved data, set by Load; tutorial lookup matches on
    /// GameManager's level instead.
    /// </summary>
    int level;

    public void Load ()
    {
        level = Serializable<LevelManager.Data>.instance.currentLevel;

        LoadTutorial();
        StartTutorial();
    }

    private void LoadTutorial ()
    {
        var currentLevel = Singleton<GameManager>.instance.level;
        // FirstOrDefault leaves tutorial null when no entry matches, which StartTutorial and
        // isRecording treat as having no tutorial.
        tutorial = GameConfig.instance.tutorialData.tutorials.FirstOrDefault(l => l.id == currentLevel);
    }

    private void StartTutorial ()
    {
        // Only a tutorial with at least one step starts; otherwise isTutorialStarted stays false
        // and no helpers appear.
        if (tutorial != null && tutorial.steps.Count > 0)
        {
            isTutorialStarted = true;
        }
        else
            return;

        // The first step's type decides the helper kind, and any type other than DragBlock shows
        // arrows.
        if (tutorial.steps[0].type == TutorialType.DragBlock)
        {
            LoadHelpingBoxes();
        }
        else
        {
            LoadHelpingArrows();
        }
    }

    #endregion LOADING

    #region RECORD ACTION

    /// <summary>
    /// Stores the direction as a MoveDirection; see DirToMoveDir for how inexact vectors map.
    /// </summary>
    public void Record(Vector2 dir)
    {
        records.Add(new TutorialAction(DirToMoveDir(dir)));
    }

    public void Record(Vector3 startPosition, Vector3 targetPosition)
    {
        records.Add(new TutorialAction(startPosition, targetPosition));
    }
    #endregion

    /// <summary>
    /// Any value other than Up, Down or Left maps to right.
    /// </summary>
    Vector2 MoveDirToDir(MoveDirection dir)
    {
        return dir == MoveDirection.Up ? Vector2.up : dir == MoveDirection.Down ? Vector2.down :
            dir == MoveDirection.Left ? Vector2.left : Vector2.right;
    }

    /// <summary>
    /// Compares exactly against unit vectors, so a direction that is not exactly up, down or left,
    /// e.g. (0.7, 0.7), becomes Right.
    /// </summary>
    MoveDirection DirToMoveDir(Vector2 dir)
    {
        return dir == Vector2.up ? MoveDirection.Up : dir == Vector2.down ? MoveDirection.Down :
            dir == Vector2.left ? MoveDirection.Left : MoveDirection.Right;
    }

    /// <summary>
    /// Puts one arrow next to every ball, offset one unit toward the current step's direction and
    /// -1 on z, rotated so 0 degrees points right, e.g. Up gives 90; all balls get the same
    /// direction because the step is not per ball.
    /// </summary>
    void LoadHelpingArrows ()
    {
        // Checked first so that past the last step this clears helpers and ends the tutorial
        // instead of indexing steps out of range.
        if (IsTutorialCompleted)
            return;

        // Removes the previous step's helpers so only the current step's are visible.
        HideTutorial();
        var balls = Singleton<GameManager>.instance.balls;

        for (int i = 0; i < balls.Count; i++)
        {
            var ball = Singleton<GameManager>.instance.balls[i];
            var moveDir = tutorial.steps[currentStep].moveDirection;
            var rotateVal = moveDir == MoveDirection.Right ? 0 : moveDir == MoveDirection.Left ? 180 :
                moveDir == MoveDirection.Up ? 90 : -90;

            Vector2 dir = MoveDirToDir(moveDir);
            var helper = Instantiate(helpArrow, transform);
            helper.transform.position = ball.transform.position + new Vector3(dir.x, dir.y) + new Vector3(0, 0, -1);
            helper.transform.rotation = Quaternion.Euler(0, 0, rotateVal);
            tutorialHelpers.Add(helper);
        }
    }

    /// <summary>
    /// Shows two copies of the box prefab, one at the step's target position and one at its start,
    /// both at the prefab's own z.
    /// </summary>
    void LoadHelpingBoxes ()
    {
        if (IsTutorialCompleted)
            return;

        HideTutorial();
        var targetStep = tutorial.steps[currentStep];

        var targetImage = Instantiate(helpingBox);
        var startImage = Instantiate(helpingBox);
        targetImage.transform.position = targetStep.targetPosition.set(z: helpingBox.transform.position.z);
        startImage.transform.position = targetStep.startPosition.set(z: helpingBox.transform.position.z);

        // Picks the InteractiveBlock within 0.1 units (2D) of the step's start and parents the
        // start box to it so the box moves with that block; indexing [0] needs at least one such
        // block, since an empty list throws.
        var blocks = FindObjectsOfType<InteractiveBlock>().ToList();
        var currentBlock = blocks.Where(bx => Vector2.Distance(bx.transform.position, targetStep.startPosition) < 0.1f).ToList()[0];
        startImage.transform.parent = currentBlock.transform;
        tutorialHelpers.AddRange(new GameObject[] { startImage, targetImage });
    }

    /// <summary>
    /// Destroys every spawned helper and empties the list so the same objects are not destroyed
    /// again on the next call.
    /// </summary>
    public void HideTutorial ()
    {
        tutorialHelpers.ForEach(ha => Destroy(ha.gameObject));
        tutorialHelpers.Clear();
    }

    /// <summary>
    /// Advances one step, then shows boxes for DragBlock or arrows for MoveBall; other step types
    /// leave the current helpers as they are, and this overload advances even when no tutorial is
    /// running.
    /// </summary>
    public void NextStep()
    {
        ++currentStep;

        // If the increment passed the last step, the completion check hides helpers and ends the
        // tutorial here.
        if (IsTutorialCompleted)
            return;

        switch (tutorial.steps[currentStep].type)
        {
            case TutorialType.DragBlock:
                LoadHelpingBoxes();
                break;
            case TutorialType.MoveBall:
                LoadHelpingArrows();
                break;
        }
    }

    /// <summary>
    /// The step at currentStep, or default(TutorialAction) when there is no tutorial, no steps, or
    /// the index is past the end.
    /// </summary>
    public TutorialAction CurrentStep => tutorial != null && tutorial.steps.Count > 0 && currentStep < tutorial.steps.Count ? tutorial.steps[currentStep] : default;

    /// <summary>
    /// Same advance as NextStep() but returns early when no tutorial is running, and any step type
    /// other than DragBlock shows arrows.
    /// </summary>
    public void NextStep(InteractiveBlock block, Vector3 targetPosition)
    {
        ++currentStep;
        if (!IsTutorialEnabled || IsTutorialCompleted)
            return;

        switch (tutorial.steps[currentStep].type)
        {
            case TutorialType.DragBlock:
                LoadHelpingBoxes();
                break;
            default:
                LoadHelpingArrows();
                break;
        }
    }

    /// <summary>
    /// A tutorial is running when StartTutorial has started it, IsTutorialCompleted has not yet
    /// ended it, and it has steps.
    /// </summary>
    bool IsTutorialEnabled => (isTutorialStarted && tutorial != null) && tutorial.steps.Count > 0;

    /// <summary>
    /// Not a pure check: once currentStep reaches steps.Count, e.g. 3 with 3 steps, it sets
    /// isTutorialStarted false and destroys helpers before returning true, so each caller also
    /// triggers this teardown.
    /// </summary>
    bool IsTutorialCompleted
    {
        get
        {
            if (tutorial.steps.Count <= currentStep)
            {
                isTutorialStarted = false;
                HideTutorial();
                return true;
            }
            return false;
        }
    }

    // Check validly tutorial (check after validly gameplay move)
    public bool IsTutorialValidMove(Vector2 dir)
    {
        // With no running tutorial every move is allowed.
        if (!IsTutorialEnabled || IsTutorialCompleted)
            return true;

        // Anything not exactly left, right or up counts as Down, whereas DirToMoveDir falls back
        // to Right.
        var tutorialDir = dir == Vector2.left ? MoveDirection.Left : dir == Vector2.right ? MoveDirection.Right :
            dir == Vector2.up ? MoveDirection.Up : MoveDirection.Down;

        var step = tutorial.steps[currentStep];
        // The move is accepted only when the current step is a MoveBall in the same direction.
        return step.type == TutorialType.MoveBall && tutorialDir == step.moveDirection;
    }

    // Check validly tutorial (check after validly gameplay move)
    public bool IsTutorialValidMove(InteractiveBlock interactiveBlock)
    {
        // Allows all drags when no tutorial runs; otherwise the current step must be a drag whose
        // start lies within 0.1 units of the block's start position.
        if (!IsTutorialEnabled || IsTutorialCompleted)
            return true;

        var step = tutorial.steps[currentStep];
        return step.type == TutorialType.DragBlock && Vector2.Distance(step.startPosition, interactiveBlock.startPosition) < 0.1f;
    }
}
