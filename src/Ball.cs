/*
 * Moves a ball in steps across the grid from swipes or mouse drags, splatting the moveable blocks
 * it passes over. Update reads input only while the ball is idle and the game is running.
 * TouchMove or EditorMove turns the pointer delta into a direction, Move picks the dominant axis,
 * and TryMove raycasts for the nearest collider before starting the MoveToCollider coroutine. That
 * coroutine holds isMoving for the whole move and samples the path between frames through
 * Interpolation and ApplyPhysics. The static eventSender is the last ball to run Start, and only
 * that ball reports moves to the tutorial.
 */
using System;
using System.Collections;
using DG.Tweening;
using ZALVALIX;
using MoreMountains.NiceVibrations;
using UnityEngine;

public class Ball : MonoBehaviour {

    /// <summary>
    /// Last pointer position seen while dragging. Vector3.zero means no drag is in progress, so the
    /// next held frame only records a start point.
    /// </summary>
    private Vector3 lastPos;
    [SerializeField][ReadOnly] private bool isMoving;
    private DOTweenAnimation _tweenAnimation;

    public float minSwipeDistance => ScriptableSingleton<GameConfig>.instance.data.ballMinSwipeDistance;
    public float moveSpeed => ScriptableSingleton<GameConfig>.instance.data.ballMoveSpeed;

    /// <summary>
    /// Touch move
    /// </summary>
    public void TouchMove() {
        // Only the first touch counts, and a paused game (time scale zero) ignores input.
        if (Input.touchCount > 0 && Time.timeScale > 0) {
            var touch = Input.GetTouch(0);
            switch (touch.phase) {
                case TouchPhase.Moved:
                    var touchPos = touch.deltaPosition;
                    Move(touchPos);
                    break;
            }
        }
    }

    /// <summary>
    /// Fetched on first use and cached; ??= fetches again only while the cached value is null.
    /// </summary>
    public DOTweenAnimation tweenAnimation => _tweenAnimation ??= GetComponent<DOTweenAnimation>();

    /// <summary>
    /// Splats every Block whose collider lies in a 0.1 radius sphere one unit forward of the point.
    /// That is z 1 when the point is at z 0, the depth OnStateChanged gives moveable tiles.
    /// </summary>
    private void ApplyPhysics(Vector3 position) {
        var hits = Physics.OverlapSphere(position + Vector3.forward, 0.1f);
        if (hits is { Length: > 0 }) {
            ZALVALIX.Array.forEach(hits, (ol) => {
                var block = ol.GetComponent<Block>();
                if (block == default) return;
                block.TrySplat();
            });
        }
    }

    /// <summary>
    /// Same probe as above, at the ball's own position flattened to z 0.
    /// </summary>
    private void ApplyPhysics() {
        var hits = Physics.OverlapSphere(transform.position.set(z: 0) + Vector3.forward, 0.1f);
        if (hits is { Length: > 0 }) {
            ZALVALIX.Array.forEach(hits, (ol) => {
                var block = ol.GetComponent<Block>();
                if (block == default) return;
                block.TrySplat();
            });
        }
    }

    /// <summary>
    /// Pc or Editor move
    /// </summary>
    private void EditorMove() {
        // The sentinel is reset on press, on release, during a move or while paused, so no stale
        // delta spans those moments.
        if (Input.GetMouseButtonDown(0) || isMoving || Input.GetMouseButtonUp(0)
                                        || Time.timeScale <= 0) {
            lastPos = Vector3.zero;
        }
        if (Input.GetMouseButton(0)) {
            if (lastPos == Vector3.zero) {
                lastPos = Input.mousePosition;
                return;
            }
            var touchPos = Input.mousePosition - lastPos;
            lastPos = Input.mousePosition;
            Move(touchPos);
        }
    }

    private void Move(Vector2 dir) {
        // Deltas shorter than the configured minimum are ignored. Equal horizontal and vertical
        // sizes pick neither branch, so an exact diagonal does nothing.
        if (dir.abs().magnitude < minSwipeDistance) return;
        if (Float.abs(dir.x) > Float.abs(dir.y)) {
            if (dir.x > 0) {
                TryMove(Vector2.right);
            } else {
                TryMove(Vector2.left);
            }
        } else if (Float.abs(dir.y) > Float.abs(dir.x)) {
            if (dir.y > 0) {
                TryMove(Vector3.up);
            } else {
                TryMove(Vector3.down);
            }
        }
    }

    Action moveCompleteCallback;
    static Ball eventSender;


