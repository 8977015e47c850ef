/*
 * Lets the player drag a block along one axis, moving it one unit at a time and stopping at the
 * first cell taken by another block or a ball. Square blocks move along whichever axis the pointer
 * is further off on. OnMouseDown asks the tutorial whether dragging is allowed and hides a child
 * hint. Update moves the block every frame while dragging. OnMouseUp shows the hint again, records
 * or advances the tutorial, and resets the drag state. The static draggingBlock counter and camera
 * are shared by every instance.
 */
using ZALVALIX;
using UnityEngine;

public class InteractiveBlock : Block {
    [System.Serializable]
    public enum Axis {
        Horizontal = 1, Vertical = 2, Square = 3
    }

    [SerializeField] private Axis axis;
    /// <summary>
    /// Shared by all instances. It goes up on every press, down on every release, and is reset to
    /// zero in each instance's Start.
    /// </summary>
    public static int draggingBlock;
    [SerializeField, ReadOnly] private bool dragging;

    /// <summary>
    /// Static, and assigned from Camera.main in every Start, so all blocks use whichever value the
    /// last started block set.
    /// </summary>
    private static Camera camera;

    /// <summary>
    /// Used only as a flag. Zero means the first dragging frame has not happened yet, so Update
    /// records the mouse and skips movement for that frame.
    /// </summary>
    private Vector3 lastMousePos;
    private Vector2 vpp;
    private Vector3 pos;

    private RaycastHit hit;
    private Collider[] colliders;

    private float dist;

    /// <summary>
    /// The setter ignores the assigned value and stores Unmoveable, so code that sets state on this
    /// block, such as MapUtils.WhiteAll, always leaves it Unmoveable.
    /// </summary>
    public override State state {
        get {
            return base.state;
        }

        set {
            _state = State.Unmoveable;
        }
    }

    private void OnMouseDown() {
        // The tutorial decides whether this press may drag. The counter goes up either way,
        // matching the decrement in OnMouseUp, which also runs either way.
        dragging = TutorialManager.instance.IsTutorialValidMove(this);
        draggingBlock++;

        SetTutorialActive(false);
    }

    /// <summary>
    /// Shows or hides one child: index 1 for Horizontal, Vertical or any other value, and index 2
    /// for Square. The count check skips blocks with too few children.
    /// </summary>
    private void SetTutorialActive(bool enabled) {
        int count = transform.childCount;

        switch (axis) {
            case Axis.Horizontal:
                if (count > 1) {
                    Transform child1 = transform.GetChild(1);
                    child1.gameObject.SetActive(enabled);
                }
                break;

            case Axis.Vertical:
            default:
                if (count > 1) {
                    Transform child1 = transform.GetChild(1);
                    child1.gameObject.SetActive(enabled);
                }
                break;

            case Axis.Square:
                if (count > 2) {
                    Transform child2 = transform.GetChild(2);
                    child2.gameObject.SetActive(enabled);
                }
                break;
        }
    }

    public Vector3 startPosition { get; set; }

    /// <summary>
    /// Records the position a drag starts from, the spawn point until OnMouseUp moves it on, so
    /// OnMouseUp can tell whether the block actually moved.
    /// </summary>
    protected override void Start() {
        base.Start();
        // Every block overwrites the shared camera and resets the shared drag counter when it
        // starts.
        camera = Camera.main;
        draggingBlock = 0;

        startPosition = transform.position;
        ChangeChildsColor();
    }