    /// <summary>
    /// Directions the tutorial rejects are dropped silently. If the ray hits nothing, an alert
    /// appears two units ahead instead of a move.
    /// </summary>
    private void TryMove(Vector2 direction) {
        var isTutorialValid = TutorialManager.instance.IsTutorialValidMove(direction);
        if(!isTutorialValid) return ;

        var ray = new Ray(transform.position.set(z: 0), direction);
        if (Physics.Raycast(ray, out var raycastHit)) {
            // For an ordinary block, a hit closer than 1.1 units is an adjacent wall and leaves no
            // room to move. A circle block is entered instead, so only a hit under 0.1 units, at
            // the ball's own spot, stops it.
            var isCircleBlock = raycastHit.collider.GetComponent<CircleBlock>() != default;
            if (!isCircleBlock) {
                if (Vector2.Distance(transform.position, raycastHit.collider.transform.position) < 1.1f) return;
            } else if (Vector2.Distance(transform.position, raycastHit.collider.transform.position) < 0.1f) return;
            // Only eventSender drives the tutorial. While a tutorial runs, it hides the hint and
            // queues NextStep to fire when the move ends; otherwise it records the direction.
            if (eventSender == this) {
                if (TutorialManager.instance.isTutorialStarted) {
                    TutorialManager.instance.HideTutorial();
                    moveCompleteCallback = TutorialManager.instance.NextStep;
                } else {
                    TutorialManager.instance.Record(direction);
                }
            }
            Corountine.Invoke(MoveToCollider(raycastHit.collider.transform.position, direction, isCircleBlock), this);
        } else {
            UI.instance.CreateAlert(transform.position + (Vector3)direction * 2);
        }
    }

    /// <summary>
    /// Interpolation probes points along the segment between two positions after both are flattened
    /// to z 0.
    /// </summary>
    private void Interpolation(Vector3 lastPos, Vector3 newPos, int accurate) {
        lastPos = lastPos.set(z: 0);
        newPos = newPos.set(z: 0);
        // Counts down from accurate-1 to 0, so samples start near newPos and end at lastPos. With
        // accurate 4 it tests fractions 0.75, 0.5, 0.25 and 0, never newPos itself; accurate 0 or
        // less tests nothing.
        for (var i = accurate - 1; i >= 0; i--) {
            var midPos = Vector3.Lerp(lastPos, newPos, (float)i / accurate);
            ApplyPhysics(midPos);
        }
    }


    /// <summary>
    /// For an ordinary block the destination is one unit back from the hit block along the
    /// direction. For a circle block it is the block's own spot moved to z -1. dist is the
    /// start-to-hit length clamped to the configured speed range, and it sets how fast t grows.
    /// </summary>
    IEnumerator MoveToCollider(Vector3 target, Vector2 direction, bool isCircleBlock = false) {
        isMoving = true;
        var velocity = Vector3.zero;
        var dir = target - transform.position;
        var dist = dir.magnitude.clamp(ScriptableSingleton<GameConfig>.instance.data.ballMinSpeed,
            ScriptableSingleton<GameConfig>.instance.data.ballMaxSpeed);
        var start = transform.position;
        target += !isCircleBlock ? -(Vector3)direction : Vector3.back;
        var t = 0f;
        while (t < 1f) {
            var prevPos = transform.position;
            // t is also the lerp factor from the current position, so the ball eases out. With
            // dist 4, moveSpeed 8 and 0.016 s frames, t rises by 0.032 per frame, and the 0.1
            // distance check usually ends the loop before t reaches 1.
            t += Time.deltaTime / dist * moveSpeed;
            transform.position = Vector3.Lerp(transform.position, target, t);

            // Samples between the previous and new positions so that blocks crossed in one fast
            // frame still get splatted.
            Interpolation(prevPos, transform.position, ScriptableSingleton<GameConfig>.instance.data.ballPhysicAccurate);

            if (Vector3.Distance(transform.position, target) < 0.1f) {
                break;
            }

            yield return new WaitForEndOfFrame();
        }
        if (isCircleBlock) {
            DOVibrate();
        }
        // Snaps to the exact target, then fires and clears any queued tutorial callback. It waits
        // one more frame and reseeds lastPos from the mouse, so a held drag resumes from here.
        transform.position = target;
        moveCompleteCallback?.Invoke();
        moveCompleteCallback = null;
        yield return new WaitForEndOfFrame();
        lastPos = Input.mousePosition;
        isMoving = false;
    }

    public void DOVibrate() {
        tweenAnimation.DORestart(true);
        if (ManagerSingleton<NiceVibrationsDemoManager>.instance) ManagerSingleton<NiceVibrationsDemoManager>.instance.TriggerLightImpact();
    }
    

    void Start() {
        eventSender = this;
    }

    private void Update() {
        
        // Input is blocked while moving, after victory or game over, and while any
        // InteractiveBlock is being dragged. Touch-capable devices use touch; others use the
        // mouse.
        if (isMoving || GameManager.instance.isVictory || GameManager.instance.isGameOver || InteractiveBlock.draggingBlock > 0)
            return;
        if (Input.touchSupported) TouchMove();
        else EditorMove();
    }
}