    /// <summary>
    /// Destroys every Moveable, non-interactive block with a collider within 0.1 of this block's
    /// center. Outside play mode it uses DestroyImmediate, because Destroy is only for play mode.
    /// </summary>
    public override void RemoveOverlaps() {
        Collider[] overlaps = Physics.OverlapSphere(transform.position, 0.1f);
        if (overlaps != null && overlaps.Length > 0) {
            overlaps.forEach((ol) => {
                Block b = ol.GetComponent<Block>();
                if (b.state == State.Moveable && ol.GetComponent<InteractiveBlock>() == null) {
                    if (!Application.isPlaying) {
                        DestroyImmediate(b.gameObject);
                    } else {
                        Destroy(b.gameObject);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Tints each child SpriteRenderer black and skips children that have none.
    /// </summary>
    protected void ChangeChildsColor() {
        for (int i = 0; i < transform.childCount; i++) {
            var sp = transform.GetChild(i).GetComponent<SpriteRenderer>();
            if (sp) {
                sp.color = Color.black;
            }
        }
    }

    private void ActionVertical(Vector3 p) {
        // The vertical gap to the pointer is passed through round, and the target is the current y
        // plus that amount. If it comes out as 3, the loop below tries three single-unit steps.
        dist = (p.y - transform.position.y).round();
        pos = transform.position.set(y: transform.position.y + dist);

        vpp = camera.WorldToViewportPoint(pos);
        // Targets within 5% of the bottom or top of the viewport are rejected, so the block does
        // not move that frame and stays on screen.
        if (vpp.y <= 0.05f || vpp.y >= 0.95) {
            return;
        }

        // If dist is zero the loop runs zero times, so the sign chosen here does not matter.
        int dir = pos.y - transform.position.y > 0 ? 1 : -1;

        var num = Mathf.Abs(dist).round();
        // Each step checks the next cell for any Block collider within 0.1 and for any ball within
        // 0.1, measured in x and y only. The first blocked step ends the method and leaves the
        // block at the last free cell.
        for (int i = 0; i < num; i++) {
            colliders = Physics.OverlapSphere(transform.position + Vector3.up * dir, 0.1f);
            if (colliders != null) {
                foreach (var col in colliders) {
                    var block = col.GetComponent<Block>();
                    if (block != null) {
                        return;
                    }
                }
            }

            foreach (var item in GameManager.instance.balls) {
                float dist = Vector2.Distance(transform.position + Vector3.up * dir, item.transform.position);
                if (dist <= 0.1f) {
                    return;
                }
            }

            transform.position += Vector3.up * dir;
        }

        // Reached only if no step was blocked; it sets the block exactly to the computed target.
        transform.position = pos;
    }

    /// <summary>
    /// Same stepping as ActionVertical but along x, and it keeps the stepped position instead of
    /// assigning the target at the end.
    /// </summary>
    private void ActionHorizontal(Vector3 p) {
        dist = (p.x - transform.position.x).round();
        pos = transform.position.set(x: transform.position.x + dist);

        vpp = camera.WorldToViewportPoint(pos);

        if (vpp.x <= 0.05 || vpp.x >= 0.95) {
            return;
        }

        int dir = pos.x - transform.position.x > 0 ? 1 : -1;

        var num = Mathf.Abs(dist).round();
        for (int i = 0; i < num; i++) {
            colliders = Physics.OverlapSphere(transform.position + Vector3.right * dir, 0.1f);
            if (colliders != null) {
                foreach (var col in colliders) {
                    var block = col.GetComponent<Block>();
                    if (block != null) {
                        return;
                    }
                }
            }

            foreach (var item in GameManager.instance.balls) {
                float dist = Vector2.Distance(transform.position + Vector3.right * dir, item.transform.position);
                if (dist <= 0.1f) {
                    return;
                }
            }

            transform.position += Vector3.right * dir;
        }
    }

    void Update() {
        if (dragging) {
            // The first dragging frame only records the mouse position and moves nothing.
            if (lastMousePos == Vector3.zero) {
                lastMousePos = Input.mousePosition;
                return;
            }

            Vector3 p = camera.ScreenToWorldPoint(Input.mousePosition);
            // The rounded offset is used only to choose the axis for Square blocks. If both
            // components are equal, including zero, neither action runs that frame.
            Vector3 offset = (p - transform.position).round(true, true, true);
            switch (axis) {
                case Axis.Horizontal:
                    ActionHorizontal(p);
                    break;
                case Axis.Vertical:
                    ActionVertical(p);
                    break;
                case Axis.Square:
                    if (Mathf.Abs(offset.y) < Mathf.Abs(offset.x)) {
                        ActionHorizontal(p);
                    } else if (Mathf.Abs(offset.y) > Mathf.Abs(offset.x)) {
                        ActionVertical(p);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Order matters: the moved distance is checked against startPosition before startPosition is
    /// overwritten with the new resting place.
    /// </summary>
    private void OnMouseUp() {
        SetTutorialActive(true);

        // Moves of 0.1 or less are ignored. While the tutorial is recording, the start and end are
        // saved as a step. Otherwise the tutorial advances only if the block ended within 0.1 of
        // the current step's target.
        if (TutorialManager.instance && Vector2.Distance(transform.position, startPosition) > 0.1f) {
            if (TutorialManager.instance.isRecording) {
                TutorialManager.instance.Record(startPosition, transform.position);
            } else {
                if (TutorialManager.instance.CurrentStep != default(TutorialAction)) {
                    if (Vector2.Distance(transform.position, TutorialManager.instance.CurrentStep.targetPosition) < 0.1f) {
                        TutorialManager.instance.NextStep(this, transform.position);
                    }
                }
            }
        }

        startPosition = transform.position;
        draggingBlock--;
        dragging = false;
        // Clearing this makes the next drag skip its first frame again.
        lastMousePos = Vector3.zero;
    }
}
